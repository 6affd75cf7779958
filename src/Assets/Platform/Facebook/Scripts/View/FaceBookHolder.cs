/*
 * Shows and hides the connect-to-Facebook popup in response to FaceBook events and tells its owner
 * when to dim the screen behind it. A show request raises OnNeedShowHideDimmLayer(true) and then
 * activates the popup. A close button press or a successful login animates the popup out, and only
 * when that animation ends is OnNeedShowHideDimmLayer(false) raised.
 */
using Assets.Platform.Common;
using Assets.Platform.InGameSettings.Scripts.View;
using Assets.Platform.SimpleSound.Scripts;
using Assets.Platform.WebApi.Core;
using Facebook.Unity;
using System;
using UnityEngine;



namespace Assets.Platform.Facebook.Scripts.View
{
    public class FaceBookHolder : MonoBehaviour
    {
        [SerializeField]
        private ConnectToFBPopup connectToFbPopup;

        public event Action<bool> OnNeedShowHideDimmLayer;

        // Use this for initialization
        void Start()
        {           
            // Removed in OnDestroy, so the singleton lets a destroyed holder go.
            FaceBook.Instance.OnLoginSuccessEvent += Instance_OnLoginSuccessEventHandler;
            FaceBook.Instance.OnNeedShowConnectToFaceBookPopupEvent += Instance_OnNeedShowConnectToFaceBookPopupEventHandler;

            Debug.Log("PlatFaceBookCanvas Start");
        }

        void OnDestroy()
        {
            FaceBook.Instance.OnLoginSuccessEvent -= Instance_OnLoginSuccessEventHandler;
            FaceBook.Instance.OnNeedShowConnectToFaceBookPopupEvent -= Instance_OnNeedShowConnectToFaceBookPopupEventHandler;
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Plays the tap sound before closing; the login success path closes without a sound.
        /// </summary>
        public void OnCloseConnectToFaceBookPopupPressed()
        {
            SimpleSoundHelper.Instance.PlayButtonTap();
            CloseConnectToFaceBookPopup();
        }

        private void Instance_OnLoginSuccessEventHandler(AccessToken accessToken)
        {
            CloseConnectToFaceBookPopup();
        }

        /// <summary>
        /// Only acts when the popup is active, so a login success while the popup is already closed
        /// neither animates anything nor touches the dim layer.
        /// </summary>
        private void CloseConnectToFaceBookPopup()
        {
            if (connectToFbPopup.gameObject.activeSelf)
            {
                connectToFbPopup.GetComponent<PopupGenericAnimation>().DisableWithAnimation(() =>
                 {
                     if (OnNeedShowHideDimmLayer != null)
                     {
                         OnNeedShowHideDimmLayer(false);
                     }
                 });
            }
        }

        private void Instance_OnNeedShowConnectToFaceBookPopupEventHandler()
        {
            print("ON NEED SHOW CONNECT TO FB POPUP!!!! this.transform.childCount=" + transform.childCount);
            if (OnNeedShowHideDimmLayer != null)
            {
                OnNeedShowHideDimmLayer(true);
            }

            // When the serialized reference is unset, the first child of this object is taken as
            // the popup, so the holder must then have at least one child that carries
            // ConnectToFBPopup.
            if (this.connectToFbPopup == null)
            {
                print("this.connectToFbPopup = NULL. manual set connectToFbPopup!");
                var child = transform.GetChild(0);
                print("child.name=" + child.name);
                // Kept as the popup, so that closing it finds it.
                this.connectToFbPopup = child.GetComponent<ConnectToFBPopup>();
                child.gameObject.SetActive(true);
            }
            else
            {
                print("normal set connectToFbPopup!");
                this.connectToFbPopup.gameObject.SetActive(true);
            }
        }
    }
}
