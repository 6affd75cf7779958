namespace Assets.Platform.WebApi.DTO
{
    public class LeaderboardScoreViewModel
    {
        /// <summary>
        /// The place, from 1.
        /// </summary>
        public int Position { get; set; }

        public decimal Score { get; set; }

        public string UserId { get; set; }

        public string UserName { get; set; }

        /// <summary>
        /// The avatar image's address.
        /// </summary>
        public string UserAvatar { get; set; }
    }
}
