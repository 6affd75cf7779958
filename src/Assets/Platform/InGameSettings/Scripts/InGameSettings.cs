/*
 * Holds in-game settings in one lazily created object: a sound volume persisted in PlayerPrefs and
 * a cached user id. The volume is loaded on the first access to Instance and written back on every
 * set, using a PlayerPrefs key taken from the property's name, so reads and writes use the same
 * key. Views subscribe to its events to react to volume changes and to requests to show the
 * settings popup.
 */
using Assets.Platform.Facebook.Scripts;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using System;
using System.Linq.Expressions;
using UnityEngine;

namespace Assets.Platform.InGameSettings.Scripts
{
    public class InGameSettings
    {
        public delegate void FloatValueChangedEventHandler(float val);
        
        private static InGameSettings instance = null;

        private string userID = null;

        public event FloatValueChangedEventHandler OnSoundVolumeChangedEvent;
        public event EventHandler OnNeedShowInGameSettingsEvent;

        public static InGameSettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InGameSettings();

                    // The read uses the same expression-based key as the setter. The loaded value
                    // is assigned through the setter, which writes it back and raises the change
                    // event while no handler can be attached yet.
                    Expression<Func<float>> expression = () => instance.SoundVolume;
                    string fieldName = expression.GetPropertyName();//get field/property what need to find.

                    // Falls back to the field's default of 1 when nothing is stored.
                    instance.SoundVolume = PlayerPrefs.GetFloat(fieldName, instance.SoundVolume);
                    Debug.Log("PlayerPrefs. Get " + fieldName + "= " + instance.SoundVolume);
                }

                return instance;
            }
        }

		private InGameSettings()
		{
			
		}
		
        public void ShowInGameSettingsPopup()
        {
            if(OnNeedShowInGameSettingsEvent != null)
            {
                OnNeedShowInGameSettingsEvent(this, null);
            }
        }

        /// <summary>
        /// The first call fetches the profile and caches its UserId, and later calls answer at once
        /// from the cache. An empty id is not kept, so the next call asks again. The callback runs
        /// either immediately or when the profile arrives.
        /// </summary>
        public void GetUserId(Action<string> callback)
        {
            if (string.IsNullOrEmpty(userID))
            {
                Singleton<InGameSettingsUserService>.Instance.GetProfile(profile =>
                {
                    userID = profile.UserId;
                    callback(userID);
                });
            }
            else
            {
                callback(userID);
            }
        }

        /// <summary>
        /// Range is 0 to 1; SoundVolumeSlider writes the slider value divided by 100, so 75 becomes
        /// 0.75.
        /// </summary>
        private float soundVolume = 1f;
        public float SoundVolume
        {
            get
            {
                return soundVolume;
            }

            // Every set persists the value and notifies listeners, even when the value is
            // unchanged.
            set
            {
                soundVolume = value;

                Expression<Func<float>> expression = () => SoundVolume;
                string fieldName = expression.GetPropertyName();//get field/property what need to find.

                PlayerPrefs.SetFloat(fieldName, SoundVolume);
                Debug.Log("PlayerPrefs. Set " + fieldName + " = " + SoundVolume);

                if (OnSoundVolumeChangedEvent != null)
                {
                    OnSoundVolumeChangedEvent(SoundVolume);
                }
            }
        }
    }
}
