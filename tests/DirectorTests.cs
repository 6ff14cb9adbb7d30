/*
 * Covers the Fun Director, which pranks scouts on a timer once it is enabled from its tab. It also
 * covers the menu footer, with its amount slider, random prank, hover hints and recent list, and
 * the captions drawn after a prank. The tests move time forward with Engine.Run and count entries
 * in Plugin.Runner.Log, one for each prank run, to tell whether pranks fired.
 */
using System.Linq;
using IsntItReallyFunHuh.Localization;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>Jobs 13-15: the Fun Director, the footer and the captions.</summary>
    public class DirectorTests : PluginHost
    {
        [Fact]
        public void Director_is_set_from_its_tab_and_pranks_on_its_timer()
        {
            // With the default settings the director is off, so 100 s pass without any prank.
            Engine.Run(100f);
            Assert.Empty(Plugin.Runner.Log);

            Press(Key.F8);
            Click("Director");
            // The interval snaps to 5 s steps. It is set first, since the timer is set on turning on.
            Slide(1, 17f);
            // Clicking Disabled turns the director on, and the other two toggles let it pick the
            // local scout and nasty pranks.
            Click("Disabled", "Include me", "Allow nasty pranks");
            var settings = Plugin.Settings;
            Assert.True(settings.DirectorEnabled.Value);
            Assert.True(settings.DirectorTargetsMe.Value);
            Assert.True(settings.DirectorUseNastyPranks.Value);
            Assert.Equal(15f, settings.DirectorInterval.Value);

            // 15 s jittered by 35% is at most 20.25 s, so two pranks are due by now.
            Engine.Run(45f);
            var fired = Plugin.Runner.Log.Count;
            Assert.True(fired > 0);
            // A manual prank adds exactly one run to the log, separate from the timer.
            Click("Prank someone right now");
            Assert.Equal(fired + 1, Plugin.Runner.Log.Count);
        }

        [Fact]
        public void Director_leaves_me_out_unless_include_me_is_on()
        {
            // Only Ada, the local scout, is left, so the director has no one to prank until it may
            // include her.
            foreach (var name in new[] { "Bram", "Cleo", "Dov" })
            {
                Object.Destroy(Scout(name).gameObject);
            }

            Plugin.Settings.DirectorEnabled.Value = true;
            Engine.Run(60f);
            Assert.Empty(Plugin.Runner.Log);

            Plugin.Settings.DirectorTargetsMe.Value = true;
            // By now 120 s have passed since the director was turned on, more than the 101.25 s
            // that a 75 s interval can stretch to with 35% jitter.
            Engine.Run(60f);
            Assert.NotEmpty(Plugin.Runner.Log);
        }

        [Fact]
        public void Footer_sets_the_amount_runs_a_random_prank_and_shows_notices_and_the_two_newest_lines()
        {
            Target("Bram");
            Slide(3, 0.8f);
            Assert.Contains("80%", Screen());
            Click("Poison", "Freeze", "Heat");
            Assert.Equal(0.8f, Status(Bram, CharacterAfflictions.STATUSTYPE.Poison), 3);
            // Recent mischief lists the newest prank first, so the two rows after its heading are
            // Heat then Freeze.
            var lines = Screen().Split('\n').SkipWhile(line => line != "Recent mischief").Skip(1).Take(2).ToList();
            Assert.EndsWith("Heat × 1", lines[0]);
            Assert.EndsWith("Freeze × 1", lines[1]);

            Click("Random prank");
            Assert.Equal(4, Plugin.Runner.Log.Count);

            // Clicking Bram's row again drops the only target, so a random prank has no one to
            // hit.
            Click("Bram (down)", "Random prank");
            Assert.Contains("No targets selected", Screen());
        }

        [Fact]
        public void Footer_shows_the_hovered_pranks_hint_or_the_host_only_text_for_a_guest()
        {
            Press(Key.F8);
            Click("Pranks");
            Assert.Contains(Loc.Get("window.amount_hint"), Screen());
            GUI.HoverNext("Trip");
            Assert.Contains("A sudden meeting with the ground.", Screen());

            Guest();
            GUI.HoverNext("Zombify");
            Assert.Contains(Loc.Get("window.host_only"), Screen());
        }

        [Fact]
        public void Captions_follow_a_prank_run_out_and_can_be_turned_off()
        {
            var captions = Enumerable.Range(0, 12).Select(i => Loc.Get("caption." + i)).ToList();
            Target("Bram");
            Click("Poison");
            Press(Key.F8);
            Assert.Contains(Screen().Split('\n')[0], captions);
            Engine.Run(3.7f);
            // 3.7 s after the prank the caption has run out, and nothing is drawn.
            Assert.Equal(string.Empty, Screen());

            Plugin.Settings.ShowCaptions.Value = false;
            Press(Key.F8);
            Click("Poison");
            Press(Key.F8);
            Assert.Equal(string.Empty, Screen());
        }
    }
}
