/*
 * Shows the coin-dropping tip at Start and, on the third CoinDropped event received while enabled,
 * records it with FTUEManager and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FTUE_DropCoins : MonoBehaviour
{
    
    private FTUE ftue;
    private FTUEManager ftueManager;
    private MatchManager matchManager;
    private int droppedCoinCount;
    private void Awake()
    {
        matchManager = Singleton<Location>.Instance.MatchManager;
        ftue = GetComponent<FTUE>();
        ftueManager = GetComponentInParent<FTUEManager>();
    }

    private void Start()
    {
        ftue.Show();
    }

    private void OnEnable()
    {
        matchManager.CoinDropped += MatchManager_CoinDropped;
    }

    private void OnDisable()
    {
        matchManager.CoinDropped -= MatchManager_CoinDropped;
    }

    void MatchManager_CoinDropped(object sender, CoinDropEventArgs e)
    {
        droppedCoinCount++;
        // An exact match, so drops after the third do nothing more.
        if (droppedCoinCount == 3)
        {
            ftueManager.HideFTUE(ftue.Key);
            ftue.Hide();
        }
    }
}
