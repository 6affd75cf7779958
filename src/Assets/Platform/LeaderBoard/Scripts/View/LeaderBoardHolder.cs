/*
 * Reacts to events from the LeaderBoard singleton by showing either the top list or the win/lost
 * popup. It tells listeners through OnNeedShowHideDimmLayer when a dim layer should appear or
 * disappear. Handlers are attached in Start and removed in OnDestroy, so the singleton stops
 * calling into a destroyed holder. Showing the popup raises the event with true. Closing it plays
 * a tap sound and raises false only after the popup's disable animation has finished.
 */
using System;
using Assets.Platform.Common;
using Assets.Platform.SimpleSound.Scripts;
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.LeaderBoard.Scripts.View
{
    public class LeaderBoardHolder : MonoBehaviour
    {
        /// <summary>
        /// Raised with true when the popup is shown and with false once its closing animation
        /// completes; it is null with no subscribers, so every raise checks first.
        /// </summary>
        public event Action<Boolean> OnNeedShowHideDimmLayer;

        [SerializeField]
        private TopListView topList;

        [SerializeField]
        private WinLostPopup winLostPopup;
        
        // Use this for initialization
        void Start() {
            LeaderBoard.Instance.OnNeedShowTopListEvent += Instance_OnNeedShowTopListEventHandler;
            LeaderBoard.Instance.OnNeedShowWinPopupEvent += Instance_OnNeedShowWinPopupEventHandler;
        }

        void OnDestroy() {
            LeaderBoard.Instance.OnNeedShowTopListEvent -= Instance_OnNeedShowTopListEventHandler;
            LeaderBoard.Instance.OnNeedShowWinPopupEvent -= Instance_OnNeedShowWinPopupEventHandler;
        }

        public void OnCloseWinLostPopup() {
            Singleton<SimpleSound.Scripts.SimpleSoundHelper>.Instance.PlayButtonTap();
            // The dim layer is released in the animation's completion callback, so it stays up
            // until the popup has finished animating out.
            winLostPopup.GetComponent<PopupGenericAnimation>().DisableWithAnimation(() => {
                if (OnNeedShowHideDimmLayer != null) {
                    OnNeedShowHideDimmLayer(false);
                }
            });
        }

        private void Instance_OnNeedShowTopListEventHandler() {
            this.topList.gameObject.SetActive(true);
            // Resets the list to one panel height above its parent's origin on every show, so
            // OnShowHide starts from the same offset wherever an earlier show or hide left it.
            this.topList.transform.localPosition = new Vector3(0,
                this.topList.GetComponent<RectTransform>().GetHeight(),
                0);
            this.topList.OnShowHide();
        }

        private void Instance_OnNeedShowWinPopupEventHandler() {
            this.winLostPopup.gameObject.SetActive(true);
            if (OnNeedShowHideDimmLayer != null) {
                OnNeedShowHideDimmLayer(true);
            }
        }

        // Update is called once per frame
        void Update() {

        }
    }
}
