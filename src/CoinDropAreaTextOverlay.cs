/*
 * Shows the number of coins left in the current match over the drop area and refreshes it on every
 * coin drop. The text is shown only for matches with a coin allowance and is hidden when the match
 * ends. With IsActivnessDependsOnCoinCount set, the text also fades in at match start and fades
 * out once the count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CoinDropAreaTextOverlay : MonoBehaviour
{
    private Text text;

    private MatchManager matchManager;

    private float duration = 0.25f;

    /// <summary>
    /// Set in the inspector. When false, the text keeps its alpha and only enabling and disabling
    /// change it.
    /// </summary>
    public bool IsActivnessDependsOnCoinCount;

    private Text textComponent
    {
        get
        {
            if (text != null)
            {
                return text;
            }

            text = GetComponent<Text>();
            return text;
        }
    }

    private void Awake()
    {
        matchManager = Location.Instance.MatchManager;
    }

    private void Start()
    {

    }

    private void Match_Ended(object sender, System.EventArgs e)
    {
        textComponent.enabled = false;
        if (IsActivnessDependsOnCoinCount)
        {
            textComponent.SetAlpha(0f);
        }
    }

    private void Match_Started(object sender, System.EventArgs e)
    {
        var match = matchManager.CurrentMatch;
        if (match.CoinCountLeft.HasValue)
        {
            textComponent.enabled = true;
            // Concatenating with an empty string turns the count into its digits, so 5 coins show
            // as 5.
            textComponent.text = match.CoinCountLeft + string.Empty;
        }
        else
        {
            textComponent.enabled = false;
        }

        if (IsActivnessDependsOnCoinCount)
        {
            textComponent.SetAlpha(0f);
            LeanTween.alphaText(textComponent.rectTransform, 1f, duration);
        }
    }

    private void Match_CoinDropped(object sender, CoinDropEventArgs e)
    {
        var match = matchManager.CurrentMatch;
        if (match.CoinCountLeft.HasValue)
        {
            textComponent.text = match.CoinCountLeft + string.Empty;
            // The text stays enabled at zero. Only the fade hides it, and only when the flag is
            // set.
            if (match.CoinCountLeft.GetValueOrDefault() == 0 && match.CoinCountLeft.HasValue)
            {
                if (IsActivnessDependsOnCoinCount)
                {
                    LeanTween.alphaText(textComponent.rectTransform, 0f, duration);
                }
            }
        }
    }

    private void OnEnable()
    {
        matchManager.MatchStarted += Match_Started;
        matchManager.MatchEnded += Match_Ended;
        matchManager.CoinDropped += Match_CoinDropped;
    }

    private void OnDisable()
    {
        matchManager.MatchStarted -= Match_Started;
        matchManager.MatchEnded -= Match_Ended;
        matchManager.CoinDropped -= Match_CoinDropped;
    }
}
