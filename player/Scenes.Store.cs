/*
 * Builds the store as a prefab kept by the platform, and the game's STORE button with a bonus
 * badge. The prefab root carries the StoreHolder and a PurchaserInitializer, which is given the
 * Purchaser on the inactive Store object. The store lists three item rows, each with its own Buy
 * button, plus a bonus section and a close button. The bonus section is driven by one Animator
 * whose states switch panels by child path and fire named events at set times.
 */
using Assets.Platform;
using Assets.Platform.StoreComponent.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>The store: its prefab under PlatformMain (products, purchases, the store bonus) and the game's store button.</summary>
    public static partial class Scenes
    {
        static partial void AddStore(PlatformMain platform)
        {
            Set(platform, "prefabStore", StorePrefab());
        }

        static partial void AddStoreButton(Transform ui)
        {
            // Button is given a null action. The real listener is added once the PlatformInstance
            // exists on the button, because the lambda calls it.
            var button = Button("StoreButton", ui, null, "STORE");
            var instance = button.gameObject.AddComponent<PlatformInstance>();
            button.onClick.AddListener(() => instance.RunMethod("ShowStore"));
            // The badge pulses while a bonus is ready; its Reset animation brings the image back.
            var badge = UI("BonusBadge", button.transform, typeof(Image), typeof(Animator));
            badge.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("BonusBadge")
                .State("Idle", isDefault: true)
                .State("Pulse", trigger: "Reset", length: 1f, loop: true).Call(0f, go => go.GetComponent<Image>().SetAlpha(1f));
            badge.AddComponent<BonusBadgeViewer>();
        }

        private static GameObject StorePrefab()
        {
            var prefab = EngineHost.Prefab("StoreHolder");
            prefab.AddComponent<RectTransform>();
            var holder = prefab.AddComponent<StoreHolder>();
            // The initializer lives on the prefab root, outside the inactive Store object, and is
            // given the Purchaser further down.
            var initializer = prefab.AddComponent<PurchaserInitializer>();
            // Stands in for the MonoScript asset: its name is the type of the balance label put in place.
            Set(holder, "moneyCountScript", new TextAsset { name = typeof(StorePelviRenMoneyCountLabel).Name });

            var storeObject = Inactive(UI("Store", prefab.transform, typeof(Animator), typeof(Purchaser), typeof(Store)));
            // Show plays by default for 0.3 s and then rests in Shown. The Hide trigger plays Hide
            // for 0.1 s, with no next state.
            storeObject.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("Store")
                .State("Show", isDefault: true, length: 0.3f, next: "Shown")
                .State("Shown")
                .State("Hide", trigger: "Hide", length: 0.1f);
            var store = storeObject.GetComponent<Store>();
            var purchaser = storeObject.GetComponent<Purchaser>();
            Set(initializer, "purchaser", purchaser);
            Set(store, "storeTitleLabel", Label("StoreTitle", storeObject.transform));
            // The balance label is a StoreMoneyCountLabel with a Text added to the same object.
            UI("StoreMoneyCount", storeObject.transform, typeof(StoreMoneyCountLabel)).AddComponent<Text>();

            var items = UI("StoreItems", storeObject.transform).transform;
            // Three 64x64 icons, store_pack_0 to store_pack_2, one for each row StoreItem1 to
            // StoreItem3. The whole array goes to the store after the loop.
            var icons = new Sprite[3];
            for (var i = 0; i < icons.Length; i++)
            {
                icons[i] = Sprite.Create(new Texture2D(64, 64) { name = "store_pack_" + i }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
                var row = UI("StoreItem" + (i + 1), items);
                var item = row.AddComponent<StoreItem>();
                Set(item, "icon", UI("Icon", row.transform).AddComponent<Image>());
                Set(item, "coinCount", Label("CoinCount", row.transform));
                Set(item, "freeCoinCount", Label("FreeCoinCount", row.transform));
                Set(item, "price", Label("Price", row.transform));
                Set(item, "oldPrice", Label("OldPrice", row.transform));
                // Each Buy button calls BuyItem on its own row's StoreItem.
                Button("BuyButton", row.transform, item.BuyItem, "BUY");
            }
            Set(store, "itemCoinIcons", icons);

            BonusPart(storeObject.transform);
            var sparkles = UI("Sparkles", storeObject.transform, typeof(MetallicParticleController));
            Obj("Particles", sparkles.transform, typeof(ParticleSystem));
            Button("StoreCloseButton", storeObject.transform, store.CloseDialog, "X");
            return prefab;
        }

        /// <summary>The store bonus: BonusManager and BonusView on one object, driven by its Animator's events.</summary>
        private static void BonusPart(Transform store)
        {
            // The manager, view and Animator share one object, so the animator's events can reach
            // methods on both.
            var bonus = UI("Bonus", store, typeof(BonusManager), typeof(BonusView), typeof(Animator));
            var manager = bonus.GetComponent<BonusManager>();
            var view = bonus.GetComponent<BonusView>();
            Set(manager, "bonusView", view);
            // The panel and both of its sub-panels start inactive, and the animator's calls switch
            // them on and off.
            var panel = Inactive(UI("BonusPanel", bonus.transform));
            var gift = Inactive(UI("GiftPanel", panel.transform));
            Set(view, "currentBonusText", Label("CurrentBonusText", gift.transform));
            Set(view, "currentBonusValue", Label("CurrentBonusValue", gift.transform));
            Button("CollectBonusButton", gift.transform, manager.CollectCurrentBonus, "COLLECT");
            var wait = Inactive(UI("WaitPanel", panel.transform));
            Set(view, "nextBonusText", Label("NextBonusText", wait.transform));
            Set(view, "nextBonusValue", Label("NextBonusValue", wait.transform));
            Set(view, "nextBonusTimer", Label("NextBonusTimer", wait.transform));

            // One layer: the mode switches wait for the panel to be shown (checked as "Shown" loops).
            System.Action<GameObject, bool> showPanel = (go, on) => go.transform.Find("BonusPanel").gameObject.SetActive(on);
            // The gift and wait panels are exclusive: turning one on turns the other off. Both
            // helpers find children by path, so renaming BonusPanel, GiftPanel or WaitPanel makes
            // Find return null and the call throw.
            System.Action<GameObject, bool> giftMode = (go, on) =>
            {
                go.transform.Find("BonusPanel/GiftPanel").gameObject.SetActive(on);
                go.transform.Find("BonusPanel/WaitPanel").gameObject.SetActive(!on);
            };
            // Opening plays first for 0.5 s with the panel hidden, fires Anim_UnlockBonusOpening
            // and goes to Hidden, unless IsBonusAvailableOnStart leads to ShownOnStart.
            // ShownOnStart shows the panel and fires Anim_BonusShow at 0.3 s before entering
            // Shown. HideBonus fires Anim_BonusHide at its start but hides the panel only at 0.3
            // s. WaitMode and GiftMode start only from Shown, run at the speed set by
            // SwitchSpeedMultiplier, swap the panels halfway at 0.25 and fire
            // Anim_BonusModeSwitched at 0.5.
            bonus.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController("BonusView")
                .State("Opening", isDefault: true, length: 0.5f, next: "Hidden").Call(0f, go => showPanel(go, false)).Event(0.5f, "Anim_UnlockBonusOpening")
                .State("ShownOnStart", whenTrue: "IsBonusAvailableOnStart", from: "Opening", length: 0.3f, next: "Shown")
                    .Call(0f, go => showPanel(go, true)).Event(0.3f, "Anim_BonusShow")
                .State("Hidden", length: 0.1f, loop: true)
                .State("Shown", length: 0.1f, loop: true)
                .State("ShowBonus", trigger: "ShowBonus", length: 0.3f, next: "Shown").Call(0f, go => showPanel(go, true)).Event(0.3f, "Anim_BonusShow")
                .State("HideBonus", trigger: "HideBonus", length: 0.3f, next: "Hidden").Event(0f, "Anim_BonusHide").Call(0.3f, go => showPanel(go, false))
                .State("WaitMode", trigger: "WaitMode", from: "Shown", length: 0.5f, next: "Shown", speed: "SwitchSpeedMultiplier")
                    .Call(0.25f, go => giftMode(go, false)).Event(0.5f, "Anim_BonusModeSwitched")
                .State("GiftMode", trigger: "GiftMode", from: "Shown", length: 0.5f, next: "Shown", speed: "SwitchSpeedMultiplier")
                    .Call(0.25f, go => giftMode(go, true)).Event(0.5f, "Anim_BonusModeSwitched");
        }
    }
}
