using System.Linq;
using Assets.Platform;
using Assets.Platform.Loader.Scripts;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoaderSceneBootsThePlatformAndShowsTheLoaderButtons()
        {
            using (var world = new World())
            {
                world.Run("wait 1");
                var platform = Object.FindObjectOfType<PlatformMain>();
                Assert.NotNull(platform.GetComponentInChildren<LoaderHolder>());
                var texts = EngineHost.ActiveTexts().Select(t => t.text).ToList();
                Assert.Contains("PLAY AS GUEST", texts);
                Assert.Contains("PLAY WITH FACEBOOK", texts);
            }
        }

        [Fact]
        public void GuestLoginLoadsTheGameWithTheServersWallet()
        {
            string firstPlayer;
            using (var world = new World())
            {
                world.ToGame();
                world.Run("wait 1");
                var player = world.Server.State.Players.Single();
                Assert.Equal((int)player.Coins, User.Instance.MoneyCount);
                Assert.Null(Object.FindObjectOfType<LoaderHolder>());
                Assert.True(Location.Instance.IsInitialized);
                firstPlayer = player.GuestToken;

                // A second start with the same PlayerPrefs is the same guest.
                EngineHost.Reset();
                Player.Host.Boot();
                world.Run("wait 1\nclick GuestButton\nwait 2");
                Assert.Single(world.Server.State.Players);
                Assert.Equal(firstPlayer, PlayerPrefs.GetString("GuestToken"));
            }
        }
    }
}
