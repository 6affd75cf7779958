namespace Assets.Platform.WebApi.DTO
{
    /// <summary>
    /// A guest logs in with its GuestToken (none the first time); a Facebook token links the
    /// Facebook user to the player.
    /// </summary>
    public class LoginRequest
    {
        public string GuestToken { get; set; }

        public string FbAccessToken { get; set; }

        public DeviceInfo DeviceInfo { get; set; }
    }
}
