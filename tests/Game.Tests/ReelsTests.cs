/*
 * Plays the slot location's reels and Vegas slot with scripted coin drops, checking the wins
 * reported, the dialogs, the wallet and the bet picker. LoggedIn prepares a logged-in world with a
 * running, unpaused match and hooks win events into a list the test supplies; the test owns the
 * returned World and disposes it. Pick waits for a reel's pointer to reach a symbol and drops a
 * coin of 1 into that reel's hole. CloseDialog checks that a win dialog pauses the match until
 * enough clicks close it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ReelsTests
    {
        private static World LoggedIn(List<MatchWinEventArgs> wins)
        {
            var world = new World();
            world.ToGame();
            // RunUntil returns false if no match appears, so the test fails here rather than later
            // inside a pick.
            Assert.True(world.RunUntil(() => Location.Instance.MatchManager.CurrentMatch != null));
            // The level intro pauses the match for its time.
            world.Run("wait 6");
            Assert.False(Location.Instance.MatchManager.IsPaused);
            // Subscribing after the intro means only wins from the test's own picks are recorded.
            Location.Instance.WinEventHappened += (s, e) => wins.Add(e);
            return world;
        }

        private static ReelModel Model(int reel) { return World.Find("Reel" + reel).GetComponent<ReelModel>(); }

        /// <summary>
        /// A coin (of 1, the first bet) is dropped, which restarts a match stopped for idling, and enters
        /// the reel's hole when the reel's pointer is on the symbol.
        /// </summary>
        private static void Pick(World world, int reel, SymbolType symbol)
        {
            world.Run("click DropButton");
            // The wait is capped at 20; if the pointer never reaches the symbol within that limit,
            // the pick fails.
            Assert.True(world.RunUntil(() => Model(reel).CurrentSymbol == symbol, 20));
            world.Run("enter coin ReelHole" + reel);
            Assert.Equal(symbol, Model(reel).PickedSymbol);
        }

        private static void CloseDialog(World world, string type)
        {
            Assert.True(world.RunUntil(() => World.Find(type) != null, 3));
            Assert.True(Location.Instance.MatchManager.IsPaused);
            // A click, then another after 1.2 s, must not close the dialog; only a third click
            // does, after which the match resumes.
            world.Run("click " + type + "\nwait 1.2\nclick " + type);
            Assert.NotNull(World.Find(type));
            world.Run("click " + type + "\nwait 0.1");
            Assert.Null(World.Find(type));
            Assert.False(Location.Instance.MatchManager.IsPaused);
        }

        [Fact]
        public void APairPaysPayout2AndThreeAlikePayout3TimesTheBets()
        {
            var wins = new List<MatchWinEventArgs>();
            using (var world = LoggedIn(wins))
            {
                Pick(world, 1, SymbolType.Cherry);
                Pick(world, 2, SymbolType.Cherry);
                // Cherry: Payout2 2, Payout3 5.
                Assert.Equal("slot/win", wins.Single().name);
                // Two coins of 1 times Cherry's Payout2 of 2 gives 4.
                Assert.Equal(4, wins.Single().win_coin_count);
                CloseDialog(world, "small_win");

                Pick(world, 3, SymbolType.Cherry);
                // Three coins of 1 times Payout3 of 5 gives 15, so the won total becomes 4 + 15 =
                // 19.
                Assert.Equal(15, wins.Last().win_coin_count);
                Assert.Equal(3, wins.Last().state_id);
                CloseDialog(world, "Win");
                Assert.Equal(19, User.Instance.MoneyWonCount);
            }
        }

        [Fact]
        public void APairWinEndsAndLaterWarningsSound()
        {
            var warns = 0;
            // Counts only plays of the reel_warn clip; every other sound is ignored.
            System.Action<AudioSource, AudioClip, float> played = (s, clip, volume) => { if (clip.name == "reel_warn") warns++; };
            using (var world = LoggedIn(new List<MatchWinEventArgs>()))
            {
                // The first reel's viewer has no timer animator, which its handlers allow.
                typeof(ReelViewer).GetField("timerAnimator", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .SetValue(World.Find("Viewer1").GetComponent<ReelViewer>(), null);
                Pick(world, 1, SymbolType.Cherry);
                Pick(world, 2, SymbolType.Cherry);
                CloseDialog(world, "small_win");
                // The pair's reels warn together and then go back to no pick.
                Assert.True(world.RunUntil(() => !Model(1).IsActive && !Model(2).IsActive, 20));
                // The handler is attached only around the drop and removed in finally, so the
                // static AudioSource.Played event keeps no handler from this test.
                AudioSource.Played += played;
                try
                {
                    world.Run("click DropButton\nenter coin ReelHole3\nwait 8");
                }
                finally { AudioSource.Played -= played; }
                Assert.True(Model(3).IsActive);
                Assert.NotEqual(0, warns);
            }
        }

        [Fact]
        public void BonusCompletesALine()
        {
            var wins = new List<MatchWinEventArgs>();
            using (var world = LoggedIn(wins))
            {
                Pick(world, 1, SymbolType.Plum);
                Pick(world, 2, SymbolType.Bonus);
                // A Bonus with only one Plum picked is not yet a win; the line completes only with
                // the third reel.
                Assert.Empty(wins);
                Pick(world, 3, SymbolType.Plum);
                // The three coins of 1 pay 30 as a single win.
                Assert.Equal(30, wins.Single().win_coin_count);
            }
        }

        [Fact]
        public void ANoneWinShowsThePopupAndDoesNotPause()
        {
            var wins = new List<MatchWinEventArgs>();
            using (var world = LoggedIn(wins))
            {
                Pick(world, 1, SymbolType.Bonus);
                Pick(world, 3, SymbolType.Bonus);
                // Two Bonus picks on reels 1 and 3 report a win of 2 without opening a dialog.
                Assert.Equal(2, wins.Single().win_coin_count);
                world.Run("wait 1");
                Assert.False(Location.Instance.MatchManager.IsPaused);
                // The win appears in a transient WinMessage clone that is gone 4 s later, while
                // the Won total keeps the 2.
                Assert.Contains(EngineHost.ActiveTexts(), t => t.path.EndsWith("WinMessage-Default(Clone)/Value") && t.text == "2");
                world.Run("wait 3");
                Assert.Null(World.Find("WinMessage-Default(Clone)"));
                Assert.Equal("2", World.Find("Won/Value").GetComponent<UnityEngine.UI.Text>().text);
            }
        }

        [Fact]
        public void TheVegasSlotSpinsOnItsThirdCoinAndStopsOnSymbols()
        {
            var picked = new List<MatchEventArgs>();
            using (var world = LoggedIn(new List<MatchWinEventArgs>()))
            {
                Location.Instance.EventHappened += (s, e) => { if (e.name == "slot/symbolpicked") picked.Add(e); };
                var coinCount = World.Find("CoinCount").GetComponent<TextMesh>();
                // Each coin needs its own drop; after two coins the counter reads 2/3 and the slot
                // does not spin yet.
                world.Run("click DropButton\nenter coin VegasHole\nclick DropButton\nenter coin VegasHole");
                Assert.Equal("2/3", coinCount.text);
                world.Run("click DropButton\nenter coin VegasHole\nwait 1");
                // The spin takes more than 1 s: no symbol is picked during the first second, and
                // all three reels report a real symbol within the next.
                Assert.Empty(picked);
                world.Run("wait 1");
                Assert.Equal(new[] { 1, 2, 3 }, picked.Select(e => e.object_id).OrderBy(i => i));
                Assert.DoesNotContain(picked, e => e.state_id == (int)SymbolType.None);
                Assert.Equal("0/3", coinCount.text);
            }
        }

        [Fact]
        public void AVegasWinIsJudgedAgainstTheBetOfTheWholeSpin()
        {
            var wins = new List<MatchWinEventArgs>();
            using (var world = LoggedIn(wins))
            {
                // Three coins of 1 spin the slot, until a spin wins.
                for (var spin = 0; spin < 40 && wins.Count == 0; spin++)
                    world.Run(string.Concat(Enumerable.Repeat("click DropButton\nenter coin VegasHole\n", 3)) + "wait 2.5");
                // The bet is 3, the three coins of the whole spin, not the 1 of the last coin.
                Assert.Equal(3, wins.Single().bet);
            }
        }

        [Fact]
        public void CollectCreditsTheRunningWinToTheWallet()
        {
            var wins = new List<MatchWinEventArgs>();
            using (var world = LoggedIn(wins))
            {
                Pick(world, 1, SymbolType.Lemon);
                Pick(world, 2, SymbolType.Lemon);
                CloseDialog(world, "small_win");
                var player = world.Server.State.Players.Single();
                // The Lemon pair's 4 is held on the server as the running win until it is
                // collected.
                Assert.Equal(4, player.RunningWin);
                var wallet = player.Coins + 4;
                world.Run("click CollectWinnings\nwait 4");
                Assert.Equal(wallet, player.Coins);
                Assert.Equal(0, player.RunningWin);
                Assert.Equal((int)wallet, User.Instance.MoneyCount);
                Assert.Equal(0, User.Instance.MoneyWonCount);
                // The balance is formatted with thousands separators, and hair spaces are stripped
                // before comparing.
                Assert.Equal(string.Format("{0:N0}", wallet), World.Find("Balance/Value").GetComponent<UnityEngine.UI.Text>().text.Replace("\u200A", ""));
            }
        }

        [Fact]
        public void ConfirmSetsTheChosenBet()
        {
            using (var world = LoggedIn(new List<MatchWinEventArgs>()))
            {
                world.Run("click BetButton\nwait 0.5\nclick CoinCountPicker/Content/Item_20\nclick CoinValuePicker/Content/Item_5");
                // 20 coins at a value of 5 gives a total of 100, shown before confirming.
                Assert.Equal("100", World.Find("ConfirmButton/Total").GetComponent<UnityEngine.UI.Text>().text);
                world.Run("click ConfirmButton\nwait 0.5");
                var match = Location.Instance.MatchManager;
                Assert.Equal(20, match.ChosenCoinCount);
                Assert.Equal(5, match.ChosenCoinDenomination);
                Assert.Null(World.Find("BetOverlay"));
                Assert.Equal("100", World.Find("TotalBetLabel/Text").GetComponent<UnityEngine.UI.Text>().text);
                // The chosen coin value is kept in PlayerPrefs under CoinValueButton_Value.
                Assert.Equal(5, PlayerPrefs.GetInt("CoinValueButton_Value"));
            }
        }
    }
}
