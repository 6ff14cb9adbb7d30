using System;
using System.IO;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

// The stand-in world is static, as Unity's is, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>
    /// Each test gets the room the example builds (Ada is local and hosts; Bram, Cleo and Dov
    /// are the others) and the plugin loaded before it, as BepInEx's chainloader loads it at game start.
    /// </summary>
    public abstract class PluginHost : IDisposable
    {
        /// <summary>The plugin's config file, under the test run's working directory.</summary>
        protected const string ConfigPath = "BepInEx/config/" + Plugin.Guid + ".cfg";

        private readonly TextWriter _console = Console.Out;

        protected PluginHost()
        {
            Console.SetOut(Log);
            Engine.Reset();
            // Each test starts from the defaults, whatever an earlier test saved.
            if (File.Exists(ConfigPath))
            {
                File.Delete(ConfigPath);
            }

            // Seeded, so a test that rolls pranks or places spawns repeats itself.
            UnityEngine.Random.InitState(1);
            new GameObject("BepInEx_Manager").AddComponent<Plugin>();
            Room.Build(("Ada", new Vector3(0f, 0f, 0f)), ("Bram", new Vector3(4f, 0f, 6f)), ("Cleo", new Vector3(-5f, 0f, 8f)), ("Dov", new Vector3(8f, 0f, -3f)));
            // A scene load clears the plugin's static prank state that an earlier test left, and
            // the wait lets its caption run out.
            SceneManager.LoadScene("Level_1");
            Engine.Run(4f);
        }

        /// <summary>Everything written to the console: the plugin's log and the game's errors.</summary>
        protected StringWriter Log { get; } = new();

        protected static Character Ada => Scout("Ada");

        protected static Character Bram => Scout("Bram");

        public void Dispose()
        {
            Engine.Reset();
            Console.SetOut(_console);
        }

        protected static Character Scout(string name) => Character.AllCharacters.First(c => c.IsPlayerControlled && c.characterName == name);

        protected static float Status(Character scout, CharacterAfflictions.STATUSTYPE type) => scout.refs.afflictions.GetCurrentStatus(type);

        protected static void Press(Key key)
        {
            Keyboard.Press(key);
            Engine.Frame();
        }

        /// <summary>Clicks a control that is on screen; a missing one fails the test.</summary>
        protected static void Click(params string[] texts)
        {
            foreach (var text in texts)
            {
                GUI.ClickNext(text);
                Engine.Frame();
                Assert.Null(GUI.Missed);
            }
        }

        protected static void Slide(int nth, float value)
        {
            GUI.SlideNext(nth, value);
            Engine.Frame();
        }

        /// <summary>Opens the menu and picks these scouts as the only targets.</summary>
        protected static void Target(params string[] scouts)
        {
            Press(Key.F8);
            Click("Pick");
            Click(scouts);
        }

        /// <summary>What the next frame draws, one row a line.</summary>
        protected static string Screen()
        {
            Engine.Frame();
            return string.Join("\n", GUI.Drawn);
        }

        protected static void Guest() => PhotonNetwork.MasterClient = Bram.photonView.Owner;
    }
}
