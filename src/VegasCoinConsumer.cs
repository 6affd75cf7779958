/*
 * When a 2D trigger is entered by an object carrying a Coin, plays the consume sound and hands the
 * coin to the parent VegasReelManager.
 */
using UnityEngine;

public class VegasCoinConsumer : MonoBehaviour
{
    private ObjectCollideAndSound collideAndSound;
    [SerializeField]
    private SmartAudio consumeSound;
    private VegasReelManager reelManager;

    private void Awake()
    {
        collideAndSound = GetComponentInChildren<ObjectCollideAndSound>();
    }

    private void Start()
    {
        reelManager = GetComponentInParent<VegasReelManager>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Colliders without a Coin component are ignored.
        Coin coin = other.GetComponent<Coin>();
        if (coin)
        {
            collideAndSound.PlayAudio(consumeSound);
            reelManager.ConsumeCoin(coin);
        }
    }
}
