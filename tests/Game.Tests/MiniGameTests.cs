/*
 * Plays the CatchTheLight mini game through its buttons and checks the prize, the rounds and the
 * win/lose popup it ends with. A win popup is shown and closed first, so the later loss popup can
 * be checked for anything left over from it. The Finished handler captures the prize, which stays
 * null until the final popup is closed.
 */
using Assets.Platform;
using Assets.Platform.MiniGames.CatchTheLight.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MiniGameTests
    {
        /// <summary>
        /// Throws if the named object is missing, which fails the test.
        /// </summary>
        private static string Text(string name) { return World.Find(name).GetComponent<Text>().text; }

        [Fact]
        public void CatchTheLightClimbsOnAHitAndEndsLostWhenTheRoundsAreMissed()
        {
            using (var world = new World())
            {
                world.ToGame();
                // A win shown before leaves nothing of itself on the loss popup below.
                Object.FindObjectOfType<PlatformMain>().ShowMiniGameWinLosePopup(5000, () => { });
                world.Run("wait 0.5");
                Assert.Equal("5,000", Text("MiniGamesWinLosePopup/Prize"));
                world.Run("click WinLoseButton\nwait 0.5\nclick MiniGameButton\nwait 0.5");
                long? prize = null;
                CatchTheLightMain.Instance.Finished += (s, e) => prize = e.Prize;

                // START rolls at the bottom prize's speed (2 lamps a second): the win lamp (7th) is lit at 3.2 s.
                world.Run("click StopButton\nwait 3.2\nclick StopButton");
                Assert.Equal("10,000", Text("CatchTheLight/TotalPrize"));
                Assert.Equal("4", Text("CatchTheLight/Rounds"));

                // Four stops in a row all miss, using up the 4 rounds and ending the game as a
                // loss; its popup drops the prize and win background and left-aligns the body.
                world.Run("click StopButton\nclick StopButton\nclick StopButton\nclick StopButton\nwait 0.5");
                Assert.Equal("0", Text("CatchTheLight/Rounds"));
                Assert.Equal("BETTER LUCK", Text("MiniGamesWinLosePopup/Header"));
                Assert.Null(World.Find("MiniGamesWinLosePopup/Prize"));
                Assert.Null(World.Find("MiniGamesWinLosePopup/WinBg"));
                Assert.Equal(TextAnchor.UpperLeft, World.Find("MiniGamesWinLosePopup/Body").GetComponent<Text>().alignment);
                Assert.Null(prize);

                // Finished fires only when the loss popup is closed, and it reports a prize of 0,
                // not the 10,000 shown earlier.
                world.Run("click WinLoseButton\nwait 0.5");
                Assert.Equal(0, prize);
                Assert.Null(World.Find("MiniGamesWinLosePopup"));
            }
        }
    }
}
