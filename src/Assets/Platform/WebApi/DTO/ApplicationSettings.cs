namespace Assets.Platform.WebApi.DTO
{
    public class ApplicationSettings
    {
        /// <summary>
        /// Items with this label are leaderboard prizes.
        /// </summary>
        public string LeaderboardPrizeLabelId { get; set; }
    }
}
