/*
 * Board for continuous play: a match starts once Location finishes initializing, and MatchManager
 * events drive the elements. Pause and stop both freeze coins and stop dynamic elements, and stop
 * also resets board elements. A win event picks a dialog from the win-to-bet percent, waits for
 * slot visuals when needed, pauses the match while a dialog shows and unpauses when it hides.
 * Awake must run before OnEnable and Start, which use the singletons it reads.
 */
using System;
using System.Collections;
using UnityEngine;

public class EndlessBoard : Board {

	#region Fields
	private Location location;
	private MatchManager matchManager;
	private GameConfig gameConfig;
	private User user;
	private EndRoundDialogManager endRDM;
	#endregion

	#region Methods
	void Awake() {
		Initialize();
		user = Singleton<User>.Instance;
		location = Singleton<Location>.Instance;
		gameConfig = Singleton<GameConfig>.Instance;
		matchManager = location.MatchManager;
		endRDM = Singleton<EndRoundDialogManager>.Instance;
	}

	void Start() {
		// True only when no dynamic element is active, so an empty array also counts as idle.
		Func<bool> isNoDynamicElementActive = () => {
			foreach (var boardDynamicElement in boardDynamicElements) {
				if (boardDynamicElement.IsActive) {
					return false;
				}
			}
			return true;
		};
		// Registered here and cleared in OnDestroy, so pause mode lasts as long as this board.
		matchManager.InitPauseMode(5f, isNoDynamicElementActive);
	}

	void OnDestroy() {
		matchManager.ResetPauseMode();
	}

	void OnEnable() {
		matchManager.MatchStarted += MatchManager_MatchStarted;
		matchManager.MatchEnded += MatchManager_MatchEnded;
		matchManager.MatchStopped += MatchManager_MatchStopped;
		matchManager.MatchUnstopped += MatchManager_MatchUnstopped;
		matchManager.MatchPaused += MatchManager_MatchPaused;
		matchManager.MatchUnpaused += MatchManager_MatchUnpaused;
		location.WinEventHappened += Location_WinEventHappened;
		location.AfterInitialized += Location_AfterInitialized;
		endRDM.EndRoundDialogHid += EndRDM_EndRoundDialogHid;
	}

	void OnDisable() {
		matchManager.MatchStarted -= MatchManager_MatchStarted;
		matchManager.MatchEnded -= MatchManager_MatchEnded;
		matchManager.MatchStopped -= MatchManager_MatchStopped;
		matchManager.MatchUnstopped -= MatchManager_MatchUnstopped;
		matchManager.MatchPaused -= MatchManager_MatchPaused;
		matchManager.MatchUnpaused -= MatchManager_MatchUnpaused;
		location.WinEventHappened -= Location_WinEventHappened;
		location.AfterInitialized -= Location_AfterInitialized;
		endRDM.EndRoundDialogHid -= EndRDM_EndRoundDialogHid;
	}

	void Location_AfterInitialized(object sender, EventArgs e) {
		InitializeOnLogin();
	}

	/// <summary>
	/// The match therefore begins only after Location has raised AfterInitialized.
	/// </summary>
	void InitializeOnLogin() {
		matchManager.StartMatch();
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

	void MatchManager_MatchPaused(object sender, EventArgs e) {
		Coin.FreezeCoins();

		foreach (var boardDynamicElement in boardDynamicElements) {
			boardDynamicElement.EndWork();
		}
	}

	void MatchManager_MatchUnpaused(object sender, EventArgs e) {
		Coin.UnfreezeCoins();

		foreach (var boardDynamicElement in boardDynamicElements) {
			boardDynamicElement.BeginWork();
		}
	}

	/// <summary>
	/// Unlike a pause, stopping also resets board elements, and unstopping does not restore them.
	/// </summary>
	void MatchManager_MatchStopped(object sender, EventArgs e) {
		Coin.FreezeCoins();

		foreach (IBoardElement boardElement in boardElements) {
			boardElement.Reset();
		}

		foreach (IBoardDynamicElement boardDynamicElement in boardDynamicElements) {
			boardDynamicElement.EndWork();
		}
	}

	void MatchManager_MatchUnstopped(object sender, EventArgs e) {
		Coin.UnfreezeCoins();

		foreach (IBoardDynamicElement boardDynamicElement in boardDynamicElements) {
			boardDynamicElement.BeginWork();
		}
	}

	float GetDelay() {
		var features = gameConfig.Features;

		// Fallbacks of 3 and 4 are passed in; .Value throws if the call still returns null.
		double? winDuration = features.GetProperty<double?>("slot", "win_duration", 3d);
		double? blinkingCount = features.GetProperty<double?>("slot", "win_line_blinking_count", 4d);

		float timeToTween = 0.1f;
		// Example with the fallbacks: 4 blinks, 3 - 0.2 = 2.8 seconds, and 2.8 / 8 = 0.35 per
		// blink, so the delay is 0.2 + 0.35 = 0.55 seconds.
		int blinksInCenter = UnityEngine.Mathf.RoundToInt((float)blinkingCount.Value);
		float timeStayNewPos = (float)winDuration.Value - 2f * timeToTween;
		float timeForBlink = timeStayNewPos / (blinksInCenter * 2);
		return timeToTween * 2f + timeForBlink;
	}

	void Location_WinEventHappened(object sender, MatchWinEventArgs e) {
		float wonCoinCount = e.win_coin_count;
		float bet = e.bet;
		bool isSlotWinning = e.name == "slot/win"; // delayed win message only for slots
		// Non-slot wins get no delay but still go through the coroutine.
		StartCoroutine(WinEventHappeningWithDelay(isSlotWinning ? GetDelay() : 0, wonCoinCount, bet, isSlotWinning));
	}

	private IEnumerator WinEventHappeningWithDelay(float delay, float wonCoinCount, float bet, bool isSlotWinning) {
		var dialogType = GetDialogTypeByWinningAndBet(wonCoinCount, bet);
		// The fallback is Win, so None comes back only when a win message's Id names it. Then
		// nothing is shown and the counter flag is left alone.
		if (dialogType != EndRoundDialogType.None) {
			// Set before the wait and released by UpdateMoneyWonCounterManually, either here or
			// when the dialog hides.
			user.DelayMoneyWonCounter = true;
			yield return new UnityEngine.WaitForSeconds(delay);
			// The match is paused only after the delay, so slot visuals finish first. Each dialog
			// shown here is matched by an unpause when the dialog hides; a type with no dialog
			// pauses nothing and releases the counter at once.
			if (endRDM.HasDialog(dialogType)) {
				matchManager.PauseCurrentMatch();
			} else {
				user.UpdateMoneyWonCounterManually();
			}
			// The cast drops any fraction, so 12.7 coins shows as 12.
			endRDM.ShowDialog(dialogType, (int)wonCoinCount, isSlotWinning);
		}
	}

	/// <summary>
	/// Unpauses and releases the counter on each hide event, whatever dialog raised it.
	/// </summary>
	void EndRDM_EndRoundDialogHid(object sender, EventArgs e) {
		matchManager.UnpauseCurrentMatch();
		user.UpdateMoneyWonCounterManually();
	}

	/// <summary>
	/// Picks the first win message whose inclusive percent range holds the win-to-bet ratio. A zero
	/// bet makes the ratio infinite, the highest percent. No win, or no match, falls back to Win, so
	/// Lose is never returned here.
	/// </summary>
	public static EndRoundDialogType GetDialogTypeByWinningAndBet(float wonCoinCount, float bet) {
		var winMessages = Singleton<GameConfig>.Instance.WinMessages;
		// Example: 30 won on a bet of 10 gives 300.
		int winInPercent = bet != 0 ? UnityEngine.Mathf.RoundToInt(100f * (wonCoinCount / bet)) : int.MaxValue;
		// A win of zero or less skips the messages and returns Win.
		if (wonCoinCount > 0) {
			foreach (var winMessage in winMessages) {
				bool low = !winMessage.Low.HasValue || !(winMessage.Low.Value > winInPercent);
				bool high = !winMessage.High.HasValue || !(winMessage.High.Value < winInPercent);
				if (low && high) {
					// The Id's position among the enum names is cast to the enum. Unknown ids are
					// skipped, and the search goes on.
					var names = Enum.GetNames(typeof(EndRoundDialogType));
					var index = Array.IndexOf<string>(names, winMessage.Id);
					if (index >= 0) {
						return (EndRoundDialogType)index;
					}
				}
			}
		}
		return EndRoundDialogType.Win;
	}

	public void LayoutRestart() {
		StartCoroutine(LayoutRestartCoroutine());
	}

	private IEnumerator LayoutRestartCoroutine() {
		// Work resumes only at the end of the current frame, and dynamic elements begin before
		// board elements fully restart.
		yield return new UnityEngine.WaitForEndOfFrame();

		foreach (IBoardDynamicElement boardDynamicElement in boardDynamicElements) {
			boardDynamicElement.BeginWork();
		}

		foreach (IBoardElement boardElement in boardElements) {
			boardElement.FullRestart();
		}
	}

	public void HidePegsForLayout(UnityEngine.Transform layout) {
		foreach (IBoardElement boardElement in boardElements) {
			// Only elements that are MonoBehaviours whose direct parent is the layout are
			// considered, so deeper descendants are skipped.
			UnityEngine.MonoBehaviour monoBehaviour = boardElement as UnityEngine.MonoBehaviour;
			if (monoBehaviour != null) {
				if (monoBehaviour.transform.parent != layout) {
					continue;
				}
			} else {
				continue;
			}

			// Of those, only peg group managers hide pegs.
			IPegGroupManager pegGroupManager = boardElement as IPegGroupManager;
			if (pegGroupManager != null) {
				pegGroupManager.HidePegs();
			}
		}
	}
	#endregion

}
