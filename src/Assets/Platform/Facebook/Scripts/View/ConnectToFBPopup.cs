/*
 * Popup view whose login button asks FaceBook to log in with public profile, email and friends
 * read permissions; FaceBookHolder uses the required PopupGenericAnimation to animate it closed.
 */
using Assets.Platform.Common;
using Assets.Platform.WebApi.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Platform.Facebook.Scripts.View
{
    [RequireComponent(typeof(PopupGenericAnimation))]
    public class ConnectToFBPopup : MonoBehaviour
    {

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void OnLoginPressed()
        {
            FaceBook.Instance.Login(new List<FaceBookPermission>() { FaceBookPermission.public_profile, FaceBookPermission.email, FaceBookPermission.user_friends });
        }
    }
}
