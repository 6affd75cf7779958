using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Platform.WebApi.Core;

namespace Assets.Platform.Common
{
    /// <summary>
    /// Runs an action after a delay in game time. Ids start at 1, so 0 never names a pending call;
    /// cancelling an unknown or finished id does nothing.
    /// </summary>
    public class DelayCall : Singleton<DelayCall>
    {
        private class PendingCall
        {
            public int Id;
            public float Time;
            public Action Action;
        }

        private readonly List<PendingCall> pendingCalls = new List<PendingCall>();
        private int lastId;

        public static int Invoke(Action action, float seconds)
        {
            var delayCall = Instance;
            var call = new PendingCall() { Id = ++delayCall.lastId, Time = UnityEngine.Time.time + seconds, Action = action };
            delayCall.pendingCalls.Add(call);
            return call.Id;
        }

        public static void Cancel(int id)
        {
            Instance.pendingCalls.RemoveAll(i => i.Id == id);
        }

        private void Update()
        {
            // A call added by a running action waits for a later frame.
            foreach (var call in pendingCalls.ToArray())
            {
                if (call.Time > UnityEngine.Time.time || !pendingCalls.Remove(call))
                {
                    continue;
                }

                call.Action();
            }
        }
    }
}
