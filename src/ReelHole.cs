/*
 * A trigger at a reel's hole that turns an entering coin into a symbol pick on the parent
 * ReelModel and then destroys the coin after 0.25 seconds.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class ReelHole : MonoBehaviour
{
    private ReelModel reelModel;

    private void Start()
    {
        reelModel = GetComponentInParent<ReelModel>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        Coin coin = other.GetComponent<Coin>();
        // Colliders without a Coin are ignored.
        if (coin)
        {
            reelModel.PickSymbol(coin);
            coin.DestroyCoin(0.25f);
        }
    }
}
