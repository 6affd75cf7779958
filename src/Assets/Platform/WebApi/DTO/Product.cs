using System.Collections.Generic;

namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// A coin pack: SkuId is its id in the stores; Items are what it credits.
    /// </summary>
    public class Product
    {
        public string SkuId { get; set; }

        public string ItunesId { get; set; }

        public string GooglePlayId { get; set; }

        public string DisplayName { get; set; }

        public string Description { get; set; }

        public string ImageId { get; set; }

        public decimal Price { get; set; }

        public decimal? OriginalPrice { get; set; }

        public List<CountableItem> Items { get; set; }
    }
}
