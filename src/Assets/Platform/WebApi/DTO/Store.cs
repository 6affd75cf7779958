namespace Assets.Platform.WebApi.DTO
{
    public class Store
    {
        public string Title { get; set; }

        /// <summary>
        /// The store section; bonuses of the same type are shown in it.
        /// </summary>
        public string StoreTypeId { get; set; }

        public Product[] Products { get; set; }
    }
}
