/*
 * Drives the game through scripted clicks, slides and waits to check the in-game settings popup,
 * the Facebook connect popup and the sound helper. It compares what the screen shows with the
 * server's player records and the saved preferences. Each test owns a World for the length of a
 * using block. Most tests reach the game screen through ToGame, then script input with world.Run
 * and poll with world.RunUntil. Text and Active read the live scene through EngineHost. Tests that
 * must store preferences before start-up pass boot: false and call Player.Host.Boot themselves.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Platform;
using Assets.Platform.Facebook.Scripts;
using Assets.Platform.Facebook.Scripts.View;
using Assets.Platform.InGameSettings.Scripts;
using Assets.Platform.InGameSettings.Scripts.View;
using Assets.Platform.LeaderBoard.Scripts;
using Assets.Platform.LeaderBoard.Scripts.View;
using Assets.Platform.SimpleSound.Scripts;
using Assets.Platform.WebApi.Core;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The "(Clone)" segment is the name Unity gives an instantiated prefab, so this path
        /// matches only once the settings holder has been instantiated.
        /// </summary>
        private const string Popup = "Platform/InGameSettingsHolder(Clone)/InGameSettingsPopup";

        /// <summary>
        /// Enters the game with the named login button and lets one second of game time pass so the
        /// login reply is handled. It then returns the server's record for the access token the
        /// client stored.
        /// </summary>
        private static PlayerState ToGame(World world, string button)
        {
            world.ToGame(button);
            world.Run("wait 1");
            return world.Server.State.ByAccessToken(AuthData.AccessToken);
        }

        /// <summary>
        /// Single throws when the label is absent, hidden or duplicated, so a missing label fails
        /// the test rather than reading as empty.
        /// </summary>
        private static string Text(string name) { return EngineHost.ActiveTexts().Single(t => t.path == Popup + "/" + name).text; }

        private static bool Active(string path)
        {
            // Objects are searched by their last segment and then compared by full path, which
            // tells apart objects that share a name such as CloseButton. activeInHierarchy makes
            // anything under an inactive parent count as inactive.
            return EngineHost.FindAll(path.Split('/').Last()).Any(g => g.activeInHierarchy && EngineHost.PathOf(g) == path);
        }

        [Fact]
        public void SettingsButtonOpensThePopupWithTheSavedStateAndCloseClosesIt()
        {
            using (var world = new World(boot: false))
            {
                // Stored before Boot so start-up reads it; 0.3 is shown on the slider label as
                // "30".
                PlayerPrefs.SetFloat("SoundVolume", 0.3f);
                Player.Host.Boot();
                var player = ToGame(world, "GuestButton");
                // The settings popup opens over the dim layer; both must appear for the later
                // checks.
                world.Run("click SettingsButton\nwait 1");
                Assert.Equal("V" + Application.version, Text("Version"));
                Assert.Equal("UserID: " + player.Id, Text("UserId"));
                Assert.Equal("30", Text("VolumeSlider/Value"));
                // A guest login is not linked to Facebook, so the switch starts at OFF.
                Assert.Equal("OFF", Text("FacebookSlider/State"));
                Assert.True(Active("Platform/DimLayer"));

                // Closing must remove the dim layer together with the popup, or the game screen
                // stays covered.
                world.Run("click CloseButton\nwait 1");
                Assert.False(Active(Popup));
                Assert.False(Active("Platform/DimLayer"));
            }
        }

        [Fact]
        public void VolumeSetOnTheSliderIsSavedAndUsedByTheNextUiSound()
        {
            using (var world = new World())
            {
                // Records the volume of every sound the audio hook reports, in the order played.
                var heard = new List<float>();
                System.Action<AudioSource, AudioClip, float> played = (s, clip, volume) => heard.Add(volume);
                ToGame(world, "GuestButton");
                // Sliding to 40 must save 0.4 to SoundVolume and show "40" on the label.
                world.Run("click SettingsButton\nwait 1\nslide VolumeSlider 40\nwait 0.1");
                Assert.Equal(0.4f, PlayerPrefs.GetFloat("SoundVolume"), 3);
                Assert.Equal("40", Text("VolumeSlider/Value"));
                // Attached only after the slide, so only the tap and the sounds that follow it are
                // recorded.
                AudioSource.Played += played;
                try
                {
                    world.Run("click TapSoundButton");
                    // Below 1 the value gives way to the silent image, and the sounds are muted.
                    world.Run("slide VolumeSlider 0\nwait 0.1\nclick CloseButton");
                    Assert.True(Active(Popup + "/VolumeSlider/SilentImage"));
                    Assert.False(Active(Popup + "/VolumeSlider/Value"));
                }
                finally { AudioSource.Played -= played; }
                // Rounding to three places absorbs float error so 0.4 compares equal. The second
                // entry, 0, is a sound played after the slider reached 0, which shows the mute
                // took effect.
                Assert.Equal(new[] { 0.4f, 0f }, heard.Select(v => (float)System.Math.Round(v, 3)));
            }
        }

        [Fact]
        public void FacebookSwitchLinksTheFacebookUserAndReloadsTheBalance()
        {
            using (var world = new World())
            {
                var player = ToGame(world, "GuestButton");
                // Taken under the state's Lock so the change doesn't race the server's own use of
                // the player record.
                lock (world.Server.State.Lock) player.Coins = 777;
                world.Run("click SettingsButton\nwait 1\nclick FacebookSlider");
                // The client can only see 777 if it reloaded the balance after linking. RunUntil
                // returns false if the condition never holds, which fails the assert.
                Assert.True(world.RunUntil(() => User.Instance.MoneyCount == 777));
                Assert.True(player.FacebookSession);
                // The server must keep the very token the client's Facebook SDK holds.
                Assert.Equal(FaceBook.Instance.CurrentAccessToken.TokenString, player.FbAccessToken);
                Assert.Equal("ON", Text("FacebookSlider/State"));

                // Another start without the guest's token: the same Facebook user is the same player.
                EngineHost.Reset();
                // Deleting the preferences drops the stored guest token, so only the Facebook
                // login can identify the player.
                PlayerPrefs.DeleteAll();
                Player.Host.Boot();
                // Assert.Same checks reference identity: the Facebook login must find the existing
                // record rather than create a new player.
                Assert.Same(player, ToGame(world, "FacebookButton"));
                Assert.Equal(player.AccessToken, AuthData.AccessToken);
            }
        }

        [Fact]
        public void FacebookSwitchOffLogsOutAndReturnsToTheGuest()
        {
            using (var world = new World())
            {
                var player = ToGame(world, "FacebookButton");
                // Kept so the wait below can tell when the server has issued a replacement token.
                var facebookSession = player.AccessToken;
                Assert.True(player.FacebookSession);
                world.Run("click SettingsButton\nwait 1");
                Assert.Equal("ON", Text("FacebookSlider/State"));

                world.Run("click FacebookSlider");
                // Passes only once the server has given the player a new token and the client
                // holds that same token.
                Assert.True(world.RunUntil(() => player.AccessToken != facebookSession && AuthData.AccessToken == player.AccessToken));
                Assert.False(FaceBook.Instance.IsLoggedIn);
                Assert.False(player.FacebookSession);
                // Logging out hands the client its guest token back.
                Assert.Equal(player.GuestToken, AuthData.GuestToken);
                Assert.Equal("OFF", Text("FacebookSlider/State"));
            }
        }

        [Fact]
        public void ConnectPopupLogsInWithFacebookAndCloses()
        {
            using (var world = new World())
            {
                var player = ToGame(world, "GuestButton");
                FaceBook.Instance.ShowConnectToFaceBookPopup();
                // Asking for the popup raises the dim layer at once, before any frame runs.
                Assert.True(Active("Platform/DimLayer"));
                world.Run("click LoginButton");
                Assert.True(world.RunUntil(() => player.FacebookSession && !Active("Platform/DimLayer")));
                Assert.False(Active("Platform/FaceBookHolder(Clone)/ConnectToFBPopup"));
                // Exactly one player means the login linked the existing guest instead of adding a
                // second record.
                Assert.Single(world.Server.State.Players);
            }
        }

        [Fact]
        public void ConnectPopupLeftUnsetInTheHolderIsItsFirstChildAndCloses()
        {
            using (var world = new World())
            {
                // Reads PlatformMain's private prefabFaceBook field by reflection, so the prefab
                // can be edited before it is instantiated.
                var prefab = (GameObject)typeof(PlatformMain).GetField("prefabFaceBook", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(PlatformMain.Instance);
                // With connectToFbPopup cleared, the popup shown must still be the holder's
                // ConnectToFBPopup child.
                Player.Scenes.Set(prefab.GetComponent<FaceBookHolder>(), "connectToFbPopup", null);
                ToGame(world, "GuestButton");
                FaceBook.Instance.ShowConnectToFaceBookPopup();
                Assert.True(Active("Platform/FaceBookHolder(Clone)/ConnectToFBPopup"));

                // The button is qualified by its popup because several popups have a child named
                // CloseButton.
                world.Run("click ConnectToFBPopup/CloseButton\nwait 1");
                Assert.False(Active("Platform/FaceBookHolder(Clone)/ConnectToFBPopup"));
                Assert.False(Active("Platform/DimLayer"));
            }
        }

        [Fact]
        public void PopupHoldersDestroyedWithTheirSceneNoLongerAnswerTheSingletons()
        {
            using (var world = new World())
            {
                ToGame(world, "GuestButton");
                // Closes the win/lost popup first so the dim layer starts off.
                world.Run("click WinLostCloseButton\nwait 1");
                Assert.False(Active("Platform/DimLayer"));
                Object.Destroy(Object.FindObjectOfType<InGameSettingsHolder>().gameObject);
                Object.Destroy(Object.FindObjectOfType<FaceBookHolder>().gameObject);
                Object.Destroy(Object.FindObjectOfType<LeaderBoardHolder>().gameObject);
                // Object.Destroy only takes effect at the end of the frame, so a short wait is
                // needed before the holders are really gone.
                world.Run("wait 0.1");

                // Asked to show their popups (the leaderboard's win popup comes with a refresh), no
                // destroyed holder raises the dim layer.
                InGameSettings.Instance.ShowInGameSettingsPopup();
                FaceBook.Instance.ShowConnectToFaceBookPopup();
                LeaderBoard.Instance.UpdateFromServer();
                world.Run("wait 1");
                Assert.False(Active("Platform/DimLayer"));
            }
        }

        [Fact]
        public void ASoundPlayedRightAfterTheSoundHelperIsMadeIsHeard()
        {
            // Not booted, so no frame has run any Start before the helper is created.
            using (var world = new World(boot: false))
            {
                var heard = new List<string>();
                System.Action<AudioSource, AudioClip, float> played = (s, clip, volume) => heard.Add(clip.name);
                AudioSource.Played += played;
                try
                {
                    // Made by its first user, before any frame has run its Start.
                    var helper = SimpleSoundHelper.Instance;
                    // Fills the helper's buttonTap field directly with the button_tap clip, as no
                    // scene has assigned it.
                    Player.Scenes.Set(helper, "buttonTap", Player.Scenes.Clip("button_tap"));
                    helper.PlayButtonTap();
                }
                finally { AudioSource.Played -= played; }
                // The clip's name is recorded, so exactly one button_tap play must have reached
                // the audio hook.
                Assert.Equal(new[] { "button_tap" }, heard);
            }
        }
    }
}
