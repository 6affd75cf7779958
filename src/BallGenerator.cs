/*
 * Spawns a coin for the given denomination and hands it to the match manager. It reuses an object
 * parked under the destroyed-coins holder when one exists, and instantiates the prefab otherwise.
 */
using UnityEngine;

[RequireComponent(typeof(ObjectCollideAndSound))]
public class BallGenerator : MonoBehaviour
{
	[SerializeField]
	private GameObject coinPrefab;
	[SerializeField]
	private Transform destroyedCoinsHolder;
	[SerializeField]
	private Gates gates;

	MatchManager matchManager;

	void Awake()
	{
		matchManager = Singleton<Location>.Instance.MatchManager;
	}

	public void GenerateNew(int denomination, float x = float.PositiveInfinity, float y = float.PositiveInfinity)
	{
		GameObject newCoin;
		// A parked coin is the holder's first child. Taking it shrinks the pool by one.
		if (destroyedCoinsHolder.childCount > 0)
		{
			newCoin = destroyedCoinsHolder.GetChild(0).gameObject;
		}
		else
		{
			newCoin = Instantiate(coinPrefab);
		}
		// A coin parked by Coin.HideCoin has lost its Coin component, so it needs a fresh one.
		// Init points that component at the holder so the object returns to the pool when it is
		// destroyed.
		Coin coin = newCoin.AddComponent<Coin>();
		coin.Init(destroyedCoinsHolder, denomination);

		newCoin.transform.SetParent(null);
		// If x is left at its default, the coin spawns at the generator's position. Either way, z
		// keeps the generator's depth.
		newCoin.transform.position = x == float.PositiveInfinity
			? transform.position
			: new Vector3(x, y, transform.position.z);

		newCoin.SetActive(true);
		matchManager.CoinWasDropped(coin);
	}
}
