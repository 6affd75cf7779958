/*
 * Tests the web request layer and the retry helper. ProbeApi makes the inherited Request and
 * RequestAuth callable from tests. The first test sends requests to the running server and
 * advances game time with EngineHost.Run so replies are delivered. It checks a good reply, an
 * unreadable one, an unauthorised one, and one sent after the server stops. The second test traces
 * ActionRepeatable's attempt counting.
 */
using System;
using System.Collections.Generic;
using Assets.Platform.WebApi;
using Assets.Platform.WebApi.Core;
using PelviRen.WebApi.Models;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Opens ServerWebApi's requests to the test.</summary>
    public class ProbeApi : ServerWebApi<ProbeApi>
    {
        public void Get<T>(string action, Action<T> ok, Action<string> error) { Request(action, ok, error); }
        public void GetAuth<T>(string action, Action<T> ok, Action<string> error) { RequestAuth(action, ok, error); }
    }

    public class WebApiTests
    {
        [Fact]
        public void RequestsReadTheReplyOrReportTheFailure()
        {
            using (var world = new World(boot: false))
            {
                var api = ProbeApi.Instance;
                Dictionary<string, string> images = null;
                LocationConfig[] locations = null;
                string unreadable = null, unauthorised = null, down = null;
                api.Get<Dictionary<string, string>>("images/Phone", r => images = r, e => Assert.Fail(e));
                // The "ip" reply cannot be read as a dictionary, so it must reach the error
                // callback.
                api.Get<Dictionary<string, string>>("ip", r => Assert.Fail("read an address as a dictionary"), e => unreadable = e);
                // The world is not booted and no one has logged in, so the authorised request is
                // refused with 401.
                api.GetAuth<LocationConfig[]>("settings/locations", r => locations = r, e => unauthorised = e);
                EngineHost.Run(0.2f);
                Assert.Contains("coins", images.Keys);
                Assert.NotNull(unreadable);
                Assert.Null(locations);
                Assert.Contains("401", unauthorised);

                world.Server.Stop();
                // With the server stopped, the request must end in the error callback.
                api.Get<Dictionary<string, string>>("images/Phone", r => Assert.Fail("answered while down"), e => down = e);
                EngineHost.Run(0.2f);
                Assert.NotNull(down);
            }
        }

        [Fact]
        public void ActionRepeatableRetriesWhileAttemptsRemain()
        {
            var calls = 0;
            var results = new List<ActionRepeatableState>();
            var action = new ActionRepeatable();
            // The body fails on its first two calls and succeeds on the third.
            action.AddAction(() => { calls++; if (calls < 3) action.Fail("down"); else action.Success(); }, 1, "probe");
            action.Completed += (sender, e) => { Assert.Same(action, sender); results.Add(e.Status); };

            // One call fails and raises Completed once, with Fail.
            action.Invoke();
            Assert.Equal(new[] { ActionRepeatableState.Fail }, results);
            Assert.Equal(1, calls);

            // Calls 2 and 3 run: the second fails and the third succeeds. Only the success raises
            // Completed, so the retry's failure while attempts remained was not reported.
            action.TryAgain(3);
            Assert.Equal(new[] { ActionRepeatableState.Fail, ActionRepeatableState.Success }, results);
            Assert.Equal(3, calls);
        }
    }
}
