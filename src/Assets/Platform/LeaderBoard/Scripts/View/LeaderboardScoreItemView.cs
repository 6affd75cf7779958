/*
 * Renders one leaderboard row inside an infinity scroll view: position, name, formatted score,
 * avatar and currency icon. The scroll view calls Reload when it binds the row to an index, and
 * Reload fetches the view model for Index from the LeaderBoard singleton and passes it to
 * UpdateFromScoreDTO. Avatars and the currency icon load asynchronously through the SpriteLoader
 * singleton. State kept across calls (oldUserAvatar, currentLbUser, isCoinsImageLoaded) stops
 * unchanged images from being fetched again and keeps late results off a row that has been reused
 * for another user.
 */
using System;
using Assets.Platform.Common;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.DTO;
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.LeaderBoard.Scripts.View
{
    public class LeaderboardScoreItemView : InfinityBaseItem
    {
        [SerializeField]
        private Sprite spriteDefault;

        [SerializeField]
        private Text userPositionText;

        [SerializeField]
        private Text userNameText;

        [SerializeField]
        private Text coinsAmountText;

        [SerializeField]
        private Image Avatar;
        /// <summary>
        /// Avatar URL from the previous UpdateFromScoreDTO call; a new download starts only when
        /// the incoming URL differs from it.
        /// </summary>
        private string oldUserAvatar;

        [SerializeField]
        private Sprite emptySprite;

        [SerializeField]
        private Image coinsImage;

        [SerializeField]
        private Sprite coinsSpriteDefault;

        private string urlAvatar = string.Empty;

        /// <summary>
        /// Pending avatar download running on the SpriteLoader, kept so it can be stopped there
        /// when the row switches to another avatar.
        /// </summary>
        private Coroutine currCoroutine;

        /// <summary>
        /// Model last bound to this row; the avatar callback compares its URL against it to drop
        /// results for a user no longer shown.
        /// </summary>
        private LeaderboardScoreViewModel currentLbUser;

        /// <summary>
        /// Set once the currency icon has loaded, after which later binds keep the sprite and skip
        /// the request; a failed load leaves it false, so the next bind tries again.
        /// </summary>
        private bool isCoinsImageLoaded;

        public override void Reload(InfinityScrollView _infinity, int _index) {
            base.Reload(_infinity, _index);
            LeaderboardScoreViewModel user = LeaderBoard.Instance.GetDefultLeaderBoardUserByIndex(Index);
            this.UpdateFromScoreDTO(user, _index);
        }

        public void OnClickItem() {
            Debug.Log("OnItemClick index=" + (Index + 1));
        }

        public void UpdateFromScoreDTO(LeaderboardScoreViewModel lbUser, int? index = null) {
            currentLbUser = lbUser;
            userPositionText.text = lbUser.Position.ToString();
            userNameText.text = lbUser.UserName;
            coinsAmountText.text = TextTools.LongToStr(lbUser.Score, true);
            this.urlAvatar = lbUser.UserAvatar;
            if (string.IsNullOrEmpty(urlAvatar)) {
                Avatar.sprite = spriteDefault;
            }
            else {
                if (oldUserAvatar != urlAvatar) {
                    // Shows the default sprite at once, so the previous user's avatar does not
                    // stay visible while the new one downloads.
                    Avatar.sprite = spriteDefault;
                    // StopAllCoroutines only affects coroutines on this component; the download
                    // was started on the SpriteLoader, so it has to be stopped there separately.
                    StopAllCoroutines();
                    if (currCoroutine != null) {
                        Assets.Platform.WebApi.Core.Singleton<SpriteLoader>.Instance.StopCoroutine(currCoroutine);
                        currCoroutine = null;
                    }
                    currCoroutine = Assets.Platform.WebApi.Core.Singleton<SpriteLoader>.Instance.GetSprite(lbUser.UserAvatar, (sprite, url) => {
                        if (sprite) {
                            // if they are equal then we are still loading specific sprite/avatar
                            if (url == currentLbUser.UserAvatar) {
                                Avatar.sprite = sprite;
                            }
                        }
                        else {
                            Avatar.sprite = spriteDefault;
                        }
                    });
                }
            }

            // Until the icon has loaded, each bind resets it to emptySprite and requests it again;
            // an empty CurrencyImageUrl leaves emptySprite in place.
            if (!isCoinsImageLoaded) {
                coinsImage.sprite = emptySprite;
                var url = LeaderBoard.Instance.CurrencyImageUrl;
                if (!string.IsNullOrEmpty(url)) {
                    Assets.Platform.WebApi.Core.Singleton<SpriteLoader>.Instance.GetSprite(url, (sprite, u) => {
                        if (sprite) {                               
                            coinsImage.sprite = sprite;
                            isCoinsImageLoaded = true;
                        }
                        else {
                            coinsImage.sprite = coinsSpriteDefault;
                        }
                    });
                }
            }

            // Recorded after the download decision, so a later bind with the same URL, such as the
            // row being rebound to the same user, skips the reload.
            this.oldUserAvatar = lbUser.UserAvatar;
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }
    }
}
