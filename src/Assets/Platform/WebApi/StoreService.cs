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
    }
}
