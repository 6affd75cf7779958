/*
 * Settings popup that keeps a Facebook on/off slider and a volume slider in line with FaceBook and
 * InGameSettings. Each time it is enabled it reloads the current state. Moving the Facebook slider
 * to on starts a login, and moving it to off logs out. While a login or logout is in progress the
 * slider is locked, and after any result it unlocks three seconds later. A tap that does not move
 * the slider flips it to the other end.
 */
using Assets.Platform.Common;
using Assets.Platform.Facebook.Scripts;
using Assets.Platform.WebApi.Core;
using Facebook.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.InGameSettings.Scripts.View
{
    public class InGameSettingsPopup : MonoBehaviour
    {
        [SerializeField]
        private Slider soundVolumeSlider;
        [SerializeField]
        private Slider fbSlider;
        [SerializeField]
        private Text versionText;
        [SerializeField]
        private Text userIdText;

        /// <summary>
        /// Id of the pending unlock call; it is cancelled before a new one is scheduled, so only
        /// the latest unlock runs.
        /// </summary>
        private int delayCallId;     
        /// <summary>
        /// Slider value at mouse down. The starting value of -1 lies outside the 0 and 1 this
        /// slider is set to, so a mouse up with no recorded press never counts as a tap.
        /// </summary>
        private float fbSliderPreviousVal = -1f;

		// Use this for initialization
		void Start()
        {
            FaceBook.Instance.OnLoginSuccessEvent += Instance_OnFaceBookLoginSuccessEventHandler;
            FaceBook.Instance.OnLoginFailedEvent += Instance_OnFaceBookLoginFailedEventHandler;
            FaceBook.Instance.OnLogoutSuccessEvent += Instance_OnLogoutSuccessEventHandler;
        }

        void OnDestroy()
        {
            FaceBook.Instance.OnLoginSuccessEvent -= Instance_OnFaceBookLoginSuccessEventHandler;
            FaceBook.Instance.OnLoginFailedEvent -= Instance_OnFaceBookLoginFailedEventHandler;
            FaceBook.Instance.OnLogoutSuccessEvent -= Instance_OnLogoutSuccessEventHandler;
        }
      
        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// Runs each time the popup is shown, so it reflects logins or logouts made elsewhere. The
        /// 0 to 1 volume maps to the 0 to 100 slider, so 0.4 shows as 40.
        /// </summary>
        private void OnEnable()
        {
            if (FaceBook.Instance.IsLoggedIn)
            {
                fbSlider.value = 1f;
            }
            else
            {
                fbSlider.value = 0f;
            }
            // Set after the value, so the slider ends up unlocked even if a value-change handler
            // locked it.
            fbSlider.interactable = true;
            soundVolumeSlider.value = InGameSettings.Instance.SoundVolume * 100;
            versionText.text = "V" + Application.version;

            InGameSettings.Instance.GetUserId((userId) =>
            {
                userIdText.text = "UserID: " + userId;
            });
        }

        public void OnFBSliderChanged()
        {
            // A value within 0.01 of 1 counts as on, and anything else counts as off; off only
            // acts when a session exists.
            if (Math.Abs(fbSlider.value - 1) < 0.01)
            {
                fbSlider.interactable = false;
                if (!FaceBook.Instance.IsLoggedIn)
                {                    					
                    FaceBook.Instance.Login(new System.Collections.Generic.List<FaceBookPermission>() { FaceBookPermission.public_profile, FaceBookPermission.email, FaceBookPermission.user_friends });
                }
            }
            else
            {
                if (FaceBook.Instance.IsLoggedIn)
                {
                    fbSlider.interactable = false;
                    FaceBook.Instance.LogOut();
                }         
            }
        }
      
        public void OnFBSliderMouseDown()
        {
            if (fbSlider.interactable)
            {
                fbSliderPreviousVal = fbSlider.value;
            }
        }
        /// <summary>
        /// Flips a slider that the press did not move, so 1 becomes 0 and 0 becomes 1. The stored
        /// value is updated so that a repeated mouse up does not flip it back.
        /// </summary>
        public void OnFBSliderMouseUp()
        {
            if (fbSlider.interactable && fbSliderPreviousVal == fbSlider.value)
            {
                fbSlider.value = fbSlider.value > 0.5f ? 0f : 1f;
                fbSliderPreviousVal = fbSlider.value;
            }
        }
        /// <summary>
        /// A failed login puts the slider back to off before the delayed unlock.
        /// </summary>
        private void Instance_OnFaceBookLoginFailedEventHandler()
        {
            fbSlider.value = 0f;
            EnableSliderWithDelay();
        }

        private void Instance_OnFaceBookLoginSuccessEventHandler(AccessToken accessToken)
        {
            EnableSliderWithDelay();
        }

        private void Instance_OnLogoutSuccessEventHandler()
        {
            EnableSliderWithDelay();
        }

        /// <summary>
        /// Locks at once, drops any earlier pending unlock and schedules a new one 3 seconds out;
        /// two results 1 second apart therefore unlock 3 seconds after the second one.
        /// </summary>
        private void EnableSliderWithDelay()
        {
            fbSlider.interactable = false;
            DelayCall.Cancel(delayCallId);

            delayCallId = DelayCall.Invoke(() =>
            {
                fbSlider.interactable = true;
            }, 3f);
        }
    }
}
