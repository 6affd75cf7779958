/*
 * Shows the total stake, coin count times denomination, whenever a bet is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class TotalBetLabel : MonoBehaviour
{
    private Text text;

    private MatchManager matchManager;

    private void Awake()
    {
        matchManager = Location.Instance.MatchManager;
        // Takes the first Text on this object or its children.
        text = GetComponentInChildren<Text>();
    }

    private void MatchManager_BetWasSet(object sender, System.EventArgs e)
    {
        // Both parts are needed: 5 coins of 20 show 100 with separators, while a missing part
        // clears the label.
        if (matchManager.ChosenCoinCount.HasValue && matchManager.ChosenCoinDenomination.HasValue)
        {
            var coinCount = matchManager.ChosenCoinCount.GetValueOrDefault();
            var coinDenomination = matchManager.ChosenCoinDenomination.GetValueOrDefault();
            var totalBet = coinCount * coinDenomination;
            text.text = Utils.IntToStrWithSeparator(totalBet);
        }
        else
        {
            text.text = string.Empty;
        }
    }

    private void OnEnable()
    {
        matchManager.BetWasSet += MatchManager_BetWasSet;
    }

    private void OnDisable()
    {
        matchManager.BetWasSet -= MatchManager_BetWasSet;
    }
}
