// Stand-in for the Unity engine: Application, Screen, SystemInfo and Input, with values the host sets.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Unknown = 42 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

    public static class Application
    {
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Game";
        public static string companyName { get; set; } = "Company";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string bundleIdentifier { get; set; } = "com.company.game";
        public static string identifier { get { return bundleIdentifier; } }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        /// <summary>
        /// The program's base folder here, whereas Unity gives a writable folder kept for the app's
        /// own data.
        /// </summary>
        public static string persistentDataPath { get { return AppContext.BaseDirectory; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string temporaryCachePath { get { return System.IO.Path.GetTempPath(); } }
        /// <summary>
        /// Fixed to English here, whereas Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        /// <summary>The last address opened, for the host and the tests.</summary>
        public static string lastOpenedURL { get; private set; }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            // Only records and prints the address, whereas Unity hands it to the system to open.
            Console.WriteLine("[OpenURL] " + url);
        }

        /// <summary>
        /// Only prints a line; Unity ends the application.
        /// </summary>
        public static void Quit() { Console.WriteLine("[Application.Quit]"); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; }
        public static bool autorotateToLandscapeRight { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "standin-device-0001";
        public static string deviceModel { get; set; } = "Stand-in Phone";
        public static string deviceName { get; set; } = "stand-in";
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
        public static string operatingSystem { get; set; } = "Android OS 13 / API-33";
        /// <summary>
        /// A fixed value here, whereas Unity reports the device's memory.
        /// </summary>
        public static int systemMemorySize { get { return 4096; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRate { get; set; }
        public Vector3 rotationRateUnbiased { get { return rotationRate; } }
        public Vector3 gravity { get; set; } = new Vector3(0, -1, 0);
        public Vector3 userAcceleration { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public float updateInterval { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Mouse0 = 323 }

    /// <summary>Input as the host sets it: the pointer, the touches of the current press, the gyro.</summary>
    public static class Input
    {
        private static readonly Gyroscope gyroscope = new Gyroscope();
        internal static Touch[] touches_ = new Touch[0];
        internal static bool mouseDown, mouseHeld, mouseUp;

        public static Vector3 mousePosition { get; set; }
        public static Gyroscope gyro { get { return gyroscope; } }
        public static Vector3 acceleration { get; set; } = new Vector3(0, -1, 0);
        public static bool multiTouchEnabled { get; set; }
        public static bool touchSupported { get { return true; } }
        public static int touchCount { get { return touches_.Length; } }
        public static Touch[] touches { get { return touches_; } }
        public static Touch GetTouch(int index) { return touches_[index]; }
        /// <summary>
        /// Only button 0 is tracked, so other buttons always read as not pressed, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
        /// <summary>
        /// Keys always read as not pressed here, unlike Unity, which reports the keyboard.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool anyKeyDown { get { return mouseDown; } }
    }
}
