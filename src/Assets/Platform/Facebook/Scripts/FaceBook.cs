/*
 * Wraps the Facebook Unity SDK as one shared object and turns its callbacks into events for the
 * UI. Init starts the SDK; once the SDK reports it is ready, InitCallback raises
 * OnInitSuccessEvent and, if a session already exists, follows the same success path as Login. A
 * successful login waits half a second, raises OnLoginSuccessEvent with the token, then asks the
 * Graph API for the user's name and raises OnFBUserDataSuccessEvent. LogOut polls each frame until
 * the SDK reports no session and then raises OnLogoutSuccessEvent. All login state lives in the
 * SDK, and the properties only read it back.
 */
using Assets.Platform.Common;
using Assets.Platform.WebApi.Core;
using Facebook.MiniJSON;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Platform.Facebook.Scripts
{
    public class FaceBook : Singleton<FaceBook>
    {
        public delegate void FBLoginSuccessHandler(AccessToken accessToken);
        public delegate void FBUserDataSuccessHandler(FaceBookUserData faceBookUserData);

        public event Action OnNeedShowConnectToFaceBookPopupEvent;
        public event Action OnInitSuccessEvent;
        public event FBLoginSuccessHandler OnLoginSuccessEvent;
        public event Action OnLoginFailedEvent;
        public event Action OnLogoutSuccessEvent;
        public event FBUserDataSuccessHandler OnFBUserDataSuccessEvent;

        public FaceBook()
        {
          
        }

        /// <summary>
        /// The event is raised before the init check and regardless of its result; an uninitialized
        /// SDK is only logged, and Login will then refuse to run.
        /// </summary>
        public void ShowConnectToFaceBookPopup()
        {
            if (OnNeedShowConnectToFaceBookPopupEvent != null)
            {
                OnNeedShowConnectToFaceBookPopupEvent();
            }

            if (!IsInited)
            {
                Debug.LogError("ShowConnectToFaceBookPopup. FaceBook is not inited!!!");
            }
        }

        /// <summary>
        /// A repeated call does not initialize the SDK again: it only sends ActivateApp, and
        /// InitCallback does not run, so OnInitSuccessEvent is not raised a second time.
        /// </summary>
        public void Init()
        {
            if (!FB.IsInitialized)
            {
                Debug.Log("FaceBook INIT...");
                FB.Init(InitCallback, OnHideUnity);
            }
            else
            {
                Debug.Log("FaceBook already Initialized...");
                FB.ActivateApp();
            }
        }

        /// <summary>
        /// Runs when FB.Init finishes. OnInitSuccessEvent fires first, and then any session the SDK
        /// restored goes through OnLoginSuccess, so listeners get OnLoginSuccessEvent without the
        /// user pressing login.
        /// </summary>
        private void InitCallback()
        {
            if (IsInited)
            {
                Debug.Log("FB is inited!");
                FB.ActivateApp();

                if (OnInitSuccessEvent != null)
                {
                    OnInitSuccessEvent();
                }

                Debug.Log("FB.IsLoggedIn = " + FB.IsLoggedIn);
                if (FB.IsLoggedIn)
                {
                    OnLoginSuccess();
                }
            }
            else
            {
                Debug.LogError("FB Failed to Initialize the Facebook SDK");
            }
        }

        /// <summary>
        /// SDK callback for when its own UI covers the game: a time scale of 0 freezes scaled time
        /// while the game is hidden, and 1 resumes it at normal speed.
        /// </summary>
        private void OnHideUnity(bool isGameShown)
        {
            if (!isGameShown)
            {
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = 1;
            }
            Debug.Log("OnHideUnity. isGameShown=" + isGameShown);
        }
        
        /// <summary>
        /// When the SDK is not initialized this only logs; no failure event is raised, so a caller
        /// waiting for one gets none.
        /// </summary>
        public void Login(List<FaceBookPermission> fbPermissions)
        {
            if (IsInited)
            {
                // Each permission is sent by its enum name, e.g. FaceBookPermission.user_friends
                // becomes the string "user_friends".
                List<string> permissions = fbPermissions.Select(i => i.ToString()).ToList();
                FB.LogInWithReadPermissions(permissions, result =>
               {
                   // The result object is not inspected; any outcome that leaves no session,
                   // cancelled or failed, raises OnLoginFailedEvent.
                   if (FB.IsLoggedIn)
                   {
                       OnLoginSuccess();
                   }
                   else
                   {
                       Debug.Log("FB User cancelled login");

                       if (OnLoginFailedEvent != null)
                       {
                           OnLoginFailedEvent();
                       }
                   }
               });
            }
            else
            {
                Debug.LogError("FaceBook not inited!!! Login can't be processed!!!!");
            }
        }

        /// <summary>
        /// Checks the session again because it is also reached from InitCallback; without a session
        /// it raises OnLoginFailedEvent instead.
        /// </summary>
        private void OnLoginSuccess()
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("FB Login successed!!!");

                // Captured now, so listeners receive the token that existed at login even if the
                // SDK's current token changes during the delay.
                AccessToken aToken = AccessToken.CurrentAccessToken;

                Debug.Log("FB current access token's UserID: " + aToken.UserId + " aToken.ExpirationTime=" + aToken.ExpirationTime);
                Debug.Log("Permissions: ");
                foreach (string perm in aToken.Permissions)
                {
                    Debug.Log(perm);
                }

                // Listeners hear of the login 0.5 seconds later, and the user info request starts
                // only after they have run.
                LeanTween.delayedCall(0.5f, () =>
                {
                    if (this.OnLoginSuccessEvent != null)
                    {
                        this.OnLoginSuccessEvent(aToken);
                    }

                    GetCurrentUserInfo();
                });
            }
            else
            {
                Debug.LogError("Something wrong with FB Login !!!");

                if (OnLoginFailedEvent != null)
                {
                    OnLoginFailedEvent();
                }
            }
        }

        /// <summary>
        /// Without a session this returns at once, and OnLogoutSuccessEvent is not raised.
        /// </summary>
        public void LogOut()
        {
            if (FB.IsLoggedIn)
            {
                FB.LogOut();
                Debug.Log("FB LogOut current user! FB.IsLoggedIn=" + FB.IsLoggedIn);

                // FB.IsLoggedIn can still read true right after FB.LogOut, so the event is raised
                // from a coroutine that waits for it to turn false.
                StartCoroutine(this.WaitForFaceBookLogOut());
            }
        }
        
        /// <summary>
        /// Checks once per frame, at the end of the frame; as long as the session stays, the loop
        /// keeps waiting and the event is not raised.
        /// </summary>
        private IEnumerator WaitForFaceBookLogOut()
        {
            while (FB.IsLoggedIn)
            {
                Debug.Log("COROUTINE WaitForFaceBookLogOut FB.IsLoggedIn=" + FB.IsLoggedIn);
                yield return new WaitForEndOfFrame();
            }

            Debug.Log("COROUTINE WaitForFaceBookLogOut FINISH! FB.IsLoggedIn=" + FB.IsLoggedIn);

            if (OnLogoutSuccessEvent != null)
            {
                OnLogoutSuccessEvent();
            }
        }

        /// <summary>
        /// Title and description are left empty and no image is passed. A cancelled share is logged
        /// the same way as an error, and a successful share may or may not carry a post id. new Uri
        /// throws when the link is not an absolute URI.
        /// </summary>
        public void ShareLink(string link)
        {
            FB.ShareLink(new Uri(link), string.Empty, string.Empty, null, result =>
            {
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                {
                    Debug.Log("FB ShareLink Error: " + result.Error);
                }
                else if (!string.IsNullOrEmpty(result.PostId))
                {
                    Debug.Log("FB ShareLink success! PostId=" + result.PostId);
                }
                else
                {
                    Debug.Log("FB ShareLink success!");
                }
            });
        }

        /// <summary>
        /// Asks the Graph API for first name, full name and email. Only the first name and the
        /// token's user id reach OnFBUserDataSuccessEvent. The email is only logged and reads
        /// "not_set" when the response has no email field. An error or a lost session ends with a
        /// log and no event.
        /// </summary>
        public void GetCurrentUserInfo()
        {
            FB.API("/me?fields=first_name,name,email", HttpMethod.GET, result =>
            {
                if (result.Error != null)
                {
                    Debug.Log("FB Error Response:\n" + result.Error);
                }
                else if (!FB.IsLoggedIn)
                {
                    Debug.Log("FB Login cancelled by Player");
                }
                else
                {
                    IDictionary dict = Json.Deserialize(result.RawResult) as IDictionary;
                    string fbfirstname = dict["first_name"].ToString();
                    string fbname = dict["name"].ToString();
                    string fbEmail = dict.Contains("email") ? dict["email"].ToString() : "not_set";
                    Debug.Log("<color=orange>fbname: " + fbname + " fbfirstname: " + fbfirstname + " email=" + fbEmail + "</color>");  

                    if (OnFBUserDataSuccessEvent != null)
                    {
                        var currentAccessToken = AccessToken.CurrentAccessToken;
                        OnFBUserDataSuccessEvent(new FaceBookUserData() { UserName = fbfirstname, Id = currentAccessToken.UserId });
                    }
                }
            });
        }
        

        public bool IsInited
        {
            get
            {
                return FB.IsInitialized;
            }
        }

        public bool IsLoggedIn
        {
            get
            {
                return FB.IsLoggedIn;
            }
        }

        public AccessToken CurrentAccessToken
        {
            get
            {
                return AccessToken.CurrentAccessToken;
            }
        }
    }

    /// <summary>
    /// Plain data passed with OnFBUserDataSuccessEvent: Id is the access token's user id, and
    /// UserName holds the first name, not the full name.
    /// </summary>
    public class FaceBookUserData
    {
        public string Id { get; set; }
        public string UserName { get; set; }
    }
}
