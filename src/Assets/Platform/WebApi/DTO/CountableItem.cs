namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// An amount of an item, e.g. 500 of "coins".
    /// </summary>
    public class CountableItem
    {
        public string ItemId { get; set; }

        public decimal Amount { get; set; }
    }
}
