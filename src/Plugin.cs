/*
 * Runs the mod as a BepInEx plugin. Awake builds the shared settings, prank runner, director and
 * menu window as static singletons, hooks prank and scene events, then applies three Harmony patch
 * classes. Each frame, Update polls the toggle key through the new Input System and ticks the
 * window, director, chicken pranks and captions in that order. OnGUI draws the window and then the
 * captions. Loading a scene closes the menu and resets the director timer and prank state, and
 * OnDestroy undoes the event hooks and patches.
 */
using BepInEx;
using HarmonyLib;
using IsntItReallyFunHuh.Config;
using IsntItReallyFunHuh.Core;
using IsntItReallyFunHuh.Director;
using IsntItReallyFunHuh.Patches;
using IsntItReallyFunHuh.UI;
using IsntItReallyFunHuh.Pranks;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace IsntItReallyFunHuh
{
    [BepInPlugin(Guid, "Isn't it really fun, huh?", "1.2.0")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Also used as the Harmony id, so UnpatchSelf in OnDestroy removes only the patches made
        /// under this id.
        /// </summary>
        internal const string Guid = "peltavik.IsntItReallyFunHuh";
        public const string Id = "peltavik.IsntItReallyFunHuh";
        public static string Name => "Isn't it really fun, huh?";
        public static string Version => "1.2.0";

        internal static BepInEx.Logging.ManualLogSource Log { get; private set; }
        internal static Plugin Instance { get; private set; }
        internal static ModConfig Settings { get; private set; }
        internal static PrankRunner Runner { get; private set; }
        internal static FunDirector Director { get; private set; }
        internal static FunWindow Window { get; private set; }
        private Harmony _harmony;

        private void Awake()
        {
            Log = Logger;
            Instance = this;
            Settings = new ModConfig(Config);
            PrankCatalog.Validate();
            Runner = new PrankRunner();
            Director = new FunDirector();
            Window = new FunWindow();
            // Events are hooked only after every static above is assigned, because the handlers
            // read Settings, Window and Director.
            Runner.Applied += OnPrankApplied;
            SceneManager.sceneLoaded += OnSceneLoaded;

            _harmony = new Harmony(Guid);
            _harmony.PatchAll(typeof(InputBlockPatch));
            _harmony.PatchAll(typeof(CursorPatch));
            _harmony.PatchAll(typeof(PauseBlockPatch));

            Log.LogInfo($"{Name} loaded. Press {Settings.ToggleKey.Value} to open the menu.");
        }

        private static void OnPrankApplied(Prank prank, int count)
        {
            if (Settings.ShowCaptions.Value) Captions.ShowRandom();
        }

        private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            Window.Close();
            Director.ResetTimer();
            SpawnPranks.ForgetAll();
            ChickenPranks.Reset();
        }

        private void Update()
        {
            Keyboard keyboard = Keyboard.current;
            // Keyboard.current is null when no keyboard is connected, so it is checked before
            // indexing.
            if (keyboard != null && keyboard[Settings.ToggleKey.Value].wasPressedThisFrame) Window.Toggle();
            Window.Tick();
            Director.Tick(Runner);
            ChickenPranks.Tick();
            Captions.Tick();
        }

        private void OnGUI()
        {
            // IMGUI paints later calls on top, so captions stay visible over the open window.
            Window.OnGUI();
            Captions.Draw();
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Runner.Applied -= OnPrankApplied;
            Window.Close();
            // The null check covers an Awake that threw before the Harmony instance was created.
            _harmony?.UnpatchSelf();
        }
    }
}
