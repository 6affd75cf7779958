/*
 * Gives the stop button its own CustomButton type, with an empty OnIddleSound hook.
 */
using Assets.Platform.Common;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    public class StopCustomButton : CustomButton
    {
        public void OnIddleSound()
        {
        }
    }
}
