/*
 * Keeps the client's login credentials as static state: GuestToken, FbUserId and RefreshToken are
 * read and written straight through PlayerPrefs, so they outlive the session, while the access
 * token lives only in a static field for the running process. Assigning AccessToken also rebuilds
 * AuthHeaders, so AuthHeaders stays null until the first assignment.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Assets.Platform.WebApi.Core
{
    public class AuthData
    {
        public static string _accessToken;

        public AuthData()
        {
        }

        public static string GuestToken
        {
            get
            {
                return PlayerPrefs.GetString("GuestToken", null);
            }
            set
            {
                PlayerPrefs.SetString("GuestToken", value);
            }
        }
        public static long? FbUserId
        {
            get
            {
                string fbUserId = PlayerPrefs.GetString("FbUserId", null);
                if (string.IsNullOrEmpty(fbUserId))
                {
                    return null;
                }
                // An absent or empty key yields null, but a stored value that is not a valid long
                // makes long.Parse throw here.
                return long.Parse(fbUserId);
            }
            set
            {
                PlayerPrefs.SetString("FbUserId", value.HasValue? value.Value.ToString() : null);
            }
        }
        public static string AccessToken
        {
            get
            {
                return _accessToken;
            }
            set
            {
                _accessToken = value;
                // A new dictionary is built on each assignment, so anyone holding the old
                // AuthHeaders keeps the previous token; a null token gives "Bearer " with nothing
                // after it.
                AuthHeaders = new Dictionary<string, string>()
                {
                    {"authorization", "Bearer " + _accessToken },
                    {"Content-Type", "application/json"},
                    {"Accept", "application/json"}
                };
            }
        }
        public static Dictionary<string, string> AuthHeaders { get; private set; }
        public static string RefreshToken
        {
            get
            {
                return PlayerPrefs.GetString("RefreshToken", null);
            }
            set
            {
                PlayerPrefs.SetString("RefreshToken", value);
            }
        }
    }
}
