/*
 * Immediately destroys any coin that enters its trigger.
 */
using UnityEngine;

public class LevelHole : MonoBehaviour {

	private void OnTriggerEnter2D(Collider2D other)
	{
		var coin = other.GetComponent<Coin>();
		if (coin)
		{
			coin.DestroyCoin();
		}
	}
}
