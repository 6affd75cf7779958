/*
 * A bet-picking popup: each time it is enabled it plays the popup animation and, after the end of
 * that frame, fills the coin-count and bet-size pickers from the first location's config. It then
 * selects the match's current choice and hands the largest affordable stake to the max-bet button.
 * Closing plays the hide animation and deactivates the object 0.1 seconds later, so reopening
 * reruns the whole setup.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using PelviRen.WebApi.Models;
public class BetOverlayDialog : MonoBehaviour
{
    [SerializeField]
    private ScrollPicker m_coinCountPicker;
    [SerializeField]
    private ScrollPicker m_betSizePicker;
    [SerializeField]
    private BetMaxButton betMaxBtn;
    private MatchManager matchManager;
    private GameConfig gameConfig;
    private User user;

    private Animator animator;

    private void Awake()
    {
        user = Singleton<User>.Instance;
        matchManager = Singleton<Location>.Instance.MatchManager;
        gameConfig = Singleton<GameConfig>.Instance;
        animator = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        StartCoroutine(InitializeControls());
        animator.SetTrigger("popup");
    }

    public void CloseDialog()
    {
        animator.SetTrigger("hide");
        StartCoroutine(CloseDelay());
    }

    private IEnumerator CloseDelay()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActive(false);
    }

   

    private IEnumerator InitializeControls()
    {
        // Filling happens after the current frame ends rather than inside OnEnable; with no
        // configured locations the pickers and the max-bet button are left unchanged.
        yield return new WaitForEndOfFrame();
        if (gameConfig.Locations != null && gameConfig.Locations.Length > 0)
        {
            LocationConfig current = gameConfig.Locations[0];
            var bets = current.Bets.Select(i=>(int)i).ToArray();
            m_coinCountPicker.ClearItems();
            m_betSizePicker.ClearItems();

            m_coinCountPicker.AddItems(current.Coins);
            m_betSizePicker.AddItems(bets);
            // A choice that is still null becomes 0 through GetValueOrDefault.
            m_coinCountPicker.SetValue(matchManager.ChosenCoinCount.GetValueOrDefault());
            m_betSizePicker.SetValue(matchManager.ChosenCoinDenomination.GetValueOrDefault());
            int maxBet, maxCoinCount;
            GetMaxBetAndCoinCount(bets, current.Coins, user.MoneyCount, out maxBet, out maxCoinCount);
            betMaxBtn.maxBetSize = maxBet;
            betMaxBtn.maxCoinCount = maxCoinCount;
            betMaxBtn.UpdateText();
        }
    }

    /// <summary>
    /// Finds the bet and coin count whose product comes closest to money without exceeding it; on a
    /// tie the pair met first wins, with bets in the outer loop and coins in the inner. Example:
    /// bets {1, 5}, coins {1, 2, 3} and money 12 give products 1, 2, 3, 5, 10, 15, so 10 wins with
    /// bet 5 and coin count 2. When no product fits, both outputs stay 0.
    /// </summary>
    private void GetMaxBetAndCoinCount(int[] bets, int[] coins, int money, out int maxBet, out int maxCoinCount)
    {
        // Sentinel no remainder can exceed, so the first affordable pair always wins.
        int smallestRemainder = int.MaxValue;
        int betResult = 0;
        int coinCountResult = 0;
        for (int betIndex = 0; betIndex < bets.Length; betIndex++)
        {
            for (int coinIndex = 0; coinIndex < coins.Length; coinIndex++)
            {
                int bet = bets[betIndex];
                int coinCount = coins[coinIndex];
                int remainder = money - bet * coinCount;
                if (remainder >= 0 && smallestRemainder > remainder)
                {
                    smallestRemainder = remainder;
                    betResult = bet;
                    coinCountResult = coinCount;
                }
            }
        }

        maxBet = betResult;
        maxCoinCount = coinCountResult;
    }
}
