using System.Collections.Generic;

namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// The player as the server knows it; TSet is the shape of the player's settings.
    /// </summary>
    public class UserProfile<TSet>
    {
        private List<InventoryItem> inventory = new List<InventoryItem>();

        public string UserId { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// Currency id to balance.
        /// </summary>
        public Dictionary<string, decimal> Wallet { get; set; }

        /// <summary>
        /// Never null: a missing list reads as empty.
        /// </summary>
        public List<InventoryItem> Inventory
        {
            get { return inventory; }
            set { inventory = value ?? new List<InventoryItem>(); }
        }

        public TSet Settings { get; set; }
    }
}
