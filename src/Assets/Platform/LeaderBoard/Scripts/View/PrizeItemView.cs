/*
 * Renders one prize row of an infinity scroll view: the place label, the coin prize amount, a
 * prize image and the currency icon. Reload takes the prize and its coin amount for the index from
 * the LeaderBoard singleton, formats both as rich text, and then loads the prize image through
 * ImagesService and SpriteLoader. Rows are reused for different indices, so load callbacks check
 * the row's current Index before applying a sprite. useDefaultSprite remembers indices whose image
 * failed to load, so later binds of those indices go straight to a cup sprite.
 */
using System.Collections.Generic;
using Assets.Platform.Common;
using Assets.Platform.WebApi;
using OneP.InfinityScrollView;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.LeaderBoard.Scripts.View
{
    public class PrizeItemView : InfinityBaseItem
    {
        [SerializeField]
        private Text placeText;

        [SerializeField]
        private Text prizeText;

        [SerializeField]
        private Image prizeImage;

        /// <summary>
        /// Read by GetDefaultPrizeImage: entries 0 to 2 serve the first three rows and entry 3
        /// serves every later row, so four sprites must be assigned.
        /// </summary>
        [SerializeField]
        private Sprite[] cups;

        [SerializeField]
        private Sprite emptySprite;

        [SerializeField]
        private Image coinsImage;

        [SerializeField]
        private Sprite coinsSpriteDefault;

        /// <summary>
        /// Recomputed on every Reload; the failure callback applies it only while the row still
        /// shows the index it was computed for.
        /// </summary>
        private Sprite prizeSpriteDefault;

        /// <summary>
        /// Inserted into a rich-text color tag, so it must be a color name or hex value that Unity
        /// accepts.
        /// </summary>
        [SerializeField]
        private string placeRichTextColor = "yellow";

        [SerializeField]
        private string  coinCountRichTextColor = "yellow";

        /// <summary>
        /// Indices whose prize image failed to load; TryGetValue yields false for indices not yet
        /// recorded.
        /// </summary>
        Dictionary<int, bool> useDefaultSprite = new Dictionary<int, bool>();

        /// <summary>
        /// Index of the previous Reload; it starts at -1, so the first bind always clears the prize
        /// image.
        /// </summary>
        int oldIndex = -1;

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        public override void Reload(InfinityScrollView _infinity, int index) {
            base.Reload(_infinity, index);
            var prize = LeaderBoard.Instance.GetDefaultLeaderBoardPrizeByIndex(index);

            var position = prize.Place;
            var amount = LeaderBoard.Instance.GetDefaultLeaderBoardPrizeCoinsByIndex(index);
            string positionStr = position.ToString();
            // A place of 0 marks the catch-all row for the remaining places; with 5 prizes, for
            // example, the label becomes PLACES 5-100.
            if (position == 0) {
                Debug.LogWarning("Hardcoded value 100!!!! Need ask Morgan about LB capacity in LB model....");
                positionStr = LeaderBoard.Instance.DefaultLeaderBoard.Prizes.Count + "-100";
            }
            placeText.text = $"PLACE{(position== 0 ? "S" : string.Empty)}  <color={placeRichTextColor}>{positionStr}</color>" ;
            prizeText.text = $"PRIZE  <color={coinCountRichTextColor}>{TextTools.LongToStr(amount, true)}</color>";

            // Clearing only when the index changes keeps the current image when the same index is
            // bound again, so it does not flash blank while reloading.
            if (index != oldIndex) {
                prizeImage.sprite = emptySprite;
            }

            prizeSpriteDefault = this.GetDefaultPrizeImage(index);
            bool useDefault;
            useDefaultSprite.TryGetValue(index, out useDefault);
            if (useDefault) {
                prizeImage.sprite = prizeSpriteDefault;
            }

            // Once an index is marked as default, its image is not requested again.
            if (!string.IsNullOrEmpty(prize.ImageId) && !useDefault) {
                var imageUrl = Assets.Platform.WebApi.Core.Singleton<ImagesService>.Instance.GetImageUrl(prize.ImageId);

                Assets.Platform.WebApi.Core.Singleton<SpriteLoader>.Instance.GetSprite(imageUrl, (sprite, url) => {
                    if (sprite) {
                        // A row rebound to another index meanwhile keeps that index's image.
                        if (index == Index) {
                            prizeImage.sprite = sprite;
                        }
                    }
                    else {
                        // Recorded even if the row has since moved on, so the index shows its cup
                        // the next time it is bound.
                        useDefaultSprite[index] = true;
                        if (index == Index) {
                            prizeImage.sprite = prizeSpriteDefault;
                        }
                    }
                });
            }

            // Unlike the score rows, the currency icon here is cleared and requested again on
            // every Reload.
            coinsImage.sprite = emptySprite;            
            var currencyImageUrl = LeaderBoard.Instance.CurrencyImageUrl;
            if (!string.IsNullOrEmpty(currencyImageUrl)) {
                Assets.Platform.WebApi.Core.Singleton<SpriteLoader>.Instance.GetSprite(currencyImageUrl, (sprite, u) => {
                    if (sprite) {
                        coinsImage.sprite = sprite;
                    }
                    else {
                        coinsImage.sprite = coinsSpriteDefault;
                    }
                });
            }

            oldIndex = index;
        }

        /// <summary>
        /// Row 0 maps to cups[0], row 1 to cups[1], row 2 to cups[2], and any row from 3 onward to
        /// cups[3].
        /// </summary>
        private Sprite GetDefaultPrizeImage(int index) {
            if (index < 3) {
                return cups[index];
            }
            return cups[3];
        }
    }
}
