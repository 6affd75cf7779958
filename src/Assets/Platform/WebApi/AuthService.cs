/*
 * Logs the player in by building a request from the stored guest token, the current Facebook
 * access token, device details and the public IP, then stores the tokens the server returns. The
 * IP is fetched from a configured URL and reused afterwards. Login's callback runs only after both
 * the IP lookup and the login request have called back.
 */
using Assets.Platform.WebApi.Core;
using Assets.Platform.WebApi.DTO;
using Facebook.Unity;
using System;
using UnityEngine;

namespace Assets.Platform.WebApi {
    public class AuthService : SafeServerWebApi<AuthService> {
        private string _ip;

        public AuthService() {
        }

        private void Login(LoginRequest loginData, Action<LoginResopnce> callback) {
            SafeRequest<LoginResopnce, LoginRequest>("auth/login", loginData, callback, null);
        }


        public void FacebookLogout(Action callback = null) {
            SafeRequestAuth("auth/FacebookLogout", callback, null);
        }

        public void Login(Action callback) {
            GetIp((ip) => {
                var loginData = new LoginRequest() {
                    GuestToken = AuthData.GuestToken,
                    FbAccessToken = AccessToken.CurrentAccessToken?.TokenString,

                    DeviceInfo = new DeviceInfo() {
                        DeviceModel = SystemInfo.deviceModel,
                        OperatingSystem = SystemInfo.operatingSystem,
                        DeviceIdentifier = SystemInfo.deviceUniqueIdentifier,
                        IPAddress = ip,
                    }
                };

                Login(loginData, (auth) => {
                    // Both stored tokens are replaced before the caller's callback runs, so code
                    // in that callback already sees the new tokens.
                    AuthData.GuestToken = auth.GuestToken;
                    AuthData.AccessToken = auth.AccessToken;

                    callback();
                });
            });
        }

        private void GetIp(Action<string> action) {
            // An empty IP result is treated like no result, so the next call fetches it again.
            if (!string.IsNullOrEmpty(_ip)) {
                action(_ip);
                return;
            }

            HttpProxy.Instance.Get(WebApiConfig.Instance.IpUrl, ip => {
                _ip = ip;
                action(_ip);
            }, null, null);
        }
    }
}
