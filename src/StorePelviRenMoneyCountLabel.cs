/*
 * Shows the user's coin count in a child Text, formatted by StoreUtils, and updates it on each
 * MoneyCountChanged. After a purchase or a received bonus, it fetches the profile from the server
 * and writes the coin wallet value into User.MoneyCount rather than touching the label.
 */
using Assets.Platform.StoreComponent.Scripts;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;
using Assets.WebApi.Models;

public class StorePelviRenMoneyCountLabel : UnityEngine.MonoBehaviour {

	private User user;
	private UnityEngine.UI.Text moneyLbl;
	private Purchaser purchaser;
	private BonusManager bonusManager;

	void Awake() {
		user = Singleton<User>.Instance;
		moneyLbl = GetComponentInChildren<UnityEngine.UI.Text>();
		purchaser = GetComponentInParent<Purchaser>();
		// Needs a Purchaser among the parents with a BonusManager beneath it, since OnEnable uses
		// both unchecked.
		bonusManager = purchaser.GetComponentInChildren<BonusManager>();
	}

	void OnEnable() {
		// Filled on enable so the label is current even if the count changed while it was
		// disabled.
		moneyLbl.text = StoreUtils.IntToStrWithSeparator(user.MoneyCount);
		user.MoneyCountChanged += User_MoneyCountChanged;
		purchaser.PurchaseSuccessfulCompleted += User_PurchaseSuccessfulCompleted;
		// Bonuses share the purchase handler, so both trigger a fresh profile fetch.
		bonusManager.BonusReceived += User_PurchaseSuccessfulCompleted;
	}

	void OnDisable() {
		user.MoneyCountChanged -= User_MoneyCountChanged;
		purchaser.PurchaseSuccessfulCompleted -= User_PurchaseSuccessfulCompleted;
		bonusManager.BonusReceived -= User_PurchaseSuccessfulCompleted;
	}

	void User_MoneyCountChanged(object sender, MoneyEventArgs e) {
		moneyLbl.text = StoreUtils.IntToStrWithSeparator(user.MoneyCount);
	}

	void User_PurchaseSuccessfulCompleted(object sender, System.EventArgs e) {
		PurchaserUserService purchaserUService = Assets.Platform.WebApi.Core.Singleton<PurchaserUserService>.Instance;
		purchaserUService.GetProfile(delegate (UserProfile<object> profile) {
			// The callback may run after this label is disabled. It writes only to the User
			// singleton, and the int cast drops any fraction.
			Singleton<User>.Instance.MoneyCount = (int)profile.Wallet.GetWalletValue(Currencies.CoinsId);
		});
	}

}
