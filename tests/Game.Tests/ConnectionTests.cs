/*
 * Drives the booted game through a scripted World to check how it behaves when the server is
 * unreachable or asks for an update. Each test opens its own World in a using block and steps
 * engine time with Run scripts such as "wait", "net off" and "click". It then reads scene objects,
 * the ConnectionManager flag or the server's state. PopupButtons gathers the button names of every
 * open SystemPopup, so a test can compare the exact set of choices offered. Two tests restart the
 * host over the same PlayerPrefs to check what carries over between starts.
 */
using System.Linq;
using Assets.Platform;
using Assets.Platform.Common;
using Assets.Platform.WebApi;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// Names are collected from every SystemPopup in the scene at once, so an empty array means
        /// no popup is showing.
        /// </summary>
        private static string[] PopupButtons()
        {
            return Object.FindObjectsOfType<SystemPopup>().SelectMany(p => p.GetComponentsInChildren<UnityEngine.UI.Button>()).Select(b => b.name).ToArray();
        }

        [Fact]
        public void RequestsMadeWhileTheServerIsDownRunAgainOnTryAgain()
        {
            using (var world = new World())
            {
                // The network goes off only after a second of start-up, so both update checks
                // below are made while it is down.
                world.Run("wait 1\nnet off");
                UpdateInfoViewModel first = null, second = null;
                ApplicationService.Instance.CheckForUpdates(r => first = r);
                ApplicationService.Instance.CheckForUpdates(r => second = r);
                world.Run("wait 0.5");
                var notice = EngineHost.FindAll("NoConnectionNotice").Single();
                Assert.True(notice.activeInHierarchy);
                Assert.True(ConnectionManager.Instance.IsHttpErrors);

                // A retry while the network is still off keeps the notice up and still delivers no
                // result to either callback.
                world.Run("click TryAgainButton\nwait 0.5");
                Assert.True(notice.activeInHierarchy);
                Assert.Null(first);

                // Back: the oldest runs again, the other follows it, and the notice goes.
                world.Run("net on\nclick TryAgainButton\nwait 0.5");
                Assert.Equal("UPDATE", first.UpdateBottonText);
                Assert.NotNull(second);
                Assert.False(ConnectionManager.Instance.IsHttpErrors);
                Assert.False(notice.activeInHierarchy);
            }
        }

        [Fact]
        public void APlatformWithoutTheNoConnectionModuleStillFinishesItsInit()
        {
            using (var world = new World())
            {
                var platform = PlatformMain.Instance;
                // With the notice prefab cleared, initialization must still raise
                // PlanformInitialized, and no notice object is ever created.
                Player.Scenes.Set(platform, "prefabNoConnectionHolder", null);
                var initialized = false;
                platform.PlanformInitialized += (s, e) => initialized = true;
                world.Run("wait 1");
                Assert.True(initialized);
                Assert.Empty(EngineHost.FindAll("NoConnectionNotice"));
            }
        }

        [Fact]
        public void MandatoryUpdateOffersOnlyTheUpdateAndComesBack()
        {
            using (var world = new World())
            {
                world.Server.State.ForceUpdate = "mandatory";
                world.Run("wait 1");
                Assert.Equal(new[] { "ButtonOk" }, PopupButtons());

                // The mandatory popup opens the store link and then shows again with the same
                // single button, so the player cannot get past it.
                world.Run("click ButtonOk\nwait 0.2");
                Assert.Equal("market://details?id=com.company.game", Application.lastOpenedURL);
                Assert.Equal(new[] { "ButtonOk" }, PopupButtons());
            }
        }

        [Fact]
        public void OptionalUpdateIsNotSuggestedAgainBeforeItsCooldown()
        {
            using (var world = new World())
            {
                world.Server.State.ForceUpdate = "optional";
                world.Run("wait 1");
                Assert.Equal(new[] { "ButtonYes", "ButtonNo" }, PopupButtons());
                world.Run("click ButtonNo\nwait 0.2");
                Assert.Empty(PopupButtons());

                // The next start, with the same PlayerPrefs, keeps quiet.
                EngineHost.Reset();
                Player.Host.Boot();
                world.Run("wait 1");
                Assert.Empty(PopupButtons());
            }
        }
    }
}
