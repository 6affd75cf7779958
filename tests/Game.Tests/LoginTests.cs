/*
 * Checks start-up and guest login: the loader scene, the guest's wallet and identity, and that
 * physics features sent by the server reach the running game. One test builds its own copy of the
 * server's data files with a changed value. It then stops the World's server and starts another on
 * the same link, so the client it boots reads the edited copy.
 */
using System.IO;
using System.Linq;
using Assets.Platform;
using Assets.Platform.Loader.Scripts;
using GameServerStandIn;
using Newtonsoft.Json.Linq;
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
        public void AWholeNumberInTheServersPhysicsFeaturesReachesTheBoard()
        {
            // The server's data with the location's gravity written as a whole number.
            var data = Path.Combine(Path.GetTempPath(), "data-" + System.Guid.NewGuid().ToString("N"));
            // A fresh GUID-named folder keeps repeated or parallel runs from sharing files.
            Directory.CreateDirectory(data);
            foreach (var file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "data"))) File.Copy(file, Path.Combine(data, Path.GetFileName(file)));
            var features = JObject.Parse(File.ReadAllText(Path.Combine(data, "features.json")));
            // -7 is written as a JSON integer rather than a float, and the client must still turn
            // it into a gravity of -7f.
            features["physics_classic"]["gravity"] = -7;
            File.WriteAllText(Path.Combine(data, "features.json"), features.ToString());
            // boot: false leaves the client unstarted until the replacement server is listening.
            using (var world = new World(boot: false))
            {
                world.Server.Stop();
                var server = ServerHost.Start(Player.Host.ServerLink(), data);
                try
                {
                    Player.Host.Boot();
                    world.ToGame();
                    world.Run("wait 1");
                    Assert.Equal(-7f, Physics2D.gravity.y);
                }
                finally
                {
                    // Both steps run even when an assertion fails, so no server or temporary
                    // folder outlives the test.
                    server.Stop();
                    Directory.Delete(data, true);
                }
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
                // The client's wallet must equal the coins the server holds for the one player it
                // created.
                Assert.Equal((int)player.Coins, User.Instance.MoneyCount);
                Assert.Null(Object.FindObjectOfType<LoaderHolder>());
                Assert.True(Location.Instance.IsInitialized);
                firstPlayer = player.GuestToken;

                // A second start with the same PlayerPrefs is the same guest.
                EngineHost.Reset();
                Player.Host.Boot();
                // The second start needs a click on GuestButton; the stored token makes the server
                // reuse the existing player instead of adding another.
                world.Run("wait 1\nclick GuestButton\nwait 2");
                Assert.Single(world.Server.State.Players);
                Assert.Equal(firstPlayer, PlayerPrefs.GetString("GuestToken"));
            }
        }
    }
}
