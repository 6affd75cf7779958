/*
 * Opens the in-game settings popup when InGameSettings requests it and closes it from a button,
 * telling its owner to dim or undim the screen. Opening activates the popup and then asks for the
 * dim layer. Closing plays a tap sound, animates the popup out, and asks to remove the dim layer
 * only when the animation finishes.
 */
using Assets.Platform.Common;
using Assets.Platform.SimpleSound.Scripts;
using System;
using UnityEngine;

namespace Assets.Platform.InGameSettings.Scripts.View
{
    public class InGameSettingsHolder : MonoBehaviour
    {
        [SerializeField]
        private InGameSettingsPopup inGameSettingsPopup;

        public event Action<bool> OnNeedShowHideDimmLayer;

        // Use this for initialization
        void Start()
        {          
            // Unsubscribed in OnDestroy, so the static settings instance lets a destroyed holder go.
            InGameSettings.Instance.OnNeedShowInGameSettingsEvent += Instance_OnNeedShowInGameSettingsEventHandler;
        }

        void OnDestroy()
        {
            InGameSettings.Instance.OnNeedShowInGameSettingsEvent -= Instance_OnNeedShowInGameSettingsEventHandler;
        }
       
        private void Instance_OnNeedShowInGameSettingsEventHandler(object sender, EventArgs e)
        {
            inGameSettingsPopup.gameObject.SetActive(true);

            if (OnNeedShowHideDimmLayer != null)
            {
                OnNeedShowHideDimmLayer(true);
            }
        }

        /// <summary>
        /// The popup must carry PopupGenericAnimation, because the GetComponent result is used
        /// without a check.
        /// </summary>
        public void OnCloseInGameSettingsPopup()
        {
            SimpleSoundHelper.Instance.PlayButtonTap();

            inGameSettingsPopup.GetComponent<PopupGenericAnimation>().DisableWithAnimation(() =>
            {
                if (OnNeedShowHideDimmLayer != null)
                {
                    OnNeedShowHideDimmLayer(false);
                }
            });
        }


        // Update is called once per frame
        void Update()
        {

        }
    }
}
