using System;
using System.Collections.Generic;
using Assets.Platform.WebApi.DTO;

namespace Assets.Platform.WebApi
{
    public class StoreService : SafeServerWebApi<StoreService>
    {
        public void GetStores(Action<List<Store>> callback)
        {
            SafeRequestAuth("stores/getAll", callback);
        }

        /// <summary>
        /// Sends a paid purchase's receipt; the server credits the product and answers the wallet.
        /// </summary>
        public void Purchase(PurchaseRequest purchase, Action<Dictionary<string, decimal>> callback)
        {
            SafeRequestAuth("store/purchase", purchase, callback);
        }
    }
}
