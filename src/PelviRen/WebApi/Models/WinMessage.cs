namespace PelviRen.WebApi.Models
{
    /// <summary>
    /// A win message for wins whose percent of the bet lies between Low and High, both inclusive; a
    /// missing bound is open. Id names an EndRoundDialogType.
    /// </summary>
    public class WinMessage
    {
        public string Id { get; set; }

        public int? Low { get; set; }

        public int? High { get; set; }
    }
}
