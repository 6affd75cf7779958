using System;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Player
{
    /// <summary>What the host sets up before the first frame: the screen, the scenes, the first scene.</summary>
    public static class Host
    {
        /// <summary>The dev link of AppModeSettings: the server stand-in listens there.</summary>
        public static string ServerLink()
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "AppModeSettings.json");
            return (string)JObject.Parse(File.ReadAllText(file))["DevModeLink"];
        }

        /// <summary>Registers the scenes and loads LoaderScene (the tests call this too).</summary>
        public static void Boot()
        {
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.dpi = 420;
            Scenes.Register();
            EngineHost.LoadScene(Scenes.Loader);
        }
    }
}
