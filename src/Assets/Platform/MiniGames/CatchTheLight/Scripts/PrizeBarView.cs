/*
 * Shows one prize bar: its amount label, a highlight marking it as reached, and a one-time glow
 * and particle burst when it is reached with animation. PrizesStreak sets its prize data and calls
 * SetHighlight on every bar each time the climb position changes.
 */
using Assets.Platform.Common;
using Assets.Platform.WebApi.DTO.MiniGames;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    public class PrizeBarView : MonoBehaviour
    {
        [SerializeField] private Text label;
        [SerializeField] private GameObject highlight;
        [SerializeField] private GameObject glow;
        [SerializeField] private ParticleSystem sparks;
        [SerializeField] private ParticleSystem hit;
        
        private CatchTheLightPrize value;

        public void SetPrizeValue(CatchTheLightPrize value)
        {
            this.value = value;
            label.text = TextTools.LongToStr(value.Amount, false);
        }

        public CatchTheLightPrize PrizeData
        {
            get
            {
                return value;
            }
        }

        public void SetHighlight(bool isHighlited, bool isAnimated)
        {
            highlight.SetActive(isHighlited);

            var newTextColor = Color.white;

            // Only the unhighlighted case restyles the text; a highlighted bar keeps the text
            // colour it already has, which is white and outlined after a PlayAnimation.
            if (!isHighlited)
            {
                ColorUtility.TryParseHtmlString("#4f1754", out newTextColor);
                label.GetComponent<Outline>().enabled = false;
                label.color = newTextColor;
            }

            if (isAnimated)
                PlayAnimation();
        }

        private void PlayAnimation()
        {
            glow.SetActive(true);
            sparks.Play();
            hit.Play();

            var newTextColor = Color.white;
            ColorUtility.TryParseHtmlString("#ffffff", out newTextColor);
            label.GetComponent<Outline>().enabled = true;
            label.color = newTextColor;
            
            // The glow fades in over 0.3 s, then the delayed tween fades it out over the next 0.3
            // s; the glow object stays active at alpha 0.
            LeanTween.alpha(glow.GetComponent<RectTransform>(), 1, 0.3f);
            LeanTween.alpha(glow.GetComponent<RectTransform>(), 0, 0.3f).setDelay(0.3f);
        }

        // Use this for initialization
        void Start ()
        {
	
        }
	
        // Update is called once per frame
        void Update ()
        {
	
        }
    }
}
