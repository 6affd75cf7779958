/*
 * Fades an image in over the coin drop area when a match starts. It hides the image at once when
 * the match ends, and fades it out when a coin drop leaves the match with no coins left.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class CoinDropAreaImageOverlay : MonoBehaviour
{
    private Image image;

    private ClassicBoard board;

    private MatchManager matchManager;

    private float duration = 0.25f;

    /// <summary>
    /// Looks up the Image on first use and caches it, so the handlers work whichever of them runs
    /// first.
    /// </summary>
    private Image imageComponent
    {
        get
        {
            if (image != null)
            {
                return image;
            }

            image = GetComponent<Image>();
            return image;
        }
    }

    private void Awake()
    {
        matchManager = Location.Instance.MatchManager;
    }

    private void Start()
    {
        
    }

    private void OnEnable()
    {
        matchManager.MatchStarted += Match_Started;
        matchManager.MatchEnded += Match_Ended;
        matchManager.CoinDropped += MatchManager_CoinDropped;
    }

    private void OnDisable()
    {
        matchManager.MatchStarted -= Match_Started;
        matchManager.MatchEnded -= Match_Ended;
        matchManager.CoinDropped -= MatchManager_CoinDropped;
    }

    private void Match_Started(object sender, System.EventArgs e)
    {
        // Alpha is reset to zero before enabling, so the tween always starts from invisible.
        imageComponent.SetAlpha(0f);
        imageComponent.enabled = true;
        LeanTween.alpha(imageComponent.rectTransform, 1f, duration);
    }

    private void Match_Ended(object sender, System.EventArgs e)
    {
        imageComponent.SetAlpha(0f);
        imageComponent.enabled = false;
    }

    private void MatchManager_CoinDropped(object sender, CoinDropEventArgs e)
    {
        var match = matchManager.CurrentMatch;
        if (match.CoinCountLeft.HasValue)
        {
            // Matches without a coin allowance keep the overlay. Only reaching zero fades it.
            if (match.CoinCountLeft.GetValueOrDefault() == 0 && match.CoinCountLeft.HasValue)
            {
                LeanTween.alpha(imageComponent.rectTransform, 0f, duration);
            }
        }
    }
}
