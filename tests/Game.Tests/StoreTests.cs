/*
 * Checks the store screen against the server's data. The tests cover its product rows, prices and
 * balance, the open and close reports, a replaced balance label script, unpaid and paid purchases
 * with reused receipts, and the bonus panel with its cooldown. OpenStore logs in and waits until
 * the store title has a text. Text then reads labels by path suffix. Server data is read through
 * Data and indexed by key and position, with casts to the expected type. Expected strings are
 * formatted with a fixed US culture so they match the screen.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using Assets.Platform.StoreComponent.Scripts;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// "N0" gives thousands separators and no decimals, and "C" gives a dollar sign and two
        /// decimals. For example, 1500 becomes "1,500" and 4.99 becomes "$4.99".
        /// </summary>
        private static readonly CultureInfo Us = new CultureInfo("en-US");

        /// <summary>Logs in as a guest and opens the store from the game's store button.</summary>
        private static void OpenStore(World world)
        {
            world.ToGame();
            world.Run("wait 1\nclick StoreButton");
            Assert.True(world.RunUntil(() => Text("StoreTitle") != ""));
            world.Run("wait 1");
        }

        /// <summary>The text of the active label whose path ends so, or null.</summary>
        private static string Text(string path)
        {
            // Matching by suffix lets callers pass a short path such as "StoreItem1/Price". When
            // several labels end the same way, the first one found wins.
            return EngineHost.ActiveTexts().Where(t => t.path.EndsWith(path)).Select(t => t.text).FirstOrDefault();
        }

        [Fact]
        public void OpeningTheStoreListsTheServersProductsAndTheBalance()
        {
            using (var world = new World())
            {
                OpenStore(world);
                var store = world.Server.State.Data("stores")[0];
                Assert.Equal((string)store["Title"], Text("StoreTitle"));
                var products = store["Products"].ToArray();
                for (var i = 0; i < products.Length; i++)
                {
                    // Rows are numbered from 1 while products are indexed from 0, so products[0]
                    // is checked against StoreItem1.
                    var row = "StoreItem" + (i + 1) + "/";
                    // A row's coin count is the amount of the product's first item.
                    Assert.Equal(((int)products[i]["Items"][0]["Amount"]).ToString("N0", Us), Text(row + "CoinCount"));
                    Assert.Equal(((decimal)products[i]["Price"]).ToString("C", Us), Text(row + "Price"));
                    var old = (decimal?)products[i]["OriginalPrice"];
                    // With no OriginalPrice the row shows no old-price label, so Text returns
                    // null.
                    Assert.Equal(old.HasValue ? old.Value.ToString("C", Us) : null, Text(row + "OldPrice"));
                    // An empty DisplayName likewise means no free-coin label is active.
                    Assert.Equal(string.IsNullOrEmpty((string)products[i]["DisplayName"]) ? null : (string)products[i]["DisplayName"], Text(row + "FreeCoinCount"));
                }
                var player = world.Server.State.Players.Single();
                Assert.Equal(((int)player.Coins).ToString("N0", Us), Text("Store/StoreMoneyCount"));
                // The opened report must carry the store's StoreTypeId as its StoreType.
                Assert.Contains(world.Server.State.Reports, r => r.Key == "store/opened" && (string)r.Value["StoreType"] == (string)store["StoreTypeId"]);

                world.Run("click StoreCloseButton\nwait 1");
                // After closing, no object named Store remains to be found.
                Assert.Null(World.Find("Store"));
                Assert.Contains(world.Server.State.Reports, r => r.Key == "store/closed");
            }
        }

        [Fact]
        public void ABalanceLabelScriptDeclaredInANamespaceReplacesTheStoresLabel()
        {
            using (var world = new World())
            {
                // Reads PlatformMain's private prefabStore field so the holder can be changed
                // before the store is instantiated.
                var prefab = (GameObject)typeof(Assets.Platform.PlatformMain).GetField("prefabStore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Assets.Platform.PlatformMain.Instance);
                // Only the class's short name is given, without its namespace, yet the holder must
                // still find and attach the label type.
                Player.Scenes.Set(prefab.GetComponent<StoreHolder>(), "moneyCountScript", new TextAsset { name = typeof(Labels.NamespacedMoneyCountLabel).Name });
                OpenStore(world);
                Assert.NotNull(Object.FindObjectOfType<Labels.NamespacedMoneyCountLabel>());
                // The replacement label must show the same formatted balance as the store's own
                // label.
                Assert.Equal(((int)world.Server.State.Players.Single().Coins).ToString("N0", Us), Text("Store/StoreMoneyCount"));
            }
        }

        [Fact]
        public void AnUnpaidPurchaseCreditsNothing()
        {
            using (var world = new World())
            {
                OpenStore(world);
                var player = world.Server.State.Players.Single();
                var coins = player.Coins;
                // Neither click is marked as paid, so both purchases stay unpaid.
                world.Run("click StoreItem1/BuyButton\nwait 1\nclick StoreItem1/BuyButton\nwait 1");
                Assert.Equal(coins, player.Coins);
                Assert.Empty(world.Server.State.Transactions);
                Assert.Equal((int)coins, User.Instance.MoneyCount);
                // The buy button is still there, so the row stays ready for another try.
                Assert.NotNull(World.Find("StoreItem1/BuyButton"));
            }
        }

        [Fact]
        public void APaidPurchaseCreditsTheProductOnceAndUpdatesTheBalance()
        {
            using (var world = new World())
            {
                OpenStore(world);
                var player = world.Server.State.Players.Single();
                var coins = player.Coins;
                // Marks only the next purchase as paid.
                StandardPurchasingModule.PayNextPurchase();
                world.Run("click StoreItem3/BuyButton");
                // Waits until the client's balance differs from the starting coins.
                Assert.True(world.RunUntil(() => User.Instance.MoneyCount != (int)coins));
                // StoreItem3 is the third product, index 2; its first item's amount is what the
                // purchase credits.
                var amount = (decimal)world.Server.State.Data("stores")[0]["Products"][2]["Items"][0]["Amount"];
                Assert.Equal(coins + amount, player.Coins);
                Assert.Equal((int)player.Coins, User.Instance.MoneyCount);
                Assert.Equal(((int)player.Coins).ToString("N0", Us), Text("Store/StoreMoneyCount"));

                // The same receipt sent again, or for another product, is refused.
                var receipt = Purchaser.m_StoreController.products.WithID("coins_large").receipt;
                // Either callback fails the test only if the server reports success. The wait
                // below gives both replies time to arrive before the balance is checked again.
                StoreService.Instance.Purchase(new PurchaseRequest { ProductId = "coins_large", Receipt = receipt }, w => Assert.Fail("credited twice"));
                StoreService.Instance.Purchase(new PurchaseRequest { ProductId = "coins_small", Receipt = receipt }, w => Assert.Fail("credited another product"));
                world.Run("wait 1");
                Assert.Equal(coins + amount, player.Coins);
            }
        }

        [Fact]
        public void CollectingAReadyBonusCreditsItAndStartsItsTimer()
        {
            using (var world = new World())
            {
                OpenStore(world);
                var player = world.Server.State.Players.Single();
                var coins = player.Coins;
                var bonus = world.Server.State.Data("bonuses")[0];
                // The first bonus in the server's data is the one offered on the panel.
                Assert.Equal((string)bonus["Title"], Text("GiftPanel/CurrentBonusText"));

                world.Run("click CollectBonusButton\nwait 2");
                var amount = (decimal)bonus["Items"][0]["Amount"];
                Assert.Equal(coins + amount, player.Coins);
                Assert.Equal(((int)player.Coins).ToString("N0", Us), Text("Store/StoreMoneyCount"));
                Assert.Equal("NEXT BONUS", Text("WaitPanel/NextBonusText"));
                // After collecting, the timer counts down from just under one hour, shown as
                // h:mm:ss.
                Assert.StartsWith("0:59:", Text("WaitPanel/NextBonusTimer"));
                Assert.Null(World.Find("CollectBonusButton"));

                // Collecting again before the timer runs out credits nothing.
                BonusesService.Instance.Collect((string)bonus["BonusId"], list => Assert.True(list[0].Timer.TotalMinutes > 59));
                world.Run("wait 1");
                Assert.Equal(coins + amount, player.Coins);

                // A bonus still in its cooldown, set while the panel is hidden, keeps it hidden.
                var view = World.Find("Bonus").GetComponent<BonusView>();
                // Setting no bonus hides the panel.
                view.SetBonus(null);
                world.Run("wait 1");
                Assert.Null(World.Find("BonusPanel"));
                // A five-minute cooldown means the bonus is not ready, so the panel must stay
                // hidden.
                view.SetBonus(new UserBonus { BonusId = "later", Title = "LATER", Cooldown = System.TimeSpan.FromMinutes(5) });
                world.Run("wait 1");
                Assert.Null(World.Find("BonusPanel"));
            }
        }
    }

    namespace Labels
    {
        /// <summary>The game's balance label for the store, as a script declared in a namespace.</summary>
        public class NamespacedMoneyCountLabel : StorePelviRenMoneyCountLabel
        {
        }
    }
}
