/*
 * Checks the leaderboard screens against the server's scores after a guest has logged in. LogIn
 * moves the world into the game and gives it a second to load. Rows flattens the top list into
 * "place name score" strings so whole tables can be compared at once. Server state is changed
 * directly, under its lock, to watch the client pick the change up on its next refresh.
 */
using System.Linq;
using Assets.Platform.LeaderBoard.Scripts.View;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class LeaderBoardTests
    {
        private static void LogIn(World world)
        {
            world.ToGame();
            world.Run("wait 1");
        }

        /// <summary>Each row of the top list as "place name score"; the player's own row last.</summary>
        private static string[] Rows()
        {
            // Each row is read from its Position, Name and Score children in that order; a row
            // missing one of them makes Find return null and the test throws.
            return Object.FindObjectOfType<TopListView>().GetComponentsInChildren<LeaderboardScoreItemView>()
                .Select(r => string.Join(" ", new[] { "Position", "Name", "Score" }.Select(n => r.transform.Find(n).GetComponent<Text>().text)))
                .ToArray();
        }

        [Fact]
        public void TheTopListShowsTheServersScoresAfterARefresh()
        {
            using (var world = new World())
            {
                LogIn(world);
                world.Run("click LeaderBoardButton\nwait 1");
                // The seven rows are six places plus the player's own row, which repeats place 4.
                Assert.Equal(new[] { "1 Lucky Lucy 250K", "2 Coin King 120K", "3 Peggy 54K", "4 Guest 1 10K", "5 Slot Sam 9K", "6 Bumper Bob 3.5K", "4 Guest 1 10K" }, Rows());
                Assert.NotNull(World.Find("BottomPanel"));

                // The server's ranking changes; the next refresh, a minute on, shows it.
                lock (world.Server.State.Lock) world.Server.State.Players.Single().Coins = 300000;
                world.Run("wait 60");
                Assert.Equal("1 Guest 1 300K", Rows().First());
                Assert.Equal("1 Guest 1 300K", Rows().Last());

                world.Run("click TopListCloseButton\nwait 1");
                Assert.Null(World.Find("TopList"));
            }
        }

        [Fact]
        public void CollectingAPrizeCreditsTheWalletAndRefreshesTheBalance()
        {
            using (var world = new World())
            {
                LogIn(world);
                var texts = EngineHost.ActiveTexts().Select(t => t.text).ToList();
                Assert.Contains("YOUR PLACE: <color=yellow>4</color>", texts);
                Assert.Contains("1,000", texts);

                // A second press before the popup has closed finds the prize already used: nothing more is credited.
                world.Run("click CollectButton\nclick CollectButton\nwait 1");
                var player = world.Server.State.Players.Single();
                Assert.Empty(player.Inventory);
                Assert.Equal(11000, player.Coins);
                Assert.Equal(11000, User.Instance.MoneyCount);
                Assert.Null(World.Find("WinLostPopup"));
                Assert.Null(World.Find("DimLayer"));
            }
        }
    }
}
