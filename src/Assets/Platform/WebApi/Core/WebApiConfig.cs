namespace Assets.Platform.WebApi.Core
{
    /// <summary>
    /// Server addresses from the AppModeSettings resource: the dev link in dev mode, the prod link
    /// otherwise.
    /// </summary>
    public class WebApiConfig
    {
        private static WebApiConfig instance;

        public static WebApiConfig Instance
        {
            get { return instance ?? (instance = new WebApiConfig()); }
        }

        public string ServerUrl
        {
            get
            {
                var settings = AppMode.Instance.Settings;
                return settings.IsDevMode ? settings.DevModeLink : settings.ProdModeLink;
            }
        }

        /// <summary>
        /// Answers the caller's public address as plain text.
        /// </summary>
        public string IpUrl
        {
            get { return ServerUrl + "ip"; }
        }
    }
}
