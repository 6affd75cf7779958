/*
 * Board that follows MatchManager: a start begins dynamic elements and plays the start sound, and
 * an end resets elements, stops dynamic ones and shows win dialogs chosen by the share won of the
 * coins bought. Awake must run before OnEnable, since the subscriptions use the singletons it
 * reads.
 */
using System;

public class ClassicBoard : Board {

	#region Fields
	private MatchManager matchManager;
	private GameConfig gameConfig;
	private EndRoundDialogManager endRDM;
	#endregion

	#region Methods
	void Awake() {
		Initialize();
		matchManager = Singleton<Location>.Instance.MatchManager;
		gameConfig = Singleton<GameConfig>.Instance;
		endRDM = Singleton<EndRoundDialogManager>.Instance;
	}

	void OnEnable() {
		matchManager.MatchStarted += MatchManager_MatchStarted;
		matchManager.MatchEnded += MatchManager_MatchEnded;
		matchManager.MatchEnded += MatchManager_MatchEndedVisuals;
		endRDM.EndRoundDialogHid += EndRDM_EndRoundDialogHid;
	}

	void OnDisable() {
		matchManager.MatchStarted -= MatchManager_MatchStarted;
		matchManager.MatchEnded -= MatchManager_MatchEnded;
		matchManager.MatchEnded -= MatchManager_MatchEndedVisuals;
		endRDM.EndRoundDialogHid -= EndRDM_EndRoundDialogHid;
	}

	void MatchManager_MatchEnded(object sender, EventArgs e) {
		foreach (IBoardElement boardElement in boardElements) {
			boardElement.Reset();
		}

		foreach (IBoardDynamicElement boardDynamicElement in boardDynamicElements) {
			boardDynamicElement.EndWork();
		}
	}

	void MatchManager_MatchStarted(object sender, EventArgs e) {
		foreach (IBoardDynamicElement boardDynamicElement in boardDynamicElements) {
			boardDynamicElement.BeginWork();
		}

		collideAndSound.PlayAudio();
	}

	void MatchManager_MatchEndedVisuals(object sender, EventArgs e) {
		var lastMatch = matchManager.CurrentMatch;
		int moneyWeWon = lastMatch.MoneyWeWonInLastMatch;
		var winMessages = gameConfig.WinMessages;
		// The percent is money won over coins bought times denomination. That product is nullable,
		// and .Value throws when either part is missing. Example: 150 won on 10 coins of 10 gives
		// 150.
		int winInPercent = UnityEngine.Mathf.RoundToInt(100f * ((float)moneyWeWon / (lastMatch.BoughtCoinCount * lastMatch.CoinDenomination).Value));
		if (moneyWeWon > 0) {
			// Every matching message shows a dialog here, not just the first.
			foreach (var winMessage in winMessages) {
				// A missing bound is open, and present bounds are inclusive, so Low 100 and High
				// 199 both accept 150.
				bool low = !winMessage.Low.HasValue || !(winMessage.Low.Value > winInPercent);
				bool high = !winMessage.High.HasValue || !(winMessage.High.Value < winInPercent);
				if (low && high) {
					var names = Enum.GetNames(typeof(EndRoundDialogType));
					// The Id is looked up among the enum's names and its position cast to the
					// enum. Ids that name no member are skipped.
					var index = Array.IndexOf<string>(names, winMessage.Id);
					if (index >= 0) {
						endRDM.ShowDialog((EndRoundDialogType)index, moneyWeWon, false);
					}
				}
			}
		}
	}

	void EndRDM_EndRoundDialogHid(object sender, EventArgs e) {
	}
	#endregion

}
