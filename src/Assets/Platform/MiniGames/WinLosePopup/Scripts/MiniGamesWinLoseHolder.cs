/*
 * Opens the result popup, closes it again and tells listeners when the dimming layer behind it
 * should appear or disappear. ShowPopup hands ClosePopup to the popup as its button action. A
 * click then plays the tap sound and runs the close animation, and only after that hides the dim
 * layer and calls the caller's callback.
 */
using Assets.Platform.Common;
using Assets.Platform.SimpleSound.Scripts;
using System;
using UnityEngine;

namespace Assets.Platform.MiniGames.WinLosePopup.Scripts
{
    public class MiniGamesWinLoseHolder : MonoBehaviour
    {
        [SerializeField] private MiniGamesWinLosePopup miniGamesWinLosePopup;

        public event Action<bool> OnNeedShowHideDimmLayer;

        /// <summary>
        /// Replaced by each ShowPopup, so only the latest caller is notified.
        /// </summary>
        private Action onCloseCallBack;

        private void Start()
        {
        }

        public void ShowPopup(Int64 prize, Action onCloseCallback)
        {
            this.onCloseCallBack = onCloseCallback;
            // Shown before Init, whose text lookups find only active objects.
            miniGamesWinLosePopup.gameObject.SetActive(true);
            miniGamesWinLosePopup.Init(prize, ClosePopup);

            if (OnNeedShowHideDimmLayer != null)
            {
                OnNeedShowHideDimmLayer(true);
            }
        }

        public void ClosePopup()
        {
            Singleton<SimpleSoundHelper>.Instance.PlayButtonTap(1f);
            // The dim layer and the callback wait until the close animation ends.
            miniGamesWinLosePopup.GetComponent<PopupGenericAnimation>().DisableWithAnimation(() =>
            {
                if (OnNeedShowHideDimmLayer != null)
                {
                    OnNeedShowHideDimmLayer(false);
                }

                if (this.onCloseCallBack != null)
                {
                    this.onCloseCallBack();
                }
            });
        }

        private void Update()
        {
        }
    }
}
