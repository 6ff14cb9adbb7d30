/*
 * Checks that settings are read from the plugin's config file on start and written back to it.
 * Restart writes the file and loads the plugin again, as a new start of the game would.
 */
using System.IO;
using System.Linq;
using IsntItReallyFunHuh.Localization;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>Job 16: the settings, read from and saved to the plugin's config file.</summary>
    public class SettingsTests : PluginHost
    {
        /// <summary>Writes the config file and loads the plugin again, as a new start of the game would.</summary>
        private static void Restart(params string[] lines)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
            File.WriteAllLines(ConfigPath, lines);
            // The old plugin is destroyed before a new one is added, so a single plugin reads the
            // file.
            Object.Destroy(Engine.Find<Plugin>().Single().gameObject);
            new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        }

        [Fact]
        public void Saved_settings_rebind_the_key_silence_captions_and_the_director_tab_saves()
        {
            Restart("# saved by an earlier start", "[General]", "ToggleKey = F9", "ShowCaptions = false");
            Press(Key.F8);
            // With the key moved to F9, F8 draws nothing, and captions are off.
            Assert.Equal(string.Empty, Screen());

            Press(Key.F9);
            Click("Pranks", "Trip");
            var captions = Enumerable.Range(0, 12).Select(i => Loc.Get("caption." + i));
            Assert.Empty(Screen().Split('\n').Intersect(captions));

            Click("Director", "Disabled");
            var saved = File.ReadAllLines(ConfigPath);
            // Turning the director on saves at once: Enabled = true appears under [Director], and
            // the saved key is kept.
            Assert.Contains("Enabled = true", saved.SkipWhile(line => line != "[Director]"));
            Assert.Contains("ToggleKey = F9", saved);
        }

        [Fact]
        public void A_bad_saved_key_still_loads_on_F8_and_the_menu_scale_is_kept_in_its_range()
        {
            Restart("[General]", "ToggleKey = NoSuchKey", "UiScale = 5");

            Assert.Contains("loaded. Press F8 to open the menu.", Log.ToString());
            // An unknown key falls back to F8, and a scale of 5 is held to the top of its range,
            // 1.6.
            Assert.Equal(1.6f, Plugin.Settings.UiScale.Value);
            Press(Key.F8);
            Assert.Contains("Targets", Screen());
        }
    }
}
