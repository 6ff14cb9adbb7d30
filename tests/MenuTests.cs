/*
 * Checks the plugin's start and stop, the menu toggle, and how the menu holds the cursor and
 * gameplay input. It also checks how targets follow the chosen mode. Load and unload are judged
 * from the bound settings, the captured log and Harmony's patch records. Menu behaviour is judged
 * from what each frame draws, the cursor state and Ada's position after W is pressed.
 */
using System.Linq;
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>Jobs 1-3: load, the menu and its input blocking, and the target modes.</summary>
    public class MenuTests : PluginHost
    {
        /// <summary>
        /// True only when Harmony lists the plugin's GUID among the method's patch owners; a method
        /// with no patch info gives null, which compares as false.
        /// </summary>
        private static bool Patched(System.Type type, string method) =>
            Harmony.GetPatchInfo(AccessTools.Method(type, method))?.Owners.Contains(Plugin.Guid) == true;

        [Fact]
        public void Load_binds_defaults_checks_the_catalog_patches_and_logs()
        {
            var settings = Plugin.Settings;
            Assert.Equal(Key.F8, settings.ToggleKey.Value);
            Assert.True(settings.BlockGameplayInput.Value);
            Assert.Equal(1f, settings.UiScale.Value);
            Assert.True(settings.ShowCaptions.Value);
            Assert.False(settings.DirectorEnabled.Value);
            Assert.Equal(75f, settings.DirectorInterval.Value);
            Assert.False(settings.DirectorTargetsMe.Value);
            Assert.False(settings.DirectorUseNastyPranks.Value);
            Assert.Contains("[Info   :Isn't it really fun, huh?] Isn't it really fun, huh? loaded. Press F8 to open the menu.", Log.ToString());
            Assert.DoesNotContain("Missing localization", Log.ToString());
            Assert.True(Patched(typeof(CharacterInput), "Sample"));
            Assert.True(Patched(typeof(CursorHandler), "Update"));
            Assert.True(Patched(typeof(GUIManager), "UpdatePaused"));
        }

        [Fact]
        public void Unloading_removes_the_patches()
        {
            // Destroying the plugin's GameObject, as an unload would, must take its patches off.
            Object.Destroy(Engine.Find<Plugin>().Single().gameObject);

            Assert.False(Patched(typeof(CharacterInput), "Sample"));
            Assert.False(Patched(typeof(GUIManager), "UpdatePaused"));
        }

        [Fact]
        public void Menu_opens_frees_the_cursor_blocks_input_and_closes()
        {
            Press(Key.F8);
            Press(Key.W);
            Assert.Contains("Targets", Screen());
            Assert.True(Cursor.visible);
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            // With input blocked, W leaves Ada at the origin.
            Assert.Equal(Vector3.zero, Ada.transform.position);

            // Escape closes the menu instead of opening the pause menu.
            Press(Key.Escape);
            Assert.False(GUIManager.instance.pauseMenuOpen);
            Assert.DoesNotContain("Targets", Screen());
            Assert.False(Cursor.visible);

            Press(Key.F8);
            Press(Key.F8);
            Assert.DoesNotContain("Targets", Screen());
            Press(Key.W);
            // With the menu closed again, W moves Ada one unit forward, and Escape opens the pause
            // menu.
            Assert.Equal(1f, Ada.transform.position.z);
            Press(Key.Escape);
            Assert.True(GUIManager.instance.pauseMenuOpen);
        }

        [Fact]
        public void Menu_lets_the_scout_move_when_blocking_is_off_and_a_scene_load_resets_it_all()
        {
            Plugin.Settings.BlockGameplayInput.Value = false;
            Plugin.Settings.DirectorEnabled.Value = true;
            Press(Key.F8);
            Press(Key.W);
            Assert.Equal(1f, Ada.transform.position.z);
            Click("Spawns", "Spawn zombies");
            // The director has a countdown running, which the scene load must zero along with the
            // spawn pranks and the open menu.
            Assert.True(Plugin.Director.SecondsLeft > 0f);

            SceneManager.LoadScene("Level_2");
            Assert.Equal(0f, Plugin.Director.SecondsLeft);
            Assert.Equal(0, Pranks.SpawnPranks.Count);
            Assert.DoesNotContain("Targets", Screen());
        }

        [Fact]
        public void Targets_follow_the_mode_picks_and_aim()
        {
            Press(Key.F8);
            // The default mode selects three of the four scouts, and Everyone takes all four.
            Assert.Contains("3 selected", Screen());
            Click("Everyone");
            Assert.Contains("4 selected", Screen());

            // Clicking a name picks that scout alone, a second name adds to the pick, and clicking
            // a picked name again removes it.
            Click("Bram");
            Assert.Contains("1 selected", Screen());
            Click("Cleo");
            Assert.Contains("2 selected", Screen());
            Click("Bram");
            Assert.Contains("1 selected", Screen());

            Click("In front");
            // In front needs a scout in the camera's aim, and turning the camera toward Bram's
            // center selects him.
            Assert.Contains("Look at a scout first", Screen());
            var camera = MainCamera.instance.transform;
            camera.forward = Bram.Center - camera.position;
            Assert.Contains("1 selected", Screen());
            Click("Pranks", "Have a rest");
            Assert.True(Bram.data.passedOut);
        }
    }
}
