namespace Assets.WebApi.Models.Match
{
    /// <summary>
    /// A coin that left the board: what it cost and what it won.
    /// </summary>
    public class DropTokenData
    {
        public int TokenCost { get; set; }

        public int WinAmount { get; set; }
    }
}
