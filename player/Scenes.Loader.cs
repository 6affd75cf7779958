/*
 * Builds LoaderScene: an event system, then a canvas named Platform that carries PlatformMain. The
 * dim layer and the prefabs for the UI camera, sound helper, Facebook popup, login loader and
 * no-connection notice are handed to PlatformMain by field name. The store, leaderboard, settings
 * and mini-game modules are then added through partial methods that all take the same
 * PlatformMain. AppStart and Location go under the root last, and Location receives one physics
 * material per name.
 */
using Assets.Platform;
using Assets.Platform.Common;
using Assets.Platform.ConnectionIssues.Sources;
using Assets.Platform.Facebook.Scripts.View;
using Assets.Platform.Loader.Scripts;
using Assets.Platform.SimpleSound.Scripts;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>LoaderScene: the platform root with its modules, the login and the location.</summary>
    public static partial class Scenes
    {
        private static void BuildLoaderScene()
        {
            EventSystemObject();
            var root = UI("Platform", null, typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            root.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            var platform = root.AddComponent<PlatformMain>();
            var dim = Inactive(UI("DimLayer", root.transform, typeof(Image)));
            Set(platform, "dimmLayer", dim);
            Set(platform, "prefabPlatformUICamera", UICameraPrefab());
            Set(platform, "prefabSimpleSoundHelper", SoundHelperPrefab());
            Set(platform, "prefabFaceBook", FaceBookPrefab());
            Set(platform, "prefabLoader", LoaderPrefab());
            Set(platform, "prefabNoConnectionHolder", NoConnectionPrefab());
            // The modules run after the root's own prefabs are set, and each adds its own field to
            // the same PlatformMain; the leaderboard's field is prefabLeaderBoard.
            AddStore(platform);
            AddLeaderBoard(platform);
            AddInGameSettings(platform);
            AddMiniGames(platform);

            // Kept across scenes as children of the platform root, which keeps itself.
            Obj("AppStart", root.transform, typeof(AppStart));
            var location = Obj("Location", root.transform, typeof(Location)).GetComponent<Location>();
            // Each name is both a field of Location and a material name; the board's Part calls
            // use these same names, so both get what Material returns for that name.
            foreach (var name in new[] { "bumperround", "gates", "peg", "propellers", "star", "slot", "triangle", "verticalbar", "walls" })
            {
                Set(location, name, Material(name));
            }
        }

        // The platform's other modules, each built in its own file.
        static partial void AddStore(PlatformMain platform);
        static partial void AddLeaderBoard(PlatformMain platform);
        static partial void AddInGameSettings(PlatformMain platform);
        static partial void AddMiniGames(PlatformMain platform);

        private static GameObject UICameraPrefab()
        {
            var camera = EngineHost.Prefab("PlatformUICamera");
            camera.AddComponent<Camera>();
            return camera;
        }

        private static GameObject SoundHelperPrefab()
        {
            var helper = EngineHost.Prefab("SimpleSoundHelper");
            var sounds = helper.AddComponent<SimpleSoundHelper>();
            Set(sounds, "buttonTap", Clip("button_tap"));
            Set(sounds, "tableOpen", Clip("table_open"));
            Set(sounds, "tableClose", Clip("table_close"));
            return helper;
        }

        private static GameObject FaceBookPrefab()
        {
            var prefab = EngineHost.Prefab("FaceBookHolder");
            prefab.AddComponent<RectTransform>();
            var holder = prefab.AddComponent<FaceBookHolder>();
            // The popup starts inactive; LOGIN calls the popup's OnLoginPressed, and X calls the
            // holder's close handler.
            var popup = Inactive(UI("ConnectToFBPopup", prefab.transform, typeof(ConnectToFBPopup)));
            var connect = popup.GetComponent<ConnectToFBPopup>();
            Label("Title", popup.transform, "Connect to Facebook");
            Button("LoginButton", popup.transform, connect.OnLoginPressed, "LOGIN");
            Button("CloseButton", popup.transform, holder.OnCloseConnectToFaceBookPopupPressed, "X");
            Set(holder, "connectToFbPopup", connect);
            return prefab;
        }

        private static GameObject LoaderPrefab()
        {
            var prefab = EngineHost.Prefab("Loader");
            prefab.AddComponent<RectTransform>();
            var loader = prefab.AddComponent<LoaderHolder>();
            // Both login buttons get a CanvasGroup and are handed to the loader along with the
            // spinner, which starts inactive.
            var guest = Button("GuestButton", prefab.transform, loader.PlayAsGuest, "PLAY AS GUEST");
            guest.gameObject.AddComponent<CanvasGroup>();
            var facebook = Button("FacebookButton", prefab.transform, loader.PlayWithFacebook, "PLAY WITH FACEBOOK");
            facebook.gameObject.AddComponent<CanvasGroup>();
            var spinner = Inactive(UI("Spinner", prefab.transform, typeof(Spinner)));
            Set(spinner.GetComponent<Spinner>(), "body", UI("Body", spinner.transform).AddComponent<Image>());
            // mainSceneName is given Game, another member of Scenes; loginServiceName is the name
            // of the AppStart object built under the root.
            Set(loader, "mainSceneName", Game);
            Set(loader, "loginServiceName", "AppStart");
            Set(loader, "guestButton", guest);
            Set(loader, "facebookButton", facebook);
            Set(loader, "spinner", spinner);
            return prefab;
        }

        private static GameObject NoConnectionPrefab()
        {
            var prefab = EngineHost.Prefab("NoConnectionHolder");
            prefab.AddComponent<RectTransform>();
            var holder = prefab.AddComponent<NoConnectionHolder>();
            var notice = UI("NoConnectionNotice", prefab.transform, typeof(Image));
            Label("Message", notice.transform, "No connection to the server");
            // TRY AGAIN is built with no action; the holder receives both the button and the
            // notice.
            var tryAgain = Button("TryAgainButton", notice.transform, null, "TRY AGAIN");
            Set(holder, "notice", notice);
            Set(holder, "tryAgainButton", tryAgain);
            return prefab;
        }
    }
}
