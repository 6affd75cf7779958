/*
 * Plays board light animations on every LampGroup under this object in response to location and
 * match events. Awake caches the location and match manager, and OnEnable uses them to subscribe.
 * Start collects the groups and sets the idle look: the SetBet loop with the star stopped.
 * Afterwards, each event name selects which animations every group, or a single slot group, plays.
 */
using System;
using System.Linq;

using UnityEngine;

public class BoardLightControl : MonoBehaviour {

	private LampGroup[] lampGroups;
	private Location location;

	private MatchManager matchManager;

	void Awake()
	{
		location = Singleton<Location>.Instance;
		matchManager = location.MatchManager;
	}

	void OnEnable()
	{
		location.EventHappened                 += Location_EventHappened;
		matchManager.MatchPaused               += MatchManager_MatchPaused;
		matchManager.MatchUnpaused             += MatchManager_MatchUnpaused;
	}

	
	void OnDisable()
	{
		location.EventHappened                 -= Location_EventHappened;
		matchManager.MatchPaused               -= MatchManager_MatchPaused;
		matchManager.MatchUnpaused             -= MatchManager_MatchUnpaused;
	}

	void Start()
	{
		// Passing true also collects groups on inactive children.
		lampGroups = GetComponentsInChildren<LampGroup>(true);
		lampGroups.ToList().ForEach(i => i.PlayAnimation("SetBet_loop"));
		lampGroups.ToList().ForEach(i => i.PlayAnimation("Star_Stop"));
	}

	private void MatchManager_MatchPaused(object sender, System.EventArgs e)
	{
		// Pauses can arrive before Start has collected the groups, which play nothing yet.
		if (lampGroups == null) return;
		lampGroups.ToList().ForEach(i => i.PauseAnimation());
	}

	private void MatchManager_MatchUnpaused(object sender, System.EventArgs e)
	{
		if (lampGroups == null) return;
		lampGroups.ToList().ForEach(i => i.ResumeAnimation());
	}

	/// <summary>
	/// The event-name checks are separate ifs rather than a chain, so each name only runs its own
	/// block.
	/// </summary>
	private void Location_EventHappened(object sender, MatchEventArgs e)
	{
		if (lampGroups == null)
		{
			UnityEngine.Debug.LogWarning("Lamp group wasn't found.");
			return;
		}

		if (e.name == "peg/activate")
		{
			// The state id picks the clip, e.g. state_id 2 plays "DisableLight_cw_2". State 3 also
			// starts the star rotating.
			lampGroups.ToList().ForEach(i => i.PlayAnimation("DisableLight_cw_" + e.state_id));

			if(e.state_id == 3)
				lampGroups.ToList().ForEach(i => i.PlayAnimation("Star_Rotate"));
		}
		if (e.name == "peg/clear")
		{
			lampGroups.ToList().ForEach(i => i.PlayAnimation("Star_Rotate"));
			lampGroups.ToList().ForEach(i => i.PlayAnimation("DisableLight_cw_" + e.state_id));
		}
		if (e.name == "bumper/popup")
		{
			lampGroups.ToList().ForEach(i => i.PlayAnimation("DisableLight_cw_" + 1));
		}
		if (e.name == "bumper/activate")
		{
			lampGroups.ToList().ForEach(i => i.PlayAnimation("DisableLight_cw_" + 2));
		}
		if (e.name == "bar/activate")
		{
			lampGroups.ToList().ForEach(i => i.PlayAnimation("DisableLight_cw_" + 1));
		}
		if (e.name == "sideHole/activate")
		{	
			// An even object id reverses the sweep, e.g. hole 4 plays opposite and hole 3 plays
			// forward.
			lampGroups.ToList().ForEach(i => i.PlayAnimation("DisableLight_cw_" + 1, isOppositeDirection: e.object_id % 2 == 0));
		}
		
		// Start and unstop both spin the star and reels. Only a fresh start also plays the
		// coin-drop intro.
		if (e.name == "match/start" || e.name == "match/unstop")
		{
			if (e.name == "match/start")
				lampGroups.ToList().ForEach(i => i.PlayAnimation("DropCoin_Start"));
			
			lampGroups.ToList().ForEach(i => i.PlayAnimation("Star_Rotate"));
			lampGroups.ToList().ForEach(i => i.PlayAnimation("SlotArrowsReelSpinning"));
		}

		if (e.name == "match/end" || e.name == "match/stop")
		{
			lampGroups.ToList().ForEach(i => i.PlayAnimation("SetBet_loop"));
			lampGroups.ToList().ForEach(i => i.PlayAnimation("Star_Stop"));
			lampGroups.ToList().ForEach(i => i.PlayAnimation("SlotArrowsReelInactive"));
		}

		if (e.name == "slot/win")
		{
			// State 2 plays the two-match lights, and any other state plays the three-match
			// lights.
			var lightAnimation = e.state_id == 2 ? "Match2_SideLights" : "Match3_SideLights";
			lampGroups.ToList().ForEach(i => i.PlayAnimation(lightAnimation));
		}

		if (e.name == "slot/symbolpicked")
		{
			// Only active slot groups take part. The query is re-evaluated each time it is
			// enumerated.
			var slots = lampGroups.Where(i => i.groupName == "slots" && i.gameObject.activeInHierarchy);
			// The active slot furthest into the clip, by frame ID, leads. The picked slot starts
			// synced to that frame so all arrows stay in phase. With no active slot, a default
			// SyncFrame is used.
			var leadingSlot = slots.OrderByDescending(i => i.GetFrame("SlotArrowsReelActive").ID).FirstOrDefault();
			SyncFrame leadingFrame = leadingSlot != null ?  leadingSlot.GetFrame("SlotArrowsReelActive") : new SyncFrame();

			// A slot is matched by groupID against the event's object id. If no slot matches,
			// nothing plays.
			var slot = slots.Where(i => i.groupID == e.object_id).FirstOrDefault();
			if (slot != null) 
			{
				slot.PlayAnimation("SlotArrowsReelActive", syncFrame: leadingFrame);
			}
		}

		if (e.name == "slot/symbolputback")
		{
			var slots = lampGroups.Where(i => i.groupName == "slots" && i.gameObject.activeInHierarchy);
			// Same syncing as the pick case, but against the spinning clip, which the slot returns
			// to.
			var leadingSlot = slots.OrderByDescending(i => i.GetFrame("SlotArrowsReelSpinning").ID).FirstOrDefault();
			SyncFrame leadingFrame = leadingSlot != null ? leadingSlot.GetFrame("SlotArrowsReelSpinning") : new SyncFrame();

			var slot = slots.Where(i => i.groupID == e.object_id).FirstOrDefault();
			if (slot != null) 
			{
				slot.PlayAnimation("SlotArrowsReelSpinning", syncFrame: leadingFrame);
			}
		}
	}
}
