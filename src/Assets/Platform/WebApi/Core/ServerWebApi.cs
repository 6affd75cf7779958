/*
 * Generic base class for the server services. T is the concrete service type, so each service
 * becomes its own Singleton. Every request method builds the URL the same way and gives HttpProxy
 * a success lambda. That lambda either ignores the body (Done, used by the RequestAuth forms
 * without a response type) or deserializes it (Reply). Transport errors go straight to
 * errorCallBack, while parse errors go through Reply.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Platform.WebApi.Core
{
    /// <summary>
    /// Sends one request to the game server: the URL is the server link plus the action. A request
    /// object is posted as JSON, no object makes a GET; the Auth forms carry AuthData.AuthHeaders.
    /// The reply is read into the response type. Every success reaches callBack and every failure,
    /// an unreadable reply included, reaches errorCallBack.
    /// </summary>
    public abstract class ServerWebApi<T> : Singleton<T> where T : MonoBehaviour
    {
        protected void Request<TResponce>(string action, Action<TResponce> callBack, Action<string> errorCallBack = null)
        {
            HttpProxy.Instance.Get(Url(action), text => Reply(text, callBack, errorCallBack), errorCallBack);
        }

        protected void Request<TResponce, TReqest>(string action, TReqest reqestObj, Action<TResponce> callBack, Action<string> errorCallBack = null)
        {
            HttpProxy.Instance.Post(Url(action), JsonConvert.SerializeObject(reqestObj), text => Reply(text, callBack, errorCallBack), errorCallBack);
        }

        protected void RequestAuth(string action, Action callBack = null, Action<string> errorCallBack = null)
        {
            // The reply body is discarded; only the fact that the request succeeded reaches
            // callBack.
            HttpProxy.Instance.Get(Url(action), text => Done(callBack), errorCallBack, AuthData.AuthHeaders);
        }

        protected void RequestAuth<TReqest>(string action, TReqest reqestObj, Action callBack = null, Action<string> errorCallBack = null)
        {
            HttpProxy.Instance.Post(Url(action), JsonConvert.SerializeObject(reqestObj), text => Done(callBack), errorCallBack, AuthData.AuthHeaders);
        }

        protected void RequestAuth<TResponce>(string action, Action<TResponce> callBack, Action<string> errorCallBack = null)
        {
            HttpProxy.Instance.Get(Url(action), text => Reply(text, callBack, errorCallBack), errorCallBack, AuthData.AuthHeaders);
        }

        protected void RequestAuth<TResponce, TReqest>(string action, TReqest reqestObj, Action<TResponce> callBack, Action<string> errorCallBack = null)
        {
            HttpProxy.Instance.Post(Url(action), JsonConvert.SerializeObject(reqestObj), text => Reply(text, callBack, errorCallBack), errorCallBack, AuthData.AuthHeaders);
        }

        private static string Url(string action)
        {
            // This is plain concatenation with no separator added, so a ServerUrl ending in "api/"
            // plus "items/getAll" gives "…api/items/getAll"; without the trailing slash the two
            // parts run together.
            return WebApiConfig.Instance.ServerUrl + action;
        }

        private static void Done(Action callBack)
        {
            if (callBack != null)
            {
                callBack();
            }
        }

        private static void Reply<TResponce>(string text, Action<TResponce> callBack, Action<string> errorCallBack)
        {
            TResponce responce;
            try
            {
                responce = JsonConvert.DeserializeObject<TResponce>(text);
            }
            catch (JsonException e)
            {
                Debug.LogError("Can't read the reply as " + typeof(TResponce).Name + ": " + e.Message);
                if (errorCallBack != null)
                {
                    errorCallBack(e.Message);
                }
                return;
            }

            // callBack runs outside the try block, so an exception thrown by the caller's handler
            // is not reported as a parse error.
            if (callBack != null)
            {
                callBack(responce);
            }
        }
    }
}
