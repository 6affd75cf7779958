namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// Amount of the item ItemId for Place; place 0 is the prize of every place past the list.
    /// </summary>
    public class LeaderboardPrize
    {
        public int Place { get; set; }

        public string ItemId { get; set; }

        public decimal Amount { get; set; }

        public string ImageId { get; set; }
    }
}
