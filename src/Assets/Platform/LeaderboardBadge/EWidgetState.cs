namespace Assets.Platform.LeaderboardBadge
{
    /// <summary>
    /// What the badge shows: the player's place or the contest's time left.
    /// </summary>
    public enum EWidgetState
    {
        place,
        timer
    }
}
