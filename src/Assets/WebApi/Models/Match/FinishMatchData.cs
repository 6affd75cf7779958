/*
 * Carries only a match's string Id, with no checks.
 */
namespace Assets.WebApi.Models.Match
{
    public class FinishMatchData
    {
        public string MatchId { get; set; }
    }
}
