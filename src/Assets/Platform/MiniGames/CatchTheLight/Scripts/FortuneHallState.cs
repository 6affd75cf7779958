namespace Assets.Platform.MiniGames.CatchTheLight.Scripts
{
    /// <summary>
    /// A session: waiting for START, lamps rolling, over.
    /// </summary>
    public enum FortuneHallState
    {
        Idle,
        Started,
        Finished
    }
}
