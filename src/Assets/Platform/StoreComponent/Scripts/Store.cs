/*
 * Fills the store dialog from the first store returned by StoreService and handles closing it.
 * Each StoreItem found among the children at Awake is paired by index with a product, and slots
 * without a product are destroyed. Icons come from the serialized array at the same index unless
 * ReceiveSprite has already supplied a downloaded sprite for the product's image id. Opening and
 * closing are reported to ReportingService with the store type and app version, and closing plays
 * the Hide animation before the object is deactivated.
 */
using Assets.Platform.SimpleSound.Scripts;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.StoreComponent.Scripts
{
    /// <summary>
    /// Plain data passed from Store to StoreItem.Init; ProductName carries the SkuId that BuyItem
    /// purchases.
    /// </summary>
    [System.Serializable]
    public class StoreItemElement
    {
        public string ProductName;
        public string GooglePlayId;
        public string ItunesId;
        public string CoinText;
        public string DisplayName;

        public float Price;
        public float OldPrice;
    }

    [RequireComponent(typeof(Animator))]
    public class Store : MonoBehaviour
    {
        private Animator animator;

        [SerializeField]
        private Sprite[] itemCoinIcons;

        [SerializeField]
        private Text storeTitleLabel;

        private StoreService storeService;

        private SimpleSoundHelper soundHelper;

        private ReportingService reportingService;

        private StoreItem[] storeItems;

        private string storeTypeID;

        /// <summary>
        /// Sprites downloaded by PurchaserInitializer, keyed by image id.
        /// </summary>
        private Dictionary<string, Sprite> downloadedCoinIcons;

        void Awake()
        {
            animator = GetComponent<Animator>();
            storeItems = GetComponentsInChildren<StoreItem>();
            storeService = Singleton<StoreService>.Instance;
            soundHelper = SimpleSoundHelper.Instance;
            reportingService = Singleton<ReportingService>.Instance;

            // ReceiveSprite can run before Awake, since Awake only runs once the object is first
            // active, so sprites stored earlier are kept instead of being replaced by an empty
            // dictionary.
            if (downloadedCoinIcons == null)
            {
                downloadedCoinIcons = new Dictionary<string, Sprite>();
            }
        }


        void Start()
        {
            storeService.GetStores(ReceivingStores);
        }

        void OnEnable()
        {
            soundHelper.PlayTableOpen();
        }

        void ReceivingStores(List<Assets.Platform.WebApi.DTO.Store> stores)
        {
            List<StoreItemElement> items = new List<StoreItemElement>();
            Assets.Platform.WebApi.DTO.Store store = stores.FirstOrDefault();
            if (store != null)
            {
                storeTitleLabel.text = store.Title;

                storeTypeID = store.StoreTypeId;

                OpenDialogReport();

                for (int i = 0; i < storeItems.Length; i++)
                {
                    if (i < store.Products.Length)
                    {
                        Product product = store.Products[i];

                        StoreItemElement item = new StoreItemElement();

                        string coinText = product.Description;
                        if (string.IsNullOrEmpty(product.Description))
                        {
                            // Without a description the text falls back to the first item's
                            // amount, e.g. 25000 becomes "25,000".
                            coinText = StoreUtils.IntToStrWithSeparator((int)(product.Items.FirstOrDefault().Amount));
                        }

                        item.ProductName = product.SkuId;
                        
                        item.CoinText = coinText;
                        item.DisplayName = product.DisplayName;

                        item.GooglePlayId = product.GooglePlayId;
                        item.ItunesId = product.ItunesId;

                        item.Price = (float)product.Price;
                        // A missing original price becomes 0, which makes StoreItem hide the old
                        // price label.
                        item.OldPrice = (float)product.OriginalPrice.GetValueOrDefault();

                        items.Add(item);

                        if (i < storeItems.Length)
                        {

                            StoreItem storeItem = storeItems[i];
                            Sprite sprite = itemCoinIcons[i];

                            // Only icons received before this point are applied; otherwise the
                            // serialized icon at the same index stays.
                            if (downloadedCoinIcons.ContainsKey(product.ImageId))
                            {
                                sprite = downloadedCoinIcons[product.ImageId];
                            }

                            storeItem.Init(item, sprite);
                        }
                    }
                    else
                    {
                        // Slots beyond the product count are destroyed, e.g. 6 slots and 4
                        // products removes slots 4 and 5.
                        Destroy(storeItems[i].gameObject);
                    }

                }

            }


        }

        public void ReceiveSprite(string id, Sprite sprite)
        {
            if (downloadedCoinIcons == null)
            {
                downloadedCoinIcons = new Dictionary<string, Sprite>();
            }

            // A null sprite is ignored so the serialized fallback icon stays in use; a repeated id
            // overwrites the earlier sprite.
            if (sprite != null)
            {
                downloadedCoinIcons[id] = sprite;
            }
        }

        public void OpenDialogReport()
        {
            reportingService.Report("store/opened",
                new
                {
                    StoreType = storeTypeID,
                    AppVersion = Application.version
                });
        }

        /// <summary>
        /// Обработчик нажатия на кнопку закрыть. 
        /// Закрывает диалоговое окно
        /// </summary>
        public void CloseDialog()
        {
            soundHelper.PlayButtonTap();

            animator.SetTrigger("Hide");
            // The coroutine runs on this object, which is still active here, and deactivates the
            // object itself after 0.1 seconds.
            StartCoroutine(CloseDelay());

            reportingService.Report("store/closed",
                new
                {
                    StoreType = storeTypeID,
                    AppVersion = Application.version
                });
        }

        private IEnumerator CloseDelay()
        {
            soundHelper.PlayTableClose();
            yield return new WaitForSeconds(0.1f);

            gameObject.SetActive(false);
        }

    }
}
