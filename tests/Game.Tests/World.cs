using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh world for a test: empty engine, own PlayerPrefs file, the server stand-in started, the
    /// scenes registered and LoaderScene loaded, as the start program does.
    /// </summary>
    public class World : IDisposable
    {
        public readonly ServerHost Server;
        public readonly Player.Commands Commands;
        private readonly string prefs;

        public World(bool boot = true)
        {
            EngineHost.Reset();
            ResetLazySingletons();
            prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", prefs);
            Server = ServerHost.Start(Player.Host.ServerLink());
            Commands = new Player.Commands(Server);
            if (boot) Player.Host.Boot();
        }

        /// <summary>
        /// Plain C# singletons of the game keep their instance in a static "instance" field; Unity IAP
        /// is set up once per run, so a new world starts without the last world's store; Coin counts
        /// the coins in play in a static.
        /// </summary>
        private static void ResetLazySingletons()
        {
            Assets.Platform.StoreComponent.Scripts.Purchaser.m_StoreController = null;
            Assets.Platform.StoreComponent.Scripts.Purchaser.m_StoreExtensionProvider = null;
            typeof(Coin).GetField("_activeCoinCount", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
            foreach (var type in typeof(AppStart).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
            {
                var f = type.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null && !f.IsInitOnly) f.SetValue(null, null);
            }
        }

        public void Run(string commands)
        {
            foreach (var line in commands.Split('\n')) Commands.Execute(line);
        }

        public bool RunUntil(Func<bool> condition, float seconds = 10f) { return EngineHost.RunUntil(condition, seconds); }

        /// <summary>Presses a loader button (the guest one unless told) and waits for the Game scene.</summary>
        public void ToGame(string button = "GuestButton")
        {
            Run("wait 1\nclick " + button);
            Assert.True(RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game"));
        }

        public static GameObject Find(string name) { return EngineHost.Find(name); }

        public void Dispose()
        {
            EngineHost.Reset();
            Server.Stop();
            if (File.Exists(prefs)) File.Delete(prefs);
        }
    }
}
