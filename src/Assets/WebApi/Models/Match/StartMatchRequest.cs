namespace Assets.WebApi.Models.Match
{
    public class StartMatchRequest
    {
        public string Location { get; set; }

        /// <summary>
        /// The coin denomination.
        /// </summary>
        public int Price { get; set; }

        /// <summary>
        /// The coins bought for the match.
        /// </summary>
        public int Tokens { get; set; }
    }
}
