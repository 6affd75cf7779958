/*
 * Opens an animated gate while coins are inside its trigger, and lets those coins pass through the
 * listed board colliders. The physics callbacks keep a count of coins inside. Update turns changes
 * in that count into open or close triggers. Animation callbacks report the gate's state, so a
 * trigger is only sent when it would change the gate's direction. Each coin's UniqueId is
 * remembered after it leaves, so a coin opens the gate only once until Reset.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(ObjectCollideAndSound))]
public class Gates : MonoBehaviour, IBoardElement
{
	[SerializeField]
	private Collider2D[] boardColliders;

	// Animation
	private Animator animator;
	[SerializeField]
	private SmartAudio openGateSound;

	private List<string> genCoinIds;
	private int coinCount;
	private int oldCoinCount;

	private GateState gateState;
	private ObjectCollideAndSound collideAndSound;

	private void Awake()
	{
		animator       = GetComponent<Animator>();
		genCoinIds     = new List<string>();
		collideAndSound = GetComponent<ObjectCollideAndSound>();
		collideAndSound.SetAudio(openGateSound);
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		var coin = other.GetComponent<Coin>();
		if (coin)
		{
			var id = coin.UniqueId;
			// A coin that already passed is not counted again when it re-enters.
			if (!genCoinIds.Contains(id))
			{		
				coinCount++;
				foreach (var boardCollider in boardColliders)
				{
					Physics2D.IgnoreCollision(boardCollider, other, true);
				}

				// If the coin is destroyed inside the trigger, it is handled as if it had left, so
				// the count does not stay raised.
				coin.CoinDestroyed += Coin_CoinDestroyed;
			}
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		var coin = other.GetComponent<Coin>();
		if (coin)
		{
			var id = coin.UniqueId;
			if (!genCoinIds.Contains(id))
			{
				coinCount--;
				// The id is recorded on exit, so later trigger callbacks for this coin are
				// skipped.
				genCoinIds.Add(id);
				foreach (var boardCollider in boardColliders)
				{
					Physics2D.IgnoreCollision(boardCollider, other, false);
				}

				coin.CoinDestroyed -= Coin_CoinDestroyed;
			}
		}
	}

	private void Coin_CoinDestroyed(object sender, EventArgs e)
	{
		var coin = sender as Coin;
		if (coin != null)
		{
			OnTriggerExit2D(coin.GetComponent<Collider2D>());
		}
	}

	void Update()
	{
		// Triggers are sent only when the count changes, not every frame.
		if (oldCoinCount == coinCount) return;

		oldCoinCount = coinCount;
		if (coinCount > 0)
		{
			if (gateState == GateState.Closed || gateState == GateState.Closing)
			{
				if (animator) {
					animator.SetTrigger("open");
					collideAndSound.PlayAudio();
				}
			}
		}
		else if (gateState == GateState.Opened || gateState == GateState.Opening)
		{
			if (animator) {
				animator.SetTrigger("close");
			}
		}
	}

	public void AnimationClosingProcess(float progress)
	{
		// Progress 0 marks the start of the clip. Any other value marks it finished, e.g. 1 gives
		// Closed.
		gateState = progress == 0f ? GateState.Closing : GateState.Closed;
	}

	public void AnimationOpeningProcess(float progress)
	{
		gateState = progress == 0f ? GateState.Opening : GateState.Opened;
	}

	public void Reset()
	{
		// If coins were counted, zeroing the count makes the next Update close the gate.
		genCoinIds.Clear();
		coinCount = 0;
	}

	public void FullRestart()
	{
	}
}
