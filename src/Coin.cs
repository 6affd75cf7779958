/*
 * Represents one coin on the board, created or reused through BallGenerator. Static counters track
 * how many coins were created and how many are still active. A static freeze flag is applied by
 * each coin in FixedUpdate, which saves velocity while unfrozen. DestroyCoin waits, notifies
 * subscribers, then either parks the object under the holder for reuse, removing only this
 * component, or destroys the whole object.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D)), RequireComponent(typeof(Collider2D))]
public class Coin : MonoBehaviour
{
	public event EventHandler CoinDestroyed;

	/// <summary>
	/// Increments on every Awake, including each time a pooled object gets a new Coin, so Id is a
	/// running sequence until ResetCount.
	/// </summary>
	private static int _count;
	private static int _activeCoinCount;
	public static int Count { get { return _count; } }
	public static int ActiveCoinsCount { get { return _activeCoinCount; } }

	public int Id;
	public int Denomination;
	public int WinAmount;
	public float Bet;
	public string UniqueId;

	private Rigidbody2D rigidbody2D;
	private Collider2D collider2D;
	private Transform holderOfDestroyedCoins;
	private Location location;

	private Vector3 originalScale;
	private Quaternion originalRotation;

	private bool isStuck = false;
	private float stuckTimer = 0f;
	private float allowedStuckTime = 3f;

	private static bool _isFreezing = false;
	public static void ResetCount()
	{
		_count = 0;
	}

	public static void FreezeCoins()
	{
		_isFreezing = true;
	}

	public static void UnfreezeCoins()
	{
		_isFreezing = false;
	}

	private bool oldIsFreezing = false;
	private Vector3 oldPosition;
	private Vector2 oldVelocity;

	void Awake()
	{
		// A reused object gets a new UniqueId, so Gates treats it as a coin it has not seen.
		UniqueId = System.Guid.NewGuid().ToString("N");
		_count++;
		_activeCoinCount++;
		Id = _count;
		location = Singleton<Location>.Instance;
	}

	void Start()
	{
		rigidbody2D = GetComponent<Rigidbody2D>();
		collider2D = GetComponentInChildren<Collider2D>();

		originalScale = transform.lossyScale;
		originalRotation = transform.rotation;
	}

	void Update()
	{
		if (_isFreezing) return;
	}

	void FixedUpdate()
	{
		// The shared flag is checked per coin, so each coin applies a freeze change exactly once.
		if (oldIsFreezing != _isFreezing)
		{
			oldIsFreezing = _isFreezing;
			OnFreezeChange();
		}
		if (_isFreezing)
		{
			return;
		}

		// The saved velocity is the last one before a freeze, and OnFreezeChange restores it on
		// unfreeze.
		oldVelocity = rigidbody2D.velocity;
	}

	public void Init(Transform holderOfDestroyedCoins, int denomination)
	{
		this.holderOfDestroyedCoins = holderOfDestroyedCoins;
		Denomination = denomination;
		Bet = denomination;
	}

	public void SetGravity(bool isEnabled)
	{
		if (rigidbody2D)
		{
			// Turning simulation off stops all physics on the coin, not just gravity.
			rigidbody2D.simulated = isEnabled;
		}
	}

	public void SetCollider(bool isEnabled)
	{
		if (collider2D)
		{
			collider2D.enabled = isEnabled;
		}
	}

	public Rigidbody2D GetRigidbody()
	{
		return rigidbody2D;
	}

	public void DestroyCoin(float delay = 0f)
	{
		StartCoroutine(HideCoin(delay));
	}

	private IEnumerator HideCoin(float delay)
	{
		yield return new WaitForSeconds(delay);

		_activeCoinCount--;
		if (CoinDestroyed != null)
		{
			CoinDestroyed(this, EventArgs.Empty);
			// Clearing the event drops every subscriber, e.g. Gates, once they have been told.
			CoinDestroyed = null;
		}

		if (holderOfDestroyedCoins != null)
		{
			transform.SetParent(holderOfDestroyedCoins);
			location.TriggerEvent("coin/destroy", coin: this);
			transform.localScale = originalScale;
			transform.rotation   = originalRotation;
			// Collider and physics are restored before deactivation so a reused coin starts out
			// physical.
			transform.GetComponent<Collider2D>().enabled    = true;
			transform.GetComponent<Rigidbody2D>().isKinematic = false;
			gameObject.SetActive(false);

			// Only the component is removed. BallGenerator adds a new one when it reuses the
			// object.
			Destroy(this);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void OnFreezeChange()
	{
		if (_isFreezing)
		{
			rigidbody2D.isKinematic = true;
			rigidbody2D.velocity    = Vector2.zero;
		}
		else
		{
			rigidbody2D.isKinematic = false;
			rigidbody2D.velocity    = oldVelocity;
		}
	}
}
