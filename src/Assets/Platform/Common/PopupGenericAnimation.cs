using System;
using UnityEngine;

namespace Assets.Platform.Common
{
    /// <summary>
    /// Grows a popup in when it is shown and shrinks it out before it is hidden.
    /// </summary>
    public class PopupGenericAnimation : MonoBehaviour
    {
        [SerializeField] private float duration = 0.2f;
        [SerializeField] private float hiddenScale = 0.8f;

        private void OnEnable()
        {
            LeanTween.cancel(gameObject);
            transform.localScale = Vector3.one * hiddenScale;
            LeanTween.scale(gameObject, Vector3.one, duration).setEase(LeanTweenType.easeOutBack);
        }

        /// <summary>
        /// Shrinks the popup, deactivates it, then calls onComplete.
        /// </summary>
        public void DisableWithAnimation(Action onComplete)
        {
            LeanTween.cancel(gameObject);
            LeanTween.scale(gameObject, Vector3.one * hiddenScale, duration).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                gameObject.SetActive(false);
                transform.localScale = Vector3.one;
                if (onComplete != null)
                {
                    onComplete();
                }
            });
        }
    }
}
