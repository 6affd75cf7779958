namespace Assets.Platform.WebApi.DTO.MiniGames
{
    /// <summary>
    /// A step of the Catch The Light prize ladder: the prize and the lamp speed while aiming for it.
    /// </summary>
    public class CatchTheLightPrize
    {
        public long Amount { get; set; }

        public float Speed { get; set; }
    }
}
