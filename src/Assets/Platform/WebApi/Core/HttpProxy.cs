/*
 * Sends HTTP GET and POST requests through Unity's WWW class and hands the response body or error
 * text to caller callbacks. ComputeHeaders gives each request JSON content headers plus client
 * version and platform headers. A coroutine then waits for completion and lets ForceUpdateManager
 * inspect the response. It logs the URL with its parsed status code and routes to the success or
 * error callback. The status code is parsed from the STATUS response header and is used only in
 * that log line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;


using Assets.Platform.ForceUpdate;

using UnityEngine;
using UnityEngine.Networking;

namespace Assets.Platform.WebApi.Core
{
    public class HttpProxy : Singleton<HttpProxy>
    {
        protected HttpProxy() {}
        /// <summary>
        /// Built once, on the first call that passes no headers, then shared by all later calls
        /// without headers.
        /// </summary>
        Dictionary<string, string> _defaultHeaders;
        private Dictionary<string, string> ComputeHeaders(Dictionary<string, string> headers)
        {
            if (headers == null)
            {
                if(_defaultHeaders == null)
                {
                    _defaultHeaders = new Dictionary<string, string>()
                    {
                        {"Content-Type", "application/json"},
                        {"Accept", "application/json"},
                        {"Client-Version", Application.version },
                        {"Client-Platform", Application.platform.ToString() },
                    };
                }
                
                return _defaultHeaders;
            }
            // A caller-supplied dictionary is changed in place, so passing the shared
            // AuthData.AuthHeaders adds these two keys to it.
            headers["Client-Version"] = Application.version;
            headers["Client-Platform"] = Application.platform.ToString();
            return headers;
        }
        public void Get(string url, Action<string> callback, Action<string> error = null, Dictionary<string, string> headers = null)
        {
            WWW www = new WWW(url, null, ComputeHeaders(headers));
            StartCoroutine(WaitForRequest(www, callback, error));
           
        }

        public void Post(string url, string data, Action<string> callback, Action<string> error = null, Dictionary<string, string> headers = null)
        {
            WWW www = new WWW(url, Encoding.UTF8.GetBytes(data), ComputeHeaders(headers));
            StartCoroutine(WaitForRequest(www, callback, error));
        }

        /// <summary>
        /// The WWW request starts on construction, but no coroutine waits on it, so no result or
        /// error reaches the caller.
        /// </summary>
        public void Post(string url, string data, Dictionary<string, string> headers = null)
        {
            WWW www = new WWW(url, Encoding.UTF8.GetBytes(data), ComputeHeaders(headers));
        }

        private IEnumerator WaitForRequest(WWW www, Action<string> callback, Action<string> error)
        {
            yield return www;
            bool isForceUpdate = ForceUpdateManager.Instance.CheckForUpdate(www);
            Debug.Log((www.url +" CODE:"+ getResponseCode(www) + " isDone=" + www.isDone + " bytesDownloaded=" + www.bytesDownloaded + " isForceUpdateHeader="+ isForceUpdate).ToColorBlack());
            if (www.error == null || isForceUpdate)
            {
                callback(www.text);
                www.Dispose();
            }
            else
            {
                Debug.LogError("'" + www.url + "' >> " + www.error);
                if (error != null)
                {
                    error(www.error);
                }
                www.Dispose();
            }
        }

        int getResponseCode(WWW request)
        {
            var responseCode = 0;
            if (request.responseHeaders == null)
            {
                Debug.LogError("no response headers.");
            }
            else
            {
                if(!request.responseHeaders.ContainsKey("STATUS"))
                    Debug.LogError("response headers has no STATUS.");
                else
                    responseCode = parseResponseCode(request.responseHeaders["STATUS"]);
            }
            return responseCode;
        }

        int parseResponseCode(string statusLine)
        {
            var responseCode = 0;
            // For "HTTP/1.1 200 OK" the parts are "HTTP/1.1", "200" and "OK", giving 200; fewer
            // than three space-separated parts, or a non-numeric second part, leaves 0.
            var components = statusLine.Split(' ');
            if (components.Length < 3)
                Debug.LogError("invalid response status: " + statusLine);
            else if (!int.TryParse(components[1], out responseCode))
                Debug.LogError("invalid response code: " + components[1]);
            return responseCode;
        }
    }
}
