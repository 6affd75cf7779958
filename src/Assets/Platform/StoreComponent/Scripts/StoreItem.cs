/*
 * Shows one store product and starts its purchase through the Purchaser found on this object or a
 * parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using Assets.Platform.SimpleSound.Scripts;
using Assets.Platform.WebApi.Core;
using System;

namespace Assets.Platform.StoreComponent.Scripts
{
    public class StoreItem : MonoBehaviour
    {
        [SerializeField]
        private Image icon;

        [SerializeField]
        private Text coinCount;

        [SerializeField]
        private Text freeCoinCount;

        [SerializeField]
        private Text price;

        [SerializeField]
        private Text oldPrice;
                
        private SimpleSoundHelper soundHelper;
        private StoreItemElement item;
        private Purchaser purchaser;

        void Awake()
        {            
            // BuyItem relies on this lookup finding a Purchaser on this object or a parent.
            purchaser = GetComponentInParent<Purchaser>();
            soundHelper = SimpleSoundHelper.Instance;
        }

        void Start()
        {
        }

        public void Init(StoreItemElement item, Sprite iconSprite)
        {
            this.item = item;
            icon.sprite = iconSprite;
            coinCount.text = item.CoinText;
            freeCoinCount.text = item.DisplayName;
            // Prices are always formatted as en-US currency whatever the device locale, e.g. 4.99
            // becomes "$4.99".
            price.text = item.Price.ToString("C", new CultureInfo("en-US"));
            oldPrice.text = item.OldPrice.ToString("C", new CultureInfo("en-US"));

            // The display-name label is hidden when the name is empty, and the old price only
            // shows when it is above 0.
            freeCoinCount.gameObject.SetActive(!String.IsNullOrEmpty(item.DisplayName));
            oldPrice.gameObject.SetActive((item.OldPrice > 0));
        }

        public void BuyItem()
        {
            soundHelper.PlayButtonTap();

            // ProductName holds the SkuId, the id PurchaserInitializer registered with IAP.
            purchaser.BuyConsumable(item.ProductName);
        }

    }
}
