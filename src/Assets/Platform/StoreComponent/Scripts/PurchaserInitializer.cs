/*
 * Sets up in-app purchasing once the user is logged in. Start hands the child BonusManager to the
 * shared BonusManagerModel and then logs in. Stores are fetched and bonuses requested only inside
 * the login callback. The first store returned supplies the bonus manager's store type and the
 * products registered with Unity IAP, with the Purchaser as the listener. Each product's image is
 * downloaded along the way and passed to the Store component on the Purchaser's object.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Platform.Common;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Platform.StoreComponent.Scripts
{
    public class PurchaserInitializer : MonoBehaviour
    {

        [SerializeField]
        private Purchaser purchaser;

        private StoreService storeService;
        private AuthService authService;
        private Store store;


        private BonusManager bonusManager;
        private BonusManagerModel bonusManagerModel;

        void Awake()
        {
            // Store is taken from the Purchaser's object rather than this one, so downloaded icons
            // reach the dialog that lists the products.
            store = purchaser.GetComponent<Store>();
            storeService = Singleton<StoreService>.Instance;
            authService = Singleton<AuthService>.Instance;

            bonusManagerModel = Singleton<BonusManagerModel>.Instance;

            bonusManager = GetComponentInChildren<BonusManager>(true);
        }

        void Start()
        {
            bonusManagerModel.SetBonusManager(bonusManager);

            authService.Login(() =>
            {
                storeService.GetStores(ReceivingStores);
                bonusManager.RequestBonuses();
            });
        }

        private void ReceivingStores(List<Assets.Platform.WebApi.DTO.Store> stores)
        {
            


            Assets.Platform.WebApi.DTO.Store store = stores.FirstOrDefault();
            if (store != null)
            {
                bonusManager.SetStoreTypeId(store.StoreTypeId);
            }
            

            // Runs even when no store came back; purchasing is then initialized with no products.
            InitializePurchasing(store);
        }

        private void InitializePurchasing(Assets.Platform.WebApi.DTO.Store store)
        {
            // When both static handles on Purchaser are set, IAP has already initialized, so this
            // returns without registering products again.
            if (Purchaser.m_StoreController != null && Purchaser.m_StoreExtensionProvider != null)
            {
                return;
            }

            ConfigurationBuilder setup = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            if (store != null)
            {
                for (int i = 0; i < store.Products.Length; i++)
                {
                    Assets.Platform.WebApi.DTO.Product product = store.Products[i];

                    // Each product is a consumable keyed by its SkuId and mapped to its App Store
                    // and Google Play ids; StoreItem.BuyItem buys by the same SkuId.
                    setup.AddProduct(product.SkuId, ProductType.Consumable, new IDs()
                    {
                        {product.ItunesId, AppleAppStore.Name},
                        {product.GooglePlayId, GooglePlay.Name}
                    });


                    string imageUrl = Singleton<ImagesService>.Instance.GetImageUrl(product.ImageId);
                    Singleton<SpriteLoader>.Instance.GetSprite(imageUrl, (sprite, url) =>
                    {
                        // product is declared inside the loop body, so each callback keeps its own
                        // product.
                        string id = product.ImageId;
                        this.store.ReceiveSprite(id, sprite);
                    });
                }
            }

            UnityPurchasing.Initialize(purchaser, setup);
        }

        
    }
}
