namespace Assets.Platform.WebApi.DTO
{
    public class LoginResopnce
    {
        /// <summary>
        /// Kept on the device to log in as the same guest next time.
        /// </summary>
        public string GuestToken { get; set; }

        /// <summary>
        /// The bearer token of the authorised requests.
        /// </summary>
        public string AccessToken { get; set; }
    }
}
