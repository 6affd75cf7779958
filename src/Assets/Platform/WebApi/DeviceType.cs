namespace Assets.Platform.WebApi
{
    /// <summary>
    /// Picks the image set the server gives out.
    /// </summary>
    public enum DeviceType
    {
        Phone,
        Tablet
    }
}
