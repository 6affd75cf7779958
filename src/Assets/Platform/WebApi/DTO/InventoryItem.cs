using System;
using System.Collections.Generic;

namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// An item the player holds, with the data the server attached to it (e.g. "place").
    /// </summary>
    public class InventoryItem : CountableItem
    {
        public InventoryItem()
        {
            Data = new Dictionary<string, object>();
        }

        public Dictionary<string, object> Data { get; set; }

        /// <summary>
        /// The value under key as T, or T's default when it is absent.
        /// </summary>
        public T GetDataValue<T>(string key)
        {
            object value;
            if (Data == null || !Data.TryGetValue(key, out value) || value == null)
            {
                return default(T);
            }

            return value is T ? (T)value : (T)Convert.ChangeType(value, typeof(T));
        }
    }
}
