/*
 * Fills the win popup with the player's place, prize amount, prize picture and currency icon each
 * time the popup is enabled. Both pictures start as an empty sprite and are then set either from
 * an image loaded asynchronously by URL or from a fallback sprite on the component. The prize
 * fallback is a cup chosen by place, so the cups array needs at least four entries. The collect
 * button hands the claim back to the leaderboard.
 */
using Assets.Platform.Common;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;

namespace Assets.Platform.LeaderBoard.Scripts.View
{
  using UnityEngine;

  [RequireComponent(typeof(PopupGenericAnimation))]
  public class WinLostPopup : MonoBehaviour
  {
    [SerializeField] private UnityEngine.UI.Text prizeAmountText;
    [SerializeField] private UnityEngine.UI.Text placeText;
    [SerializeField] private UnityEngine.UI.Image prizeImage;
    [SerializeField] private Sprite[] cups;
    [SerializeField] private Sprite emptySprite;

    [SerializeField] private UnityEngine.UI.Image coinsImage;
    [SerializeField] private Sprite coinsSpriteDefault;

    /// <summary>
    /// The cup picked for this showing, kept so the async load callback can fall back to it.
    /// </summary>
    private Sprite prizeSpriteDefault;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnEnable()
    {
      var place = LeaderBoard.Instance.WinPlace;
      prizeAmountText.text = LeaderBoard.Instance.WinPrizeCoins.LongToStr();

      placeText.text = "YOUR PLACE: <color=yellow>" + place + "</color>";

      // Place is 1-based while cups is 0-based, hence the minus one: place 1 gives cups[0], place
      // 7 gives cups[3].
      prizeSpriteDefault = GetDefaultPrizeImage(place - 1);
      // Blanking both images first keeps the previous showing's pictures from appearing while the
      // new loads are pending.
      prizeImage.sprite = emptySprite;
      coinsImage.sprite = emptySprite;

      var prizeImageId = LeaderBoard.Instance.WinImageId;
      if (!string.IsNullOrEmpty(prizeImageId))
      {
        // The image id is turned into a URL by the images service, while the currency image
        // already arrives as a URL.
        var imageUrl = Assets.Platform.WebApi.Core.Singleton<ImagesService>.Instance.GetImageUrl(prizeImageId);
        Assets.Platform.WebApi.Core.Singleton<SpriteLoader>.Instance.GetSprite(imageUrl, (sprite, url) =>
          {
            if (sprite)
            {
              prizeImage.sprite = sprite;
            }
            else
            {
              prizeImage.sprite = prizeSpriteDefault;
            }
          }
        );
      }
      else
      {
        prizeImage.sprite = prizeSpriteDefault;
      }

      var currencyImageUrl = LeaderBoard.Instance.CurrencyImageUrl;
      if (!string.IsNullOrEmpty(currencyImageUrl))
      {
        Assets.Platform.WebApi.Core.Singleton<SpriteLoader>.Instance.GetSprite(currencyImageUrl, (sprite, url) =>
        {
          if (sprite)
          {
            coinsImage.sprite = sprite;
          }
          else
          {
            coinsImage.sprite = coinsSpriteDefault;
          }
        });
      }
      else
      {
        coinsImage.sprite = coinsSpriteDefault;
      }
    }

    public void OnCollectButtonPressed()
    {
      LeaderBoard.Instance.CollectWinPrize();
    }

    /// <summary>
    /// Indexes 0 to 2 map to their own cup; every higher index shares cups[3].
    /// </summary>
    private Sprite GetDefaultPrizeImage(int index)
    {
      if (index < 3)
      {
        return cups[index];
      }

      return cups[3];
    }
  }
}
