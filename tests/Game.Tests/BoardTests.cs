using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BoardTests
    {
        /// <summary>Logs in as a guest and waits out the level intro of the Game scene.</summary>
        private static void Play(World world)
        {
            world.ToGame();
            // The 6 s wait also runs past the 5 s idle limit, so every test starts with the match
            // already stopped. The idle test asserts this, and a shorter wait would change what
            // the first drop does.
            world.Run("wait 6");
        }

        private static JToken[] Reports(World world, string key)
        {
            // The read takes State.Lock, which the server's handlers also take. ToArray copies the
            // matching values before the lock is released, so reports arriving later never change
            // the returned array.
            lock (world.Server.State.Lock) return world.Server.State.Reports.Where(r => r.Key == key).Select(r => r.Value).ToArray();
        }

        /// <summary>
        /// Player.Scenes.NewestCoin gives the GameObject itself, which the pooling test compares
        /// with Assert.Same. This helper reads its Coin component.
        /// </summary>
        private static Coin NewestCoin() { return Player.Scenes.NewestCoin().GetComponent<Coin>(); }

        /// <summary>
        /// A hint counts as shown only while some active text's path ends in
        /// Hints/&lt;name&gt;/Text. A hint object that exists but has its text hidden reads as not
        /// shown.
        /// </summary>
        private static bool HintShown(string hint) { return EngineHost.ActiveTexts().Any(t => t.path.EndsWith("Hints/" + hint + "/Text")); }

        /// <summary>
        /// transform.Find gives null for a path that is missing, so a wrong layout path fails the
        /// test with an exception rather than returning false.
        /// </summary>
        private static bool Active(string path) { return GameObject.FindWithTag("Board").transform.Find("Levels/" + path).gameObject.activeSelf; }

        [Fact]
        public void DroppingCoinsChargesTheBetWithinTheButtonsWindow()
        {
            using (var world = new World())
            {
                Play(world);
                // The match start applied the server's physics: the location's gate push, left and right.
                Assert.Equal(new Vector2(4, 6), World.Find("SideHoleLeft").GetComponent<SideHole>().impulseDirection);
                Assert.Equal(new Vector2(-4, 6), World.Find("SideHoleRight").GetComponent<SideHole>().impulseDirection);
                Assert.Equal(0.5f, World.Find("Peg1").GetComponent<Collider2D>().sharedMaterial.bounciness);
                // The balance is read before the bet changes, so both expected balances are
                // counted from this value.
                var money = User.Instance.MoneyCount;
                // The bet starts at the lowest value, 1, and one BetUp step makes it 2. The
                // dropped coin is therefore worth 2 and costs 2.
                world.Run("click BetUp\nclick DropButton");
                Assert.Equal(2, NewestCoin().Denomination);
                Assert.Equal(money - 2, User.Instance.MoneyCount);
                // The client sends the drop report to the server, so the test polls until it
                // arrives rather than asserting at once.
                Assert.True(world.RunUntil(() => Reports(world, "game/coin_dropped").Length == 1));

                // Six drops fill the button's 3 s window: the seventh press drops nothing.
                world.Run(string.Concat(Enumerable.Repeat("wait 0.1\nclick DropButton\n", 6)) + "wait 1");
                // The first drop plus five of the six new presses land. That is 2 + 5 × 2 = 12
                // taken from the balance and six Coin objects on the board.
                Assert.Equal(money - 12, User.Instance.MoneyCount);
                Assert.Equal(6, Object.FindObjectsOfType<Coin>().Length);
            }
        }

        [Fact]
        public void PegsPayAndAdvanceTheLayout()
        {
            using (var world = new World())
            {
                Play(world);
                world.Run("click DropButton\nwait 0.2");
                var coin = NewestCoin();
                // Clearable pegs: one hit, two hits, one hit; the solid one stays. The last clear pays 3 x 1.
                world.Run("hit coin Peg1\nhit coin Peg4\nhit coin Peg2\nhit coin Peg3");
                // Peg2 has had only one of its two hits, so no layout is cleared yet and nothing
                // is paid.
                Assert.Equal(0, coin.WinAmount);
                Assert.True(Active("level_1/layout_1"));
                // The second Peg2 hit completes the clear. The 0.5 s wait lets the board swap
                // layout_1 for layout_2 before the asserts.
                world.Run("hit coin Peg2\nwait 0.5");
                Assert.Equal(3, coin.WinAmount);
                Assert.False(Active("level_1/layout_1"));
                Assert.True(Active("level_1/layout_2"));

                // Level-up pegs: each round of all three pegs pays 6 x state; a peg hit twice counts once.
                world.Run("hit coin Peg1\nhit coin Peg1\nhit coin Peg2");
                // Peg1 twice and then Peg2 is not a full round, because a repeated peg counts
                // once. The win stays at 3.
                Assert.Equal(3, coin.WinAmount);
                world.Run("hit coin Peg3");
                Assert.Equal(3 + 6, coin.WinAmount);
                // Two more full rounds at states 2 and 3 pay 12 and 18. The coin's total is 3 + 6
                // + 12 + 18 = 39, and all of it reaches MoneyWonCount.
                world.Run("hit coin Peg1\nhit coin Peg2\nhit coin Peg3\nhit coin Peg1\nhit coin Peg2\nhit coin Peg3");
                Assert.Equal(3 + 6 + 12 + 18, coin.WinAmount);
                Assert.Equal(39, User.Instance.MoneyWonCount);
                Assert.True(world.RunUntil(() => Reports(world, "game/pegs_cleared").Length == 2));
                // The two clears can be reported in either order, so the pegs_count values are
                // sorted before they are compared.
                Assert.Equal(new[] { 3, 18 }, Reports(world, "game/pegs_cleared").Select(r => (int)r["pegs_count"]).OrderBy(n => n));
                // Finishing the level-up pegs moves play on to level 2, whose play report is
                // polled for.
                Assert.True(world.RunUntil(() => Reports(world, "game/play").Any(r => (string)r["level_id"] == "2")));
            }
        }

        [Fact]
        public void ACoinInTheDrainReportsItsTokenAndGoesBackToThePool()
        {
            using (var world = new World())
            {
                Play(world);
                // Each test has a fresh server, so the guest logged in by Play is its only player.
                var player = world.Server.State.Players.Single();
                var coins = player.Coins;
                world.Run("click DropButton\nwait 0.2");
                var coin = NewestCoin().gameObject;
                // The seventh bumper hit pops it up: 1 x the coin. A second coin drops before it drains.
                world.Run(string.Concat(Enumerable.Repeat("hit coin Bumper\n", 7)) + "click DropButton\nwait 0.2");
                // The first coin is sent into the drain directly by its object, because a second
                // coin has dropped since and is now the newest.
                EngineHost.Contact(ContactKind.Enter, coin, World.Find("LevelHole"));
                world.Run("wait 0.5");
                // The drain reports one token to the server, which adds the win of 1 to RunningWin
                // and takes the coin's cost of 1 from Coins. The second coin has not drained, so
                // it adds nothing yet.
                Assert.True(world.RunUntil(() => player.RunningWin == 1));
                Assert.Equal(coins - 1, player.Coins);
                // A drained coin is deactivated for reuse, not destroyed.
                Assert.False(coin.activeSelf);
                Assert.Equal(1, (int)Reports(world, "game/coin_destroyed").Single()["coin_win_amount"]);

                // The next drop reuses the pooled object, which is then the newest coin.
                world.Run("click DropButton\nwait 0.2");
                Assert.Same(coin, Player.Scenes.NewestCoin());
                // The reused coin's win is reset to 0, even though its last win was 1.
                Assert.Equal(0, NewestCoin().WinAmount);
            }
        }

        [Fact]
        public void TheMatchStopsWhenIdleAndTheNextDropRestartsIt()
        {
            using (var world = new World())
            {
                Play(world);
                var matches = Location.Instance.MatchManager;
                var frame = GameObject.Find("frameLamps").GetComponent<LampGroup>();
                var star = GameObject.Find("starLamps").GetComponent<LampGroup>();
                // No coin since the start: the match stopped 5 s in, the lights went idle.
                Assert.True(matches.IsStopped);
                // Throughout these tests, a nonzero frame ID from GetFrame is taken to mean the
                // group is playing that animation.
                Assert.NotEqual(0, frame.GetFrame("SetBet_loop").ID);

                // The restart ramps the mover up to the sweep speed of its duration, changed while stopped.
                var mover = World.Find("Mover").GetComponent<ObjectMove>();
                // The duration is changed while the match is stopped. The speed read after the
                // restart shows whether the new duration was used.
                mover.Duration = 1f;
                world.Run("click DropButton\nwait 0.5");
                Assert.False(matches.IsStopped);
                Assert.Equal(1f, mover.Speed);
                Assert.NotEqual(0, star.GetFrame("Star_Rotate").ID);
                // Two bumper hits raise the bumper to level 2. The 4 s wait stays under the 5 s
                // idle limit, so the match keeps running.
                world.Run("hit coin Bumper\nhit coin Bumper\nwait 4");
                Assert.False(matches.IsStopped);
                var bumper = Object.FindObjectOfType<Bumper>();
                Assert.Equal(2, bumper.Level);

                // Once the coin drains, 5 s of nothing stop the match and reset the board.
                world.Run("enter coin LevelHole\nwait 4.5");
                // Counting from the drain, the match is still running at 4.5 s and has stopped by
                // 5.5 s, which brackets the 5 s idle limit.
                Assert.False(matches.IsStopped);
                world.Run("wait 1");
                Assert.True(matches.IsStopped);
                // The idle stop also sets the bumper back from level 2 to level 0.
                Assert.Equal(0, bumper.Level);
                Assert.NotEqual(0, frame.GetFrame("SetBet_loop").ID);
            }
        }

        [Fact]
        public void TheSavedLayoutIsResumedOnTheNextStart()
        {
            using (var world = new World())
            {
                Play(world);
                // Peg1, Peg2 twice and Peg3 clear layout_1. The 0.5 s wait lets layout_2 come up.
                world.Run("click DropButton\nwait 0.2\nhit coin Peg1\nhit coin Peg2\nhit coin Peg2\nhit coin Peg3\nwait 0.5");
                Assert.True(Active("level_1/layout_2"));
                // Each layout started gives one play report: layout_1 at the start and layout_2
                // after the clear.
                Assert.True(world.RunUntil(() => Reports(world, "game/play").Length == 2));

                // Reset and Boot start the game again against the same server. The saved layout is
                // read back, and the report count goes on from 2.
                EngineHost.Reset();
                Player.Host.Boot();
                Play(world);
                Assert.True(Active("level_1/layout_2"));
                Assert.False(Active("level_1/layout_1"));
                Assert.True(world.RunUntil(() => Reports(world, "game/play").Length == 3));
                Assert.Equal("2", (string)Reports(world, "game/play")[2]["layout_id"]);

                // A saved level that an update removed: the first level is played.
                EngineHost.Reset();
                // The record is written after Reset and before Boot, so the boot reads it in place
                // of the layout just saved.
                PlayerPrefs.SetString("Played Levels", "{\"LastPlayedLL\":{\"Level\":\"9\",\"Layouts\":[\"1\"]}}");
                Player.Host.Boot();
                Play(world);
                Assert.True(world.RunUntil(() => Reports(world, "game/play").Length == 4));
                // The fourth report is the one from this boot, and it names level 1 instead of the
                // saved level 9.
                Assert.Equal("1", (string)Reports(world, "game/play")[3]["level_id"]);
                Assert.True(Active("level_1/layout_1"));
            }
        }

        [Fact]
        public void TheHintsShowInTurnAndAreRememberedOnTheNextStart()
        {
            using (var world = new World())
            {
                Play(world);
                Assert.True(HintShown("DropCoinsHint"));
                Assert.False(HintShown("ClearPegsHint"));
                // The third drop hides the drop hint for good, and the clear-pegs hint follows it.
                world.Run("click DropButton\nwait 0.1\nclick DropButton\nwait 0.1\nclick DropButton\nwait 1.2");
                // The drop hint's object is gone altogether, because Find gives null; it is not
                // merely hidden.
                Assert.Null(World.Find("DropCoinsHint"));
                Assert.True(HintShown("ClearPegsHint"));

                EngineHost.Reset();
                // After the restart the drop hint stays gone and the clear-pegs hint is shown
                // again, so the hint progress was saved.
                Player.Host.Boot();
                Play(world);
                Assert.Null(World.Find("DropCoinsHint"));
                Assert.True(HintShown("ClearPegsHint"));
            }
        }

        [Fact]
        public void BoardEventsPlayTheirLightsOnTheirGroups()
        {
            using (var world = new World())
            {
                Play(world);
                var frame = World.Find("frameLamps").GetComponent<LampGroup>();
                // slots holds slotsLamps1 to slotsLamps3, so slots[1] is the group for Reel2 and
                // ReelHole2.
                var slots = Enumerable.Range(1, 3).Select(i => World.Find("slotsLamps" + i).GetComponent<LampGroup>()).ToArray();
                // Idle, the slot arrows are dark; the match start spins them all.
                Assert.All(slots, s => Assert.NotEqual(0, s.GetFrame("SlotArrowsReelInactive").ID));
                // The side-hole entry plays DisableLight_cw_1 on the frame group while all the
                // arrows spin.
                world.Run("click DropButton\nwait 0.2\nenter coin SideHoleLeft\nwait 1");
                Assert.All(slots, s => Assert.NotEqual(0, s.GetFrame("SlotArrowsReelSpinning").ID));
                Assert.NotEqual(0, frame.GetFrame("DisableLight_cw_1").ID);

                // A picked symbol lights its own reel's arrows only.
                var reel = World.Find("Reel2").GetComponent<ReelModel>();
                world.Run("click DropButton");
                // The reel picks its symbol some time after the drop, so this poll uses a longer
                // limit of 20.
                Assert.True(world.RunUntil(() => reel.CurrentSymbol != SymbolType.None, 20));
                world.Run("enter coin ReelHole2");
                // Only the second group switches to SlotArrowsReelActive. The first keeps
                // spinning, which shows the light stays on its own reel.
                Assert.NotEqual(0, slots[1].GetFrame("SlotArrowsReelActive").ID);
                Assert.NotEqual(0, slots[0].GetFrame("SlotArrowsReelSpinning").ID);
            }
        }

        [Fact]
        public void TheGyroTiltsTheBoardWithinItsLimitsAndATouchLevelsIt()
        {
            using (var world = new World())
            {
                Play(world);
                var board = GameObject.FindWithTag("Board").transform;
                // Under 10 degrees a second is noise.
                world.Run("gyro 0.1 0.1 0\nwait 1");
                Assert.Equal(Vector3.zero, board.eulerAngles);
                // A large rate held for 10 s stops at the tilt limit. x reads 5, and y reads 355
                // because Euler angles come back in the 0 to 360 range, so 355 is a tilt of -5.
                world.Run("gyro 2 -2 0\nwait 10");
                Assert.Equal(5f, board.eulerAngles.x, 3);
                Assert.Equal(355f, board.eulerAngles.y, 3);
                // The gyro is zeroed first so that nothing tilts the board again during the wait
                // after the click on Won.
                world.Run("gyro 0 0 0\nclick Won\nwait 0.1");
                Assert.Equal(Vector3.zero, board.eulerAngles);
            }
        }

        [Fact]
        public void TheBetPanelStepsThroughTheLocationsBetsAndStopsAtBothEnds()
        {
            using (var world = new World())
            {
                Play(world);
                var size = World.Find("BetPanel/BetSize").GetComponent<Text>();
                // The bet starts at 1, the lowest, so BetDown leaves it at 1.
                world.Run("click BetDown");
                Assert.Equal("1", size.text);
                // Four BetUp presses step through 2, 5 and 10, and the fourth stays at 10, the top
                // bet. The label text and MatchManager.BetSize must agree at every step.
                foreach (var bet in new[] { 2, 5, 10, 10 })
                {
                    world.Run("click BetUp");
                    Assert.Equal(bet.ToString(), size.text);
                    Assert.Equal(bet, Location.Instance.MatchManager.BetSize);
                }
                // One step down from the top bet of 10 gives 5.
                world.Run("click BetDown");
                Assert.Equal(5, Location.Instance.MatchManager.BetSize);
            }
        }

        [Fact]
        public void TheWonCounterFollowsEveryWin()
        {
            using (var world = new World())
            {
                Play(world);
                var won = World.Find("Won/Value").GetComponent<Text>();
                // The seventh bumper hit pays 1 x the coin, a win that opens no dialog; the idle stop resets the bumper.
                foreach (var total in new[] { "1", "2" })
                {
                    // Each round drops a coin, wins 1 on the seventh bumper hit and drains the
                    // coin. The 6 s wait passes the idle stop, which resets the bumper so the next
                    // round can win again. The counter sums wins across matches: 1, then 2.
                    world.Run("click DropButton\nwait 0.2\n" + string.Concat(Enumerable.Repeat("hit coin Bumper\n", 7)) + "enter coin LevelHole\nwait 6");
                    Assert.Equal(total, won.text);
                }

                // A win message naming a dialog the board has none of pauses nothing and shows the win at once.
                GameConfig.Instance.WinMessages = new[] { new PelviRen.WebApi.Models.WinMessage { Id = "Lose" } };
                world.Run("click DropButton\nwait 0.2\n" + string.Concat(Enumerable.Repeat("hit coin Bumper\n", 7)) + "wait 1");
                // The third win of 1 brings the counter to 3 without pausing the match.
                Assert.False(Location.Instance.MatchManager.IsPaused);
                Assert.Equal("3", won.text);
            }
        }

        [Fact]
        public void ACollectThatCannotAffordTheBetKeepsTheRunningMatch()
        {
            using (var world = new World())
            {
                Play(world);
                var matches = Location.Instance.MatchManager;
                // The pickers set 20 coins of 5 each, a bet of 20 × 5 = 100.
                world.Run("click BetButton\nwait 0.5\nclick CoinCountPicker/Content/Item_20\nclick CoinValuePicker/Content/Item_5\nclick ConfirmButton\nwait 0.5");
                world.Run("click DropButton\nwait 0.2\n" + string.Concat(Enumerable.Repeat("hit coin Bumper\n", 7)) + "wait 1");
                var match = matches.CurrentMatch;
                // The balance falls below the bet of 20 coins of 5: the collect starts no match.
                User.Instance.MoneyCount = 50;
                world.Run("click CollectWinnings\nwait 1");
                // A balance of 50 is below the bet of 100, so CurrentMatch is still the same
                // object after the collect.
                Assert.Same(match, matches.CurrentMatch);
            }
        }

        [Fact]
        public void AChainedOrSyncedLampAnimationPlaysOn()
        {
            using (var world = new World())
            {
                Play(world);
                var frame = World.Find("frameLamps").GetComponent<LampGroup>();
                // A completion that starts the next animation on the same group runs once.
                var calls = 0;
                // The completion starts SetBet_loop only on its first call. If it were raised
                // again when that animation starts, calls would go above 1.
                frame.PlayAnimation("DisableLight_cw_1", onCompleted: () => { if (++calls == 1) frame.PlayAnimation("SetBet_loop"); });
                world.Run("wait 1");
                Assert.Equal(1, calls);
                Assert.NotEqual(0, frame.GetFrame("SetBet_loop").ID);

                // A sync frame past the last frame of an endless animation: it plays from its first frame.
                var slot = World.Find("slotsLamps1").GetComponent<LampGroup>();
                // The call runs on a background thread and is joined with a 5 s limit, so a
                // PlayAnimation that never returns fails the test instead of hanging it.
                // IsBackground stops a stuck thread from keeping the process alive.
                var call = new System.Threading.Thread(() => slot.PlayAnimation("SlotArrowsReelSpinning", syncFrame: new SyncFrame { ID = 9 })) { IsBackground = true };
                call.Start();
                Assert.True(call.Join(5000));
                Assert.Equal(1, slot.GetFrame("SlotArrowsReelSpinning").ID);
            }
        }

        [Fact]
        public void ABalanceLabelWithoutShinesFollowsTheBalance()
        {
            using (var world = new World())
            {
                Play(world);
                var exceptions = new System.Collections.Generic.List<string>();
                // Only messages logged as exceptions are collected. The handler is removed before
                // the asserts, so logging after the run adds nothing.
                System.Action<LogType, string> log = (type, text) => { if (type == LogType.Exception) exceptions.Add(text); };
                Debug.Printed += log;
                var label = new GameObject("PlainBalance", typeof(DigitalLabel), typeof(MoneyCountLabel));
                // The drop changes the balance, and the plain label has to show the new value
                // without throwing.
                world.Run("wait 0.2\nclick DropButton\nwait 1");
                Debug.Printed -= log;
                Assert.Equal(User.Instance.MoneyCount.ToString(), label.GetComponent<DigitalLabel>().Text);
                Assert.Empty(exceptions);
            }
        }

        [Fact]
        public void AShineStopsAllItsTweensWhenDisabled()
        {
            using (var world = new World())
            {
                Play(world);
                var shine = new GameObject("Shine", typeof(RectTransform), typeof(ShineEffectAnimator));
                // The 1.5 s wait lets the shine start its tweens before it is toggled.
                world.Run("wait 1.5");
                shine.SetActive(false);
                shine.SetActive(true);
                shine.SetActive(false);
                // Off, on and off again, then 1.5 s more: no tween from either enabled spell may
                // still be running on the object.
                world.Run("wait 1.5");
                Assert.False(LeanTween.isTweening(shine));
            }
        }
    }
}
