/*
 * Links the game's store screen to Unity IAP as its IStoreListener. OnInitialized stores the
 * controller and extensions in static fields, and BuyConsumable refuses to do anything until both
 * are present. Once a purchase is paid, ProcessPurchase forwards the product id and receipt to
 * StoreService and raises the event only from that request's success callback. Initialization and
 * purchase failures are only written to the log.
 */
using System;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Platform.StoreComponent.Scripts
{
    /// <summary>
    /// The store's link to Unity IAP. A paid purchase is sent to the server with its receipt; the
    /// server credits the product and PurchaseSuccessfulCompleted is raised. A failed purchase is
    /// only logged.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// These are static, so they are shared by every Purchaser instance; OnInitialized is the
        /// only place in this class that sets them.
        /// </summary>
        public static IStoreController m_StoreController;
        public static IExtensionProvider m_StoreExtensionProvider;

        /// <summary>
        /// The empty default handler keeps the event non-null, which lets it be raised without a
        /// null check.
        /// </summary>
        public event EventHandler PurchaseSuccessfulCompleted = (sender, args) => { };

        private bool IsInitialized
        {
            get { return m_StoreController != null && m_StoreExtensionProvider != null; }
        }

        public void BuyConsumable(string productId)
        {
            if (!IsInitialized)
            {
                Debug.LogError("Purchaser: BuyConsumable FAIL. Not initialized.");
                return;
            }

            Product product = m_StoreController.products.WithID(productId);
            // An unknown id gives null from WithID, and an unknown id and an unavailable product
            // end in the same error log.
            if (product != null && product.availableToPurchase)
            {
                Debug.Log("Purchaser: purchasing product " + product.definition.id);
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.LogError("Purchaser: BuyConsumable FAIL. Product " + productId + " is not found or not available for purchase");
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("Purchaser: OnInitialized");
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Purchaser: OnInitializeFailed " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            Product product = args.purchasedProduct;
            Debug.Log("Purchaser: ProcessPurchase " + product.definition.id);
            // The wallet returned by the server is not used; its arrival only signals success, and
            // no error callback is passed.
            Singleton<StoreService>.Instance.Purchase(new Assets.Platform.WebApi.DTO.PurchaseRequest() { ProductId = product.definition.id, Receipt = product.receipt }, wallet =>
            {
                PurchaseSuccessfulCompleted(this, EventArgs.Empty);
            });
            // Complete is returned at once, while the server request is still under way, so the
            // event fires later than this return.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchaser: OnPurchaseFailed " + product.definition.id + " " + failureReason);
        }
    }
}
