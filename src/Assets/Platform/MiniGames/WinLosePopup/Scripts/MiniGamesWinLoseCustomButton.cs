/*
 * Gives the popup's button its own CustomButton type without adding members.
 */
using Assets.Platform.Common;

namespace Assets.Platform.MiniGames.WinLosePopup.Scripts
{
    public class MiniGamesWinLoseCustomButton : CustomButton
    {
    }
}
