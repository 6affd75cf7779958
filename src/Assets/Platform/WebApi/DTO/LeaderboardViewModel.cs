using System;
using System.Collections.Generic;

namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// A leaderboard with its top scores, the player's own score and the prizes by place.
    /// </summary>
    public class LeaderboardViewModel
    {
        private List<LeaderboardScoreViewModel> scores = new List<LeaderboardScoreViewModel>();
        private List<LeaderboardPrize> prizes = new List<LeaderboardPrize>();

        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public Period Period { get; set; }

        /// <summary>
        /// The end of a timed contest (UTC); none for Ever.
        /// </summary>
        public DateTime? EndDate { get; set; }

        public List<LeaderboardScoreViewModel> Scores
        {
            get { return scores; }
            set { scores = value ?? new List<LeaderboardScoreViewModel>(); }
        }

        public LeaderboardScoreViewModel UserScore { get; set; }

        /// <summary>
        /// Never null: a missing list reads as empty.
        /// </summary>
        public List<LeaderboardPrize> Prizes
        {
            get { return prizes; }
            set { prizes = value ?? new List<LeaderboardPrize>(); }
        }
    }
}
