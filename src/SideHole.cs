/*
 * Captures a coin that enters the hole and pulls it to the center with physics off. It then raises
 * "sideHole/activate" and, after 1.5 s, teleports the coin to the paired hole and shoots it out
 * with that hole's impulse. The paired hole ignores that collider until it leaves the trigger, so
 * the coin is not caught again.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ObjectCollideAndSound))]
public class SideHole : MonoBehaviour, IBoardElement
{
	public int Id;
	public SideHole correspondHole;
	public Vector2 impulseDirection;
	public SmartAudio consumeSound;
	public SmartAudio shootSound;

	public string PhysicsName;

	public bool IsLeft;

	private List<Collider2D> ignoreCoinColliderList;
	private ObjectCollideAndSound collideAndSound;

	private Location location;
	
	void Start () {
		location = Singleton<Location>.Instance;
		ignoreCoinColliderList = new List<Collider2D>();
		collideAndSound = GetComponent<ObjectCollideAndSound>();
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (ignoreCoinColliderList.Contains(other))
			return;
		var coin = other.GetComponent<Coin>();
		if (coin)
		{
			// Physics is switched off so it does not fight the manual pull toward the center.
			coin.SetGravity(false);
			StartCoroutine(ResetPosition(coin));
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		// Leaving clears the ignore entry, so a later visit is captured normally.
		if (ignoreCoinColliderList.Contains(other)) {
			ignoreCoinColliderList.Remove(other);
		}
	}

	private IEnumerator ResetPosition(Coin coin)
	{
		collideAndSound.PlayAudio(consumeSound);
		// A destroyed coin enters the loop, whose check ends the pull.
		while (coin == null || Vector3.Distance(coin.transform.position, transform.position) > 0.001f)
		{
			if (coin == null) yield break;

			// Each frame closes a fraction of the gap, about a sixth at 60 fps (0.0167 × 10). The
			// loop stops within 0.001 and then snaps the coin into place.
			coin.transform.position =
				Vector3.Lerp(coin.transform.position, transform.position, Time.deltaTime * 10f);
			yield return new WaitForEndOfFrame();
		}
		if (coin != null)
		{
			coin.transform.position = transform.position;
		}
		location.TriggerEvent("sideHole/activate", objectId: Id);

		yield return new WaitForSeconds(1.5f);

		// A coin destroyed during the wait is not shot.
		if (coin == null)
			yield break;

		// The coin is marked as ignored before it is moved there, so the paired hole's enter
		// trigger skips it.
		correspondHole.IgnoreCoin(coin);
		coin.transform.position = correspondHole.transform.position;
		coin.SetGravity(true);
		coin.GetRigidbody().AddForce(correspondHole.impulseDirection, ForceMode2D.Impulse);
		collideAndSound.PlayAudio(shootSound);
	}	

	private void IgnoreCoin(Coin coin)
	{
		ignoreCoinColliderList.Add(coin.GetComponent<Collider2D>());
	}

	public void SetImpulse(Vector2 impulse)
	{
		impulseDirection = impulse;
	}

	public void Reset()
	{
	}

	public void FullRestart()
	{

	}
}
