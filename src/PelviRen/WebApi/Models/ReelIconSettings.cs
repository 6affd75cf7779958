namespace PelviRen.WebApi.Models
{
    /// <summary>
    /// One reel icon: its name is a SymbolType name; Payout2 and Payout3 are the multipliers of a
    /// pair and of three alike.
    /// </summary>
    public class ReelIconSettings
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }

        public double Payout2 { get; set; }

        public double Payout3 { get; set; }
    }
}
