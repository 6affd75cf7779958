namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// Ever is an all-time board; the others are timed contests.
    /// </summary>
    public enum Period
    {
        Ever,
        Day,
        Week,
        Month
    }
}
