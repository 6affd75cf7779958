/*
 * Tracks whether repeatable requests have failed and raises Changed when that state flips. Each
 * added request gets a completion handler and is run. Each failure is queued, and IsHTTPErrors
 * true is raised once per error period. Successes retry the oldest queued request one at a time,
 * and when the queue empties Changed reports false.
 */
using Assets.Platform.Common;
using Assets.Platform.WebApi.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Platform.WebApi {
    public class ConnectionManager : Singleton<ConnectionManager> {
        /// <summary>
        /// Holds the last error state sent through Changed, so repeated failures raise the event
        /// only once.
        /// </summary>
        private bool isHttpErrorsLastDispatchedValue = false;
        /// <summary>
        /// Set by TryAgain so that a later success reports recovery even if no new error was
        /// dispatched.
        /// </summary>
        private bool isTryAgain;

        /// <summary>
        /// Called when connection state is changed
        /// </summary>
        public event EventHandler<ConnectionStatusEventArgs> Changed = (sender, args) => { };

        /// <summary>
        /// Requests that failed and wait for a retry; IsHttpErrors is true while any remain.
        /// </summary>
        private List<ActionRepeatable> failedActions = new List<ActionRepeatable>();

        public ConnectionManager() {

        }

        /// <summary>
        /// HTTP errors found in recent requests
        /// </summary>
        public bool IsHttpErrors {
            get {
                return failedActions.Count > 0;
            }
        }

        /// <summary>
        /// Still have connection to internet
        /// </summary>
        public bool IsNenworkReachable {
            get {
                return Application.internetReachability != NetworkReachability.NotReachable;
            }
        }

        public void AddAndRunRepeatableRequest(ActionRepeatable request) {
            // The handler is removed only on success, so a retried request reports its outcome
            // here again.
            request.Completed += Request_CompletedEventHandler;
            Debug.Log(ExtHelpers.ToColorCyan("AddAndRunRepeatableRequest: " + request.NameForDebug + " IsHttpErrors=" + IsHttpErrors + " IsNenworkReachable=" + IsNenworkReachable));
            request.Invoke();
        }

        private void Request_CompletedEventHandler(object sender, ActionRepeatableEventArgs e) {
            var request = sender as ActionRepeatable;

            if (e.Status == ActionRepeatableState.Success) {
                request.Completed -= Request_CompletedEventHandler;
                // Example: one failure sets the flag; when its retry succeeds and the list is
                // empty, Changed fires once with false.
                if (!IsHttpErrors && (isHttpErrorsLastDispatchedValue || isTryAgain)) {
                    isTryAgain = false;
                    isHttpErrorsLastDispatchedValue = false;
                    Changed(this, new ConnectionStatusEventArgs() { IsHTTPErrors = false });
                }
                else if (IsHttpErrors) {
                    TryAgain();
                }
            } else if (e.Status == ActionRepeatableState.Fail) {
                failedActions.Add(request);
                if (!isHttpErrorsLastDispatchedValue) {
                    isHttpErrorsLastDispatchedValue = true;
                    Changed(this, new ConnectionStatusEventArgs() { IsHTTPErrors = true });
                }
            }
        }

        public void TryAgain() {
            isTryAgain = true;
            // Clearing this flag lets a failure during the retry raise IsHTTPErrors true again.
            isHttpErrorsLastDispatchedValue = false;

            Debug.Log(ExtHelpers.ToColorWhite("[ConnectionManager] TryAgain. this.failedActions.Count=" + failedActions.Count));

            // The request with the smallest Time is retried first. It is taken out of the list,
            // and it is queued again if it fails once more.
            var item = failedActions.OrderBy(i => i.Time).FirstOrDefault();
            if (item != null) {
                failedActions.Remove(item);
                item.TryAgain(3);
            }
        }
    }

    public class ConnectionStatusEventArgs : EventArgs {
        public bool IsHTTPErrors;
    }
}
