/*
 * Drives one lamp image in the rolling row: lighting it at once, fading it out over a speed-scaled
 * time, and flashing it with particles on a hit. A fade asked for while another tween on the image
 * is running does not start at once. It waits in a queue that each finished fade drains one entry
 * at a time, so on and off requests keep their order. Show skips that queue and sets the alpha
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    public class LampLight : MonoBehaviour
    {
        [SerializeField] private GameObject lightImage;
        [SerializeField] private ParticleSystem glow1;
        [SerializeField] private ParticleSystem glow2;

        private LTDescr currTweenID;
        /// <summary>
        /// Deferred fades, run first-in first-out, one per completed tween.
        /// </summary>
        private List<Action> tweenPool = new List<Action>();

	    void Start ()
	    {
	        LeanTween.alpha(lightImage, 0f, 0f);
	    }
	
	    void Update () 
        {
	
	    }

        public void Show(Boolean isActive)
        {
            if (isActive)
                LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 1.0f, 0.0f);
            else
                LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 0.0f, 0.0f);
        }

        public void Activate(Boolean isActive, float speedKoef)
        {
            var inTime = 0f;
            // Example: speedKoef 0.5 gives a 0.15 s fade-out, and the 0 passed by LampsStreak.Init
            // makes it instant.
            var outTime = 0.3f * speedKoef;

            // The drop to 0.7 alpha happens at once, even when the fade itself is queued.
            if (!isActive)
                lightImage.GetComponent<Image>().color = new Color(1, 1, 1, 0.7f);
            
            if (!isActive)
            {
                // Queued rather than started so the new fade does not overlap the running one;
                // OnTweenComplete starts it later.
                if (LeanTween.isTweening(lightImage))
                {
                    tweenPool.Add(() =>
                    {
                        LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 0f, outTime)
                            .setOnComplete(OnTweenComplete);
                    });
                }
                else
                {
                    LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 0f, outTime)
                        .setOnComplete(OnTweenComplete);
                }
            }
            else
            {
                if (LeanTween.isTweening(lightImage))
                {
                    tweenPool.Add(() =>
                    {
                        LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 1f, inTime)
                            .setOnComplete(OnTweenComplete);
                    });
                }
                else
                {
                    LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 1f, inTime)
                        .setOnComplete(OnTweenComplete);
                }
            }
        }

        private void OnTweenComplete()
        {
            // Each completion starts at most one queued fade, and that fade's own completion
            // starts the next.
            if (tweenPool.Count > 0)
            {
                var action = tweenPool.First();
                tweenPool.RemoveAt(0);
                action();
            }
        }

	    public void Hit()
	    {
	        glow1.Play();
	        glow2.Play();

	        // Stops running fades so they do not overwrite the flash.
	        LeanTween.cancel(lightImage);

	        LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 0f, 0.1f)
	            .setOnComplete(() =>
	            {
	                // Once dark, the image and its children fade back in, repeated 3 times.
	                LeanTween.alpha(lightImage.GetComponent<RectTransform>(), 1f, 0.1f)
	                    .setRecursive(true)
	                    .setRepeat(3);
	            });
	    }
    }
}
