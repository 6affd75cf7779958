/*
 * Connects a serialized notice object and a retry button to the ConnectionManager singleton. Awake
 * hides the notice, wires the button and subscribes to Changed, and the handler then shows the
 * notice exactly while the reported status has HTTP errors. OnDestroy removes the subscription.
 */
using System;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Platform.ConnectionIssues.Sources
{
    /// <summary>
    /// Shows the no-connection notice while requests fail; its button retries them.
    /// </summary>
    public class NoConnectionHolder : MonoBehaviour
    {
        [SerializeField] private GameObject notice;
        [SerializeField] private Button tryAgainButton;

        private void Awake()
        {
            // The notice stays hidden until the first Changed event reports errors.
            notice.SetActive(false);
            tryAgainButton.onClick.AddListener(OnTryAgainPressed);
            Singleton<ConnectionManager>.Instance.Changed += ConnectionManager_Changed;
        }

        private void OnDestroy()
        {
            // Without this, the singleton would keep a reference to this destroyed holder and keep
            // calling its handler.
            Singleton<ConnectionManager>.Instance.Changed -= ConnectionManager_Changed;
        }

        private void ConnectionManager_Changed(object sender, ConnectionStatusEventArgs e)
        {
            notice.SetActive(e.IsHTTPErrors);
        }

        public void OnTryAgainPressed()
        {
            Singleton<ConnectionManager>.Instance.TryAgain();
        }
    }
}
