/*
 * Holds a Facebook access token with its user id, expiry and permissions, validated on
 * construction, and serializes it to JSON under the key names defined in LoginResult.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    using System;
    using System.Collections.Generic;
    using Facebook.MiniJSON;

    public class AccessToken
    {
        public AccessToken(
            string tokenString,
            string userId,
            DateTime expirationTime,
            IEnumerable<string> permissions)
        {
            // Empty strings are rejected the same as null, both with ArgumentNullException.
            if (String.IsNullOrEmpty(tokenString))
            {
                throw new ArgumentNullException("tokenString");
            }

            if (string.IsNullOrEmpty(userId))
            {
                throw new ArgumentNullException("userId");
            }

            // DateTime.MinValue counts as unassigned, since it is the default value of a DateTime.
            if (expirationTime == DateTime.MinValue)
            {
                throw new ArgumentException("Expiration time is unassigned");
            }

            // Only null is rejected; an empty permission list is allowed.
            if (permissions == null)
            {
                throw new ArgumentNullException("permissions");
            }

            this.TokenString = tokenString;
            this.ExpirationTime = expirationTime;
            this.Permissions = permissions;
            this.UserId = userId;
        }

        /// <summary>
        /// Static, and settable only inside the assembly.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; internal set; }

        public DateTime ExpirationTime { get; internal set; }

        public IEnumerable<string> Permissions { get; internal set; }

        public string UserId { get; internal set; }


        internal string ToJson()
        {
            // Every value is a string: permissions are comma-joined, e.g. ["email",
            // "public_profile"] becomes "email,public_profile", and the expiry is written as
            // Utilities.TotalSeconds of ExpirationTime.
            return Json.Serialize(
                new Dictionary<string, string>
                {
                    { LoginResult.PermissionsKey, string.Join(",", this.Permissions.ToArray()) },
                    { LoginResult.ExpirationTimestampKey, Utilities.TotalSeconds(this.ExpirationTime).ToString() },
                    { LoginResult.AccessTokenKey, this.TokenString },
                    { LoginResult.UserIdKey, this.UserId },
                });
        }
    }
}
