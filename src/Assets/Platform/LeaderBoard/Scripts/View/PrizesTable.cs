/*
 * Slides a prize table panel up into view and back down out of sight, fading a dim layer along
 * with it. It sets up the panel's infinity scroll view with one cell per prize of the default
 * leaderboard. Start parks the panel below its start position, subscribes to LeaderBoard updates
 * and runs the handler once, so data that has already loaded is shown. OnShowHideTable switches
 * between open and closed with LeanTween and reports the new state to ViewPrizesButton.
 */
using Assets.Platform.Common;
using Assets.Platform.SimpleSound.Scripts;
using Assets.Platform.WebApi.DTO;
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.LeaderBoard.Scripts.View
{
    public class PrizesTable : MonoBehaviour
    {
        [SerializeField]
        private RectTransform content;

        [SerializeField]
        private CanvasGroup dimLayerCanvasGroup;

        [SerializeField]
        private InfinityScrollView infinityScrollView;

        [SerializeField]
        private ViewPrizesButton viewPrizesButton;

        private bool isOpened;

        /// <summary>
        /// The panel's designed local position, captured in Start; the open tween moves its Y back
        /// to this value.
        /// </summary>
        private Vector3 startPosition;

        /// <summary>
        /// Limits Setup to one call, on the first update whose default leaderboard has prizes;
        /// later updates leave the cell count as it was first set.
        /// </summary>
        private bool isInfinityScrollViewSetuped;
        
        // Use this for initialization
        void Start() {
            this.dimLayerCanvasGroup.alpha = 0;
            this.startPosition = content.transform.localPosition;
            // Parks the panel its own height plus 20 units below the origin; a 600-high panel, for
            // example, starts at y = -620, the same spot the close tween returns it to.
            content.transform.localPosition = new Vector3(
                0,
                -this.content.GetHeight() - 20,
                0);
            isOpened = false;
            content.gameObject.SetActive(false);

            LeaderBoard.Instance.OnUpdatedEvent += Instance_OnUpdatedEventHandler;
            // Called directly because the leaderboard may have loaded before this subscription, in
            // which case no further event would trigger Setup.
            this.Instance_OnUpdatedEventHandler();
        }

        void OnDestroy() {
            LeaderBoard.Instance.OnUpdatedEvent -= Instance_OnUpdatedEventHandler;
        }

        private void Instance_OnUpdatedEventHandler() {
            if (LeaderBoard.Instance.DefaultLeaderBoard != null) {
                LeaderboardViewModel leaderboard = LeaderBoard.Instance.DefaultLeaderBoard;
                int cellCount = leaderboard.Prizes.Count;
                // An empty prize list is logged and Setup is skipped, so the scroll view stays
                // unset until an update brings prizes.
                if (cellCount > 0) {
                    if (!isInfinityScrollViewSetuped) {
                        this.infinityScrollView.Setup(cellCount, false);
                        isInfinityScrollViewSetuped = true;
                    }
                }
                else {
                    Debug.LogError("DefaultLeaderBoard prizes list is empty!!!");
                }
            }
        }

        // Update is called once per frame
        void Update() {
        }

        public void OnShowHideTable() {
            // Stops any tween still moving the panel, so a quick second tap reverses it from its
            // current position instead of two moves competing.
            LeanTween.cancel(content.gameObject);
            if (!this.isOpened) {
                content.gameObject.SetActive(true);
                Singleton<SimpleSoundHelper>.Instance.PlayTableOpen();
                this.dimLayerCanvasGroup.gameObject.SetActive(true);
                LeanTween.alphaCanvas(dimLayerCanvasGroup, 1f, 0.2f);
                LeanTween.moveLocalY(content.gameObject, this.startPosition.y, 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() => {
                    Debug.Log("Prize table opened...");
                });
            }
            else {
                Singleton<SimpleSoundHelper>.Instance.PlayTableClose();
                // The dim layer is deactivated only after it fades out and the panel only after it
                // slides out, so both stay visible while animating.
                LeanTween.alphaCanvas(dimLayerCanvasGroup, 0f, 0.2f).setOnComplete(() => {
                    this.dimLayerCanvasGroup.gameObject.SetActive(false);
                });
                LeanTween.moveLocalY(content.gameObject, -this.content.GetHeight() - 20, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() => {
                    content.gameObject.SetActive(false);
                    Debug.Log("Prize table closed...");
                });
            }
            // The flag flips right away, before the tweens finish, so ViewPrizesButton receives
            // the state being moved to.
            this.isOpened = !this.isOpened;
            viewPrizesButton.OnPrizeTableOpenedOrClos(this.isOpened);
        }
    }
}
