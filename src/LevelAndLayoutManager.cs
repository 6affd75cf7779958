/*
 * Controls which level and which layout of a board are active. It moves to the next pair each time
 * pegs are cleared and keeps the progress across sessions in PlayerPrefs. Awake gathers the child
 * transforms named with the level and layout prefixes into levelDict and loads the saved
 * PlayedLevels record. Start then restores or picks the first pair, records it and shows the intro
 * panel. Peg-clear events run EventProcessingCoroutine, which steps through levels in order until
 * the last repeatable pair is reached, and after that draws from a shuffled queue of pairs from
 * levels that are not play-once. Every gameplay event is also reported with the current level and
 * layout IDs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelAndLayoutManager : MonoBehaviour
{
	/// <summary>
	/// Pairs a level transform with one of its layouts, as stored in originalLLs and randomLLs.
	/// </summary>
	private class LevelAndLayout
	{
		public Transform Level;

		public Transform Layout;
	}

	/// <summary>
	/// Play history, written as JSON to PlayerPrefs under playedLevelsKey by Play and read back in
	/// Awake.
	/// </summary>
	[Serializable]
	private class PlayedLevels
	{
		/// <summary>
		/// For each level, the layouts of play-once levels that have already been played; Play adds
		/// to it only when leaving a play-once pair.
		/// </summary>
		public List<PlayedLayouts> Levels;

		/// <summary>
		/// The pair now being played, with exactly one layout ID; Start uses it to restore the
		/// session.
		/// </summary>
		public PlayedLayouts LastPlayedLL;

		/// <summary>
		/// Set when sequential play reaches the last repeatable pair; Awake and Start copy it into
		/// isRandom.
		/// </summary>
		public bool PlayedAllLevels;

		public PlayedLevels()
		{
			Levels = new List<PlayedLayouts>();
		}

		/// <summary>
		/// Raised on every Play call, including repeats of the same pair; Awake forwards it as
		/// LevelAndLayoutChanged.
		/// </summary>
		public event EventHandler<LevelAndLayoutEventArgs> LevelStartsPlaying;

		/// <summary>
		/// Checks only the first entry for the level and compares IDs exactly, so they must be
		/// lowercased as GetID returns them; for example ("2","b") is true only if level "2" lists
		/// "b".
		/// </summary>
		public bool IsLLWasPlayed(string level, string layout)
		{
			PlayedLayouts playedLayouts = Levels.Where((PlayedLayouts i) => i.Level == level).FirstOrDefault();
			if (playedLayouts != null)
			{
				return playedLayouts.Layouts.Contains(layout);
			}
			return false;
		}

		/// <summary>
		/// Reports and raises LevelStartsPlaying before any check, so a repeated pair is still
		/// announced. Only a new pair updates the history and triggers a save.
		/// </summary>
		public void Play(Transform level, Transform layout)
		{
			string levelID = GetID(level);
			string layoutID = GetID(layout);
			PlayedLayouts playedLayouts = new PlayedLayouts
			{
				Level = levelID,
				IsPlayOnce = GetLevelPlayedOnceStatus(level),
				Layouts = new List<string>
				{
					layoutID
				}
			};
			Assets.Platform.WebApi.Core.Singleton<Assets.Platform.WebApi.ReportingService>.Instance.Report("game/play", new
			{
				level_id = levelID,
				layout_id = layoutID,
				app_version = Application.version
			});
			if (this.LevelStartsPlaying != null)
			{
				this.LevelStartsPlaying(this, new LevelAndLayoutEventArgs(levelID, layoutID));
			}
			// Returning here skips the save below, so a change such as PlayedAllLevels is not
			// written on this call.
			if (LastPlayedLL != null && LastPlayedLL.Level == playedLayouts.Level && LastPlayedLL.GetLayout() == playedLayouts.GetLayout())
			{
				return;
			}
			// The pair being left is recorded, not the one starting, so a play-once layout counts
			// as played once play moves away. Example: after level "1" layout "a", Play(level 1,
			// layout b) adds "a" to level "1".
			if (LastPlayedLL != null && LastPlayedLL.IsPlayOnce)
			{
				string lastLevelID = LastPlayedLL.Level;
				string lastLayoutID = LastPlayedLL.GetLayout();
				PlayedLayouts lastLevelLayouts = Levels.Where((PlayedLayouts i) => i.Level == lastLevelID).FirstOrDefault();
				if (lastLevelLayouts != null)
				{
					if (!lastLevelLayouts.Layouts.Contains(lastLayoutID))
					{
						lastLevelLayouts.Layouts.Add(lastLayoutID);
					}
				}
				else
				{
					// The LastPlayedLL object itself becomes the level's entry, and later layouts
					// are appended to its list.
					Levels.Add(LastPlayedLL);
				}
			}
			LastPlayedLL = playedLayouts;
			PlayerPrefs.SetString(playedLevelsKey, JsonUtility.ToJson(this));
		}
	}

	/// <summary>
	/// A level ID, its play-once flag taken when the record was built, and layout IDs.
	/// </summary>
	[Serializable]
	private class PlayedLayouts
	{
		public string Level;

		public bool IsPlayOnce;

		public List<string> Layouts;

		/// <summary>
		/// First layout ID, which is the only one for LastPlayedLL; empty string when the list is
		/// null.
		/// </summary>
		public string GetLayout()
		{
			if (Layouts != null)
			{
				return Layouts.FirstOrDefault();
			}
			return string.Empty;
		}
	}

	[SerializeField]
	private BigButton bigButton;

	[SerializeField]
	private Transform levelSwitch;

	[SerializeField]
	private Text levelSwitchTitleText;

	[SerializeField]
	private Text levelSwitchContentText;

	/// <summary>
	/// Awake overwrites this from the saved PlayedAllLevels flag, so the Inspector value does not
	/// last.
	/// </summary>
	[SerializeField]
	private bool isRandom;

	private Location location;

	private MatchManager matchManager;

	private UIWinMessageManager uiWinMM;

	private EndRoundDialogManager endRDM;

	private Assets.Platform.WebApi.ReportingService reportingService;

	private EndlessBoard board;

	/// <summary>
	/// Levels in sibling order mapped to their layouts in sibling order; this order sets sequential
	/// play.
	/// </summary>
	private Dictionary<Transform, List<Transform>> levelDict;

	private Transform currLevel;

	private Transform currLayout;

	/// <summary>
	/// Set by SetNextLayout and SetNextRandomLayout; EventProcessingCoroutine shows the
	/// level-switch panel only when it is true.
	/// </summary>
	private bool isLevelWasChanged;

	private Animator levelSwitchAnimator;

	/// <summary>
	/// True between EndRoundDialogShowed and EndRoundDialogHid; a level switch waits while it is
	/// set.
	/// </summary>
	private bool isBigWinPauseNow;

	private PlayedLevels playedLevels;

	/// <summary>
	/// Every pair from levels that are not play-once, in levelDict order. Its last entry marks the
	/// end of sequential play.
	/// </summary>
	private List<LevelAndLayout> originalLLs;

	/// <summary>
	/// Queue of unused random pairs, refilled and shuffled from originalLLs when empty.
	/// </summary>
	private List<LevelAndLayout> randomLLs;

	private const string levelPrefix = "level_";

	private const string layoutPrefix = "layout_";

	private const string playedLevelsKey = "Played Levels";

	public event EventHandler<LevelAndLayoutEventArgs> LevelAndLayoutChanged;

	public event EventHandler<LevelAndLayoutEventArgs> LevelFullyLoaded;

	/// <summary>
	/// Runs before OnEnable, which subscribes through the location, endRDM and matchManager cached
	/// here. Saved history loads only when the key holds text; otherwise a fresh record is made.
	/// </summary>
	private void Awake()
	{
		location = Singleton<Location>.Instance;
		matchManager = Singleton<Location>.Instance.MatchManager;
		uiWinMM = Singleton<UIWinMessageManager>.Instance;
		endRDM = Singleton<EndRoundDialogManager>.Instance;
		reportingService = Assets.Platform.WebApi.Core.Singleton<Assets.Platform.WebApi.ReportingService>.Instance;
		board = GetComponentInParent<EndlessBoard>();
		levelDict = new Dictionary<Transform, List<Transform>>();
		originalLLs = new List<LevelAndLayout>();
		randomLLs = new List<LevelAndLayout>();
		levelSwitchAnimator = levelSwitch.GetComponent<Animator>();
		string savedJson = PlayerPrefs.GetString(playedLevelsKey);
		playedLevels = (string.IsNullOrEmpty(savedJson) ? new PlayedLevels() : JsonUtility.FromJson<PlayedLevels>(savedJson));
		playedLevels.LevelStartsPlaying += delegate(object sender, LevelAndLayoutEventArgs e)
		{
			if (this.LevelAndLayoutChanged != null)
			{
				this.LevelAndLayoutChanged(this, e);
			}
		};
		isRandom = playedLevels.PlayedAllLevels;
		Transform[] children = GetChildren(base.transform, levelPrefix);
		foreach (Transform levelTransform in children)
		{
			levelDict.Add(levelTransform, null);
		}
		for (int j = 0; j < levelDict.Count; j++)
		{
			Transform levelTransform = levelDict.ElementAt(j).Key;
			levelDict[levelTransform] = GetChildren(levelTransform, layoutPrefix).ToList();
		}
		// Play-once levels are left out here, so random play never returns to them.
		foreach (KeyValuePair<Transform, List<Transform>> level in levelDict)
		{
			if (GetLevelPlayedOnceStatus(level.Key))
			{
				continue;
			}
			foreach (Transform layout in level.Value)
			{
				originalLLs.Add(new LevelAndLayout
				{
					Level = level.Key,
					Layout = layout
				});
			}
		}
	}

	/// <summary>
	/// Restores the saved pair, or takes the first level active in the hierarchy and its first
	/// active layout. A play-once pair already played is skipped before it is recorded, activated
	/// and introduced.
	/// </summary>
	private void Start()
	{
		if (playedLevels.LastPlayedLL != null)
		{
			string lvlID = playedLevels.LastPlayedLL.Level;
			string lyID = playedLevels.LastPlayedLL.Layouts.FirstOrDefault();
			// Names are lowercased before being compared with prefix plus saved ID, so "Level_A"
			// matches the saved "a".
			currLevel = (from i in levelDict.Select((KeyValuePair<Transform, List<Transform>> i) => i.Key)
				where i.name.ToLower() == levelPrefix + lvlID
				select i).FirstOrDefault();
			if (currLevel != null)
			{
				currLayout = (from i in levelDict[currLevel]
					where i.name.ToLower() == layoutPrefix + lyID
					select i).FirstOrDefault();
			}
			isRandom = playedLevels.PlayedAllLevels;
			// If the saved level or layout no longer exists, play falls back to the first one-time
			// level, or to the first level if there is none.
			if (currLevel == null || currLayout == null)
			{
				currLevel = (from i in levelDict.Select((KeyValuePair<Transform, List<Transform>> i) => i.Key)
					where GetLevelPlayedOnceStatus(i)
					select i).FirstOrDefault() ?? levelDict.First().Key;
				currLayout = levelDict[currLevel].FirstOrDefault();
			}
		}
		else
		{
			currLevel = (from i in levelDict.Select((KeyValuePair<Transform, List<Transform>> i) => i.Key)
				where i.gameObject.activeInHierarchy
				select i).FirstOrDefault();
			if (currLevel == null)
			{
				currLevel = levelDict.First().Key;
			}
			// A layout is never active in the hierarchy while its level is inactive, so after the
			// fallback at 250 this falls back to the first layout.
			currLayout = levelDict[currLevel].Where((Transform i) => i.gameObject.activeInHierarchy).FirstOrDefault();
			if (currLayout == null)
			{
				currLayout = levelDict[currLevel].First();
			}
		}
		if (GetLevelPlayedOnceStatus(currLevel) && playedLevels.IsLLWasPlayed(GetID(currLevel), GetID(currLayout)))
		{
			FindAndSetNextNonPlayedLayout();
		}
		playedLevels.Play(currLevel, currLayout);
		ApplyActivnessForCurrLLAndSlots();
		board.LayoutRestart();
		StartCoroutine(ShowUIForFirstLL());
	}

	private void OnEnable()
	{
		location.EventHappened += Location_EventHappened;
		location.WinEventHappened += Location_WinEventHappened;
		endRDM.EndRoundDialogShowed += EndRDM_EndRoundDialogShowed;
		endRDM.EndRoundDialogHid += EndRDM_EndRoundDialogHid;
		matchManager.CoinDropped += MatchManager_CoinDropped;
	}

	private void OnDisable()
	{
		location.EventHappened -= Location_EventHappened;
		location.WinEventHappened -= Location_WinEventHappened;
		endRDM.EndRoundDialogShowed -= EndRDM_EndRoundDialogShowed;
		endRDM.EndRoundDialogHid -= EndRDM_EndRoundDialogHid;
		matchManager.CoinDropped -= MatchManager_CoinDropped;
	}

	/// <summary>
	/// Case-insensitive prefix match over direct children only, keeping sibling order; returns an
	/// empty array when none match.
	/// </summary>
	private Transform[] GetChildren(Transform parent, string nameStartsWith)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name.ToLower().StartsWith(nameStartsWith.ToLower()))
			{
				children.Add(child);
			}
		}
		return children.ToArray();
	}

	/// <summary>
	/// Leaves only the current level and its current layout active; layouts of other levels are
	/// switched off as well.
	/// </summary>
	private void ApplyActivnessForCurrLLAndSlots()
	{
		foreach (KeyValuePair<Transform, List<Transform>> level in levelDict)
		{
			level.Key.gameObject.SetActive(level.Key == currLevel);
			foreach (Transform layout in level.Value)
			{
				layout.gameObject.SetActive(layout == currLayout);
			}
		}
	}

	/// <summary>
	/// Strips the prefix and lowercases the rest, so "Layout_B2" gives "b2"; null or a name without
	/// either prefix gives an empty string.
	/// </summary>
	public static string GetID(Transform levelOrLayout)
	{
		string id = string.Empty;
		if (levelOrLayout != null)
		{
			string name = levelOrLayout.name;
			if (name.ToLower().StartsWith(levelPrefix))
			{
				id = name.Substring(levelPrefix.Length).ToLower();
			}
			if (name.ToLower().StartsWith(layoutPrefix))
			{
				id = name.Substring(layoutPrefix.Length).ToLower();
			}
		}
		return id;
	}

	private void SetNextRandomLayout()
	{
		isLevelWasChanged = false;
		if (randomLLs.Count == 0)
		{
			randomLLs = new List<LevelAndLayout>(originalLLs);
			Utils.Shuffle(randomLLs);
		}
		LevelAndLayout levelAndLayout = randomLLs.First();
		randomLLs.Remove(levelAndLayout);
		// This guards against playing the same pair twice in a row across a reshuffle. It pulls a
		// second entry only when one is left, so a single repeatable pair plays again.
		if (levelAndLayout.Level == currLevel && levelAndLayout.Layout == currLayout && randomLLs.Count > 0)
		{
			levelAndLayout = randomLLs.First();
			randomLLs.Remove(levelAndLayout);
		}
		// Sequential order reaches the level change only at a level's last layout, but here any
		// draw may change it.
		isLevelWasChanged = levelAndLayout.Level != currLevel;
		currLevel = levelAndLayout.Level;
		currLayout = levelAndLayout.Layout;
	}

	/// <summary>
	/// Example with levels L1 (a, b) and L2 (c): a goes to b without a level change, b goes to L2
	/// c, and c wraps back to L1 a. The last two set isLevelWasChanged.
	/// </summary>
	private void SetNextLayout()
	{
		List<Transform> layouts = levelDict[currLevel];
		isLevelWasChanged = false;
		if (currLayout != layouts.Last())
		{
			int index = layouts.IndexOf(currLayout);
			currLayout = layouts[index + 1];
			return;
		}
		if (currLevel == levelDict.Keys.Last())
		{
			currLevel = levelDict.Keys.First();
		}
		else
		{
			int levelIndex = levelDict.Keys.ToList().IndexOf(currLevel);
			currLevel = levelDict.ElementAt(levelIndex + 1).Key;
		}
		isLevelWasChanged = true;
		currLayout = levelDict[currLevel].First();
	}

	/// <summary>
	/// Besides reporting, this holds back a pending level switch until the dialog hides.
	/// </summary>
	private void EndRDM_EndRoundDialogShowed(object sender, EndRoundDialogEventArgs e)
	{
		reportingService.Report("game/win_dialog_shown", new
		{
			event_type = e.round_type,
			level_id = GetID(currLevel),
			layout_id = GetID(currLayout),
			app_version = Application.version
		});
		isBigWinPauseNow = true;
	}

	private void EndRDM_EndRoundDialogHid(object sender, EventArgs e)
	{
		isBigWinPauseNow = false;
	}

	private void MatchManager_CoinDropped(object sender, CoinDropEventArgs e)
	{
		reportingService.Report("game/coin_dropped", new
		{
			coin_id = e.coin.Id,
			coin_unique_id = e.coin.UniqueId,
			coin_denom = e.coin.Denomination,
			level_id = GetID(currLevel),
			layout_id = GetID(currLayout),
			app_version = Application.version
		});
	}

	/// <summary>
	/// StartCoroutine runs the coroutine up to its first yield at once, so on a switch event the
	/// pair is already advanced and saved before the report below.
	/// </summary>
	private void Location_EventHappened(object sender, MatchEventArgs e)
	{
		StartCoroutine(EventProcessingCoroutine(e));
		if (e.name == "coin/destroy")
		{
			reportingService.Report("game/coin_destroyed", new
			{
				coin_id = e.coin.Id,
				coin_unique_id = e.coin.UniqueId,
				coin_denom = e.coin.Denomination,
				coin_win_amount = e.coin.WinAmount,
				level_id = GetID(currLevel),
				layout_id = GetID(currLayout),
				app_version = Application.version
			});
		}
	}

	private void Location_WinEventHappened(object sender, MatchWinEventArgs e)
	{
		// Same condition that EventProcessingCoroutine uses to switch the layout.
		if (e.name == "peg/clear" || (e.name == "peg/activate" && e.state_id == 3))
		{
			reportingService.Report("game/pegs_cleared", new
			{
				pegs_count = e.win_coin_count,
				level_id = GetID(currLevel),
				layout_id = GetID(currLayout),
				app_version = Application.version
			});
		}
		if (e.name == "bar/activate")
		{
			reportingService.Report("game/vertical_bar_activated", new
			{
				bar_id = e.object_id,
				bar_coins_count = e.win_coin_count,
				level_id = GetID(currLevel),
				layout_id = GetID(currLayout),
				app_version = Application.version
			});
		}
		// The rest handles only slot wins raised by a Reel that has a ReelManager.
		if (!(e.name == "slot/win"))
		{
			return;
		}
		Reel reel = e.unity_object as Reel;
		if (!(reel != null) || !(reel.GetReelManager() != null))
		{
			return;
		}
		ReelManager rm = reel.GetReelManager();
		Win win = rm.LastWin;
		// Winning reels are those whose picked symbol is among the last win's symbols; their bet
		// coin counts and bet sizes are summed below.
		IEnumerable<ReelModel> winningReels = reel.ReelModels.Where((ReelModel i) => win.symbols.Contains(i.PickedSymbol));
		int matchesCount = win.matchCount;
		var symbols = winningReels.Select((ReelModel i) => new
		{
			reel_id = i.Id,
			symbol_id = rm.GetIdBySymbol(i.PickedSymbol)
		}).ToArray();
		int sumOfBetCoinCount = winningReels.Sum((ReelModel i) => i.BetCoinCount);
		int sumOfBetSize = winningReels.Sum((ReelModel i) => i.BetSize);
		// Mathf.RoundToInt rounds halves to the even integer, so 2.5 becomes 2.
		int winAmount = Mathf.RoundToInt(e.value);
		reportingService.Report("game/slot_win", new
		{
			matches_count = matchesCount,
			symbols = symbols,
			symbol_bets_coin_sum = sumOfBetCoinCount,
			symbol_bets_size_sum = sumOfBetSize,
			win_amount = winAmount,
			level_id = GetID(currLevel),
			layout_id = GetID(currLayout),
			app_version = Application.version
		});
	}

	private IEnumerator EventProcessingCoroutine(MatchEventArgs e)
	{
		// Started for every match event but acts only on peg clears, which advance to the next
		// pair and record it.
		bool isReceivedEventUsedForSwitchingLL = e.name == "peg/clear" || (e.name == "peg/activate" && e.state_id == 3);
		if (!isReceivedEventUsedForSwitchingLL)
		{
			yield break;
		}
		FindAndSetNextNonPlayedLayout();
		playedLevels.Play(currLevel, currLayout);
		// Within the same level the new layout's pegs are hidden and the swap happens at once,
		// with no panel.
		if (!isLevelWasChanged)
		{
			board.HidePegsForLayout(currLayout);
		}
		else
		{
			// Checks once per frame until no end-round dialog and no win messages are showing.
			do
			{
				yield return new WaitForEndOfFrame();
			}
			while (isBigWinPauseNow || uiWinMM.IsWinMessagesActive);
			bigButton.SetRealInterractability(isInterractable: false);
			matchManager.PauseCurrentMatch();
			levelSwitch.gameObject.SetActive(true);
			levelSwitchTitleText.text = GetLevelTitle(currLevel);
			levelSwitchContentText.text = GetLevelText(currLevel);
			levelSwitchAnimator.SetTrigger("Show");
			yield return new WaitForSeconds(1f);
			// After one second of the panel, coins with no parent transform are removed before the
			// new layout is built.
			foreach (Coin coin in UnityEngine.Object.FindObjectsOfType<Coin>())
			{
				if (coin.transform.parent == null)
				{
					coin.DestroyCoin(0f);
				}
			}
			yield return new WaitForSeconds(3.5f);
			matchManager.UnpauseCurrentMatch();
			bigButton.SetRealInterractability(isInterractable: true);
		}
		ApplyActivnessForCurrLLAndSlots();
		board.LayoutRestart();
		if (this.LevelFullyLoaded != null)
		{
			this.LevelFullyLoaded(this, new LevelAndLayoutEventArgs(GetID(currLevel), GetID(currLayout)));
		}
		// The panel is hidden one second after LevelFullyLoaded, so it still covers the board when
		// the event fires.
		if (levelSwitch.gameObject.activeInHierarchy)
		{
			yield return new WaitForSeconds(1f);
			levelSwitch.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The match stays paused for four seconds behind the panel. Unlike the switch path, the panel
	/// is hidden before LevelFullyLoaded fires.
	/// </summary>
	private IEnumerator ShowUIForFirstLL()
	{
		bigButton.SetRealInterractability(isInterractable: false);
		matchManager.PauseCurrentMatch();
		levelSwitch.gameObject.SetActive(true);
		levelSwitchTitleText.text = GetLevelTitle(currLevel);
		levelSwitchContentText.text = GetLevelText(currLevel);
		levelSwitchAnimator.SetTrigger("Show");
		yield return new WaitForSeconds(4f);
		matchManager.UnpauseCurrentMatch();
		bigButton.SetRealInterractability(isInterractable: true);
		if (levelSwitch.gameObject.activeInHierarchy)
		{
			yield return new WaitForSeconds(1f);
			levelSwitch.gameObject.SetActive(false);
		}
		if (this.LevelFullyLoaded != null)
		{
			this.LevelFullyLoaded(this, new LevelAndLayoutEventArgs(GetID(currLevel), GetID(currLayout)));
		}
	}

	/// <summary>
	/// Keeps stepping past play-once pairs already played. Sequential play switches to random order
	/// for good after reaching originalLLs' last pair.
	/// </summary>
	private void FindAndSetNextNonPlayedLayout()
	{
		while (true)
		{
			if (isRandom)
			{
				SetNextRandomLayout();
			}
			else
			{
				SetNextLayout();
			}
			if (GetLevelPlayedOnceStatus(currLevel) && playedLevels.IsLLWasPlayed(GetID(currLevel), GetID(currLayout)))
			{
				continue;
			}
			if (!isRandom)
			{
				LevelAndLayout levelAndLayout = originalLLs.Last();
				if (currLevel == levelAndLayout.Level && currLayout == levelAndLayout.Layout)
				{
					// Written to PlayerPrefs only when a later Play reaches its save.
					playedLevels.PlayedAllLevels = true;
					isRandom = true;
				}
			}
			break;
		}
	}

	private static string GetLevelTitle(Transform t)
	{
		Level level = t.GetComponent<Level>();
		string title = string.Empty;
		if (level != null)
		{
			title = level.TitleText;
		}
		// Shows "LOADING" when the level has no Level component or an empty title.
		title = (string.IsNullOrEmpty(title) ? "LOADING" : title);
		return title;
	}

	private static string GetLevelText(Transform t)
	{
		Level level = t.GetComponent<Level>();
		if (level != null)
		{
			return level.ContentText;
		}
		return string.Empty;
	}

	/// <summary>
	/// Levels without a Level component count as repeatable.
	/// </summary>
	private static bool GetLevelPlayedOnceStatus(Transform t)
	{
		Level level = t.GetComponent<Level>();
		if (level != null)
		{
			return level.IsPlayOnce;
		}
		return false;
	}
}
