/*
 * Fetches the application settings once and caches them for later calls, while each update check
 * sends a new request and passes its result through to the caller.
 */
using Assets.Platform.Common;
using Assets.Platform.WebApi.DTO;
using System;

namespace Assets.Platform.WebApi {
    public class ApplicationService : SafeServerWebApi<ApplicationService> {
        private ApplicationSettings _settings;

        public ApplicationService() {

        }

        public void GetSettings(Action<ApplicationSettings> callback) {
            // The cache fills only when the first response arrives, so calls made before then each
            // send their own request.
            if (_settings == null) {
                SafeRequestAuth<ApplicationSettings>("application/settings", (settings) => {
                    _settings = settings;
                    callback(settings);
                }, null);
            } else
                callback(_settings);
        }

        public void CheckForUpdates(Action<UpdateInfoViewModel> callback) {
            SafeRequest<UpdateInfoViewModel>("application/CheckForUpdates", (updateInfo) => {
                callback(updateInfo);
            }, null);
        }
    }
}
