/*
 * Fetches the whole item catalogue by handing the "items/getAll" action and the caller's callback
 * to the base class's SafeRequestAuth, typed as a list of ItemViewModel.
 */
using System;
using System.Collections.Generic;
using Assets.Platform.WebApi.DTO;

namespace Assets.Platform.WebApi
{
    /// <summary>
    /// The item catalogue.
    /// </summary>
    public class ItemsService : SafeServerWebApi<ItemsService>
    {
        public void GetAll(Action<List<ItemViewModel>> callback)
        {
            SafeRequestAuth("items/getAll", callback);
        }
    }
}
