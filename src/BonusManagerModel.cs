/*
 * Singleton that asks the registered BonusManager for fresh bonuses and broadcasts whether a
 * collectable one exists. Requests come from a once-a-minute check in Update and from one pending
 * delayed request.
 */
using System;
using System.Collections;
using Assets.Platform.WebApi.Core;
using UnityEngine;

public class BonusManagerModel : Singleton<BonusManagerModel>
{
	private bool bonusRequestRequired;

	private BonusManager bonusManager;
    private Coroutine currCoroutine;

	public event EventHandler<BonusesEventArgs> CollectableBonusesChanged;

    private bool isCollectableBonusesAvailable;
    private float lastTime = -1;
    public bool IsCollectableBonusesAvailable { get { return isCollectableBonusesAvailable; } }

    void Update()
    {
        if (bonusRequestRequired)
        {
            bonusRequestRequired = false;
            if (bonusManager != null)
            {
                bonusManager.RequestBonuses();
            }
        }

        // Mathf.Repeat wraps game time into 0 to 60 s, so a drop such as 59.9 to 0.1 marks a
        // minute boundary. The flag is acted on in the next frame, and the initial -1 keeps the
        // first frame from triggering.
        var time = Mathf.Repeat(Time.time, 60f);
        if (time < lastTime)
        {
            bonusRequestRequired = true;
        }
        lastTime = time;
    }

	public void SetBonusManager(BonusManager bonusMngr)
	{
		this.bonusManager = bonusMngr;
	}

	public void BonusesReceived(bool isCollectableBonusesAvailable)
	{
        this.isCollectableBonusesAvailable = isCollectableBonusesAvailable;
		if (CollectableBonusesChanged != null)
		{
			CollectableBonusesChanged(this, new BonusesEventArgs{IsAvailable = isCollectableBonusesAvailable});
		}
	}

	public void RequestBonusesWithDelay(float delay)
	{
		// Only the latest delayed request stays pending; an earlier one is cancelled.
		if (currCoroutine != null) StopCoroutine(currCoroutine);
		currCoroutine = StartCoroutine(RequestBonusesWithDelayCoroutine(delay));
	}

	private IEnumerator RequestBonusesWithDelayCoroutine(float delay)
	{
		yield return new WaitForSeconds(delay);
		if (bonusManager != null)
		{
			bonusManager.RequestBonuses();
		}
	}
}

public class BonusesEventArgs : EventArgs
{
	public bool IsAvailable;
}
