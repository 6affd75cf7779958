namespace Assets.WebApi.Models.Match
{
    public class StartMatchResponse
    {
        public string MatchId { get; set; }

        /// <summary>
        /// The coins won so far in the player's running match, as text.
        /// </summary>
        public string RunningWinCoins { get; set; }
    }
}
