/*
 * Wraps the request methods inherited from ServerWebApi so that each call runs inside an
 * ActionRepeatable handed to ConnectionManager instead of being sent directly. Every wrapper
 * follows one pattern: build the loop and add one action that issues the underlying Request or
 * RequestAuth call. The outcome is reported back with Success or Fail, and only then forwarded to
 * the caller's callbacks. The overload used depends on whether the call is authenticated, sends a
 * request object and expects a typed response.
 */
using System;

using UnityEngine;

using Assets.Platform.Common;
using Assets.Platform.ForceUpdate;
using Assets.Platform.WebApi.Core;

namespace Assets.Platform.WebApi
{
    public abstract class SafeServerWebApi<T> : Assets.Platform.WebApi.Core.ServerWebApi<T> where T : MonoBehaviour
    {
        protected SafeServerWebApi()
        {
        }
        /// <summary>
        /// Both callbacks are optional; the last AddAction argument is the same action string used
        /// for the request.
        /// </summary>
        protected void SafeRequest<TResponce>(string action, System.Action<TResponce> callBack, System.Action<string> errorCallBack = null)
        {
            var actionLoop = new ActionRepeatable();
            // The lambda captures actionLoop, so Success and Fail reach this same loop each time
            // the action runs, and errorCallBack is invoked on every failure rather than once per
            // SafeRequest call.
            actionLoop.AddAction(() => 
            {
                Request<TResponce>(action, (TResponce responce)=> {
                    // Success is reported before the caller's callback, so the loop learns the
                    // outcome even if that callback throws.
                    actionLoop.Success();
                    if (callBack != null)
                    {
                        callBack.Invoke(responce);
                    }
                }, (string errMsg) => {
                    actionLoop.Fail(errMsg);
                    if (errorCallBack != null)
                    {
                        errorCallBack.Invoke(errMsg);
                    }
                });    
            }, 1, action);
            Singleton<ConnectionManager>.Instance.AddAndRunRepeatableRequest(actionLoop);
        }
        /// <summary>
        /// Same as the single-type overload but with a request object; the closure holds reqestObj,
        /// so every run of the action sends that same object instance.
        /// </summary>
        protected void SafeRequest<TResponce, TReqest>(string action, TReqest reqestObj, System.Action<TResponce> callBack, System.Action<string> errorCallBack = null)
        {
            var actionLoop = new ActionRepeatable();
            actionLoop.AddAction(() =>
            {
                Request<TResponce, TReqest>(action, reqestObj, (TResponce responce) => {
                    actionLoop.Success();
                    if (callBack != null)
                    {
                        callBack.Invoke(responce);
                    }
                }, (string errMsg) => {
                    actionLoop.Fail(errMsg);
                    if (errorCallBack != null)
                    {
                        errorCallBack.Invoke(errMsg);
                    }
                });
            }, 1, action);
            Singleton<ConnectionManager>.Instance.AddAndRunRepeatableRequest(actionLoop);
        }
        /// <summary>
        /// Authenticated variant with no response body, where success is signalled only through a
        /// parameterless callback.
        /// </summary>
        protected void SafeRequestAuth(string action, System.Action callBack = null, System.Action<string> errorCallBack = null)
        {
            var actionLoop = new ActionRepeatable();
            actionLoop.AddAction(() =>
            {
                RequestAuth(action, () =>
                {
                    actionLoop.Success();
                    if (callBack != null)
                    {
                        callBack.Invoke();
                    }
                }, (string errMsg) => {
                    actionLoop.Fail(errMsg);
                    if (errorCallBack != null)
                    {
                        errorCallBack.Invoke(errMsg);
                    }
                });
            }, 1, action);
            Singleton<ConnectionManager>.Instance.AddAndRunRepeatableRequest(actionLoop);
        }
        /// <summary>
        /// Takes no success callback, so callers learn only about failures; a successful run just
        /// reports Success to the loop.
        /// </summary>
        protected void SafeRequestAuth<TReqest>(string action, TReqest reqestObj, System.Action<string> errorCallBack = null)
        {
            var actionLoop = new ActionRepeatable();
            actionLoop.AddAction(() =>
            {
                RequestAuth<TReqest>(action, reqestObj, () =>
                {
                    actionLoop.Success();
                }, (string errMsg) => {
                    actionLoop.Fail(errMsg);
                    if (errorCallBack != null)
                    {
                        errorCallBack.Invoke(errMsg);
                    }
                });
            }, 1, action);
            Singleton<ConnectionManager>.Instance.AddAndRunRepeatableRequest(actionLoop);
        }
        /// <summary>
        /// Authenticated request with a typed response and no request object.
        /// </summary>
        protected void SafeRequestAuth<TResponce>(string action, System.Action<TResponce> callBack, System.Action<string> errorCallBack = null)
        {
            var actionLoop = new ActionRepeatable();
            actionLoop.AddAction(() =>
            {
                RequestAuth<TResponce>(action, (TResponce responce)=> {
                    actionLoop.Success();
                    if (callBack != null)
                    {
                        callBack.Invoke(responce);
                    }
                }, (string errMsg)=> {
                    actionLoop.Fail(errMsg);
                    if (errorCallBack != null)
                    {
                        errorCallBack.Invoke(errMsg);
                    }
                });
            }, 1, action);
            Singleton<ConnectionManager>.Instance.AddAndRunRepeatableRequest(actionLoop);
        }
        /// <summary>
        /// Authenticated request with both a request object and a typed response; the request
        /// object is captured as in the non-auth overload.
        /// </summary>
        protected void SafeRequestAuth<TResponce, TReqest>(string action, TReqest reqestObj, System.Action<TResponce> callBack, System.Action<string> errorCallBack = null)
        {
            var actionLoop = new ActionRepeatable();
            actionLoop.AddAction(() =>
            {
                RequestAuth<TResponce, TReqest>(action, reqestObj, (TResponce responce)=> {
                    actionLoop.Success();
                    if (callBack != null)
                    {
                        callBack.Invoke(responce);
                    }
                }, (string errMsg) => {
                    actionLoop.Fail(errMsg);
                    if (errorCallBack != null)
                    {
                        errorCallBack.Invoke(errMsg);
                    }
                });
            }, 1, action);
            Singleton<ConnectionManager>.Instance.AddAndRunRepeatableRequest(actionLoop);
        }
    }

}
