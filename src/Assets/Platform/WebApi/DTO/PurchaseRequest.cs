namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// A paid purchase: the product's SkuId and the store's receipt.
    /// </summary>
    public class PurchaseRequest
    {
        public string ProductId { get; set; }

        public string Receipt { get; set; }
    }
}
