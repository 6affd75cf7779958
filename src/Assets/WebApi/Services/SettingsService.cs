using System;
using System.Collections.Generic;
using Assets.Platform.WebApi;
using PelviRen.WebApi.Models;

namespace Assets.WebApi.Services
{
    /// <summary>
    /// The game's configuration from the server; each call answers once.
    /// </summary>
    public class SettingsService : SafeServerWebApi<SettingsService>
    {
        /// <summary>
        /// The lighting animation, as its JSON text.
        /// </summary>
        public void GetLightingAnimation(Action<string> callback)
        {
            SafeRequestAuth<LightingAnimationModel>("settings/lightingAnimation", model => callback(model.json));
        }

        /// <summary>
        /// Feature name to property name to value.
        /// </summary>
        public void GetFeatures(Action<Dictionary<string, Dictionary<string, object>>> callback)
        {
            SafeRequestAuth("settings/features", callback);
        }

        public void GetLocations(Action<LocationConfig[]> callback)
        {
            SafeRequestAuth("settings/locations", callback);
        }

        public void GetWinMessages(Action<WinMessage[]> callback)
        {
            SafeRequestAuth("settings/winMessages", callback);
        }
    }
}
