/*
 * Checks the status pranks: single status buttons as host and guest, random chaos, mercy, and the
 * glue and unstick pair. Each test picks targets through the menu and reads statuses straight from
 * the scout's afflictions.
 */
using System;
using System.Linq;
using Xunit;
using Type = CharacterAfflictions.STATUSTYPE;

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>Jobs 4 and 7: the status buttons, chaos, mercy, glue and unstick.</summary>
    public class StatusTests : PluginHost
    {
        [Fact]
        public void Status_buttons_add_the_strength_locally_as_host_and_as_guest()
        {
            Target("Ada (you)", "Bram");
            // The strength slider snaps to 5% steps.
            Slide(1, 0.32f);
            // The slider value of 0.32 snaps to 0.3, and Poison adds that amount to both targets.
            Click("Poison");
            Assert.Equal(0.3f, Status(Ada, Type.Poison), 3);
            Assert.Equal(0.3f, Status(Bram, Type.Poison), 3);

            Guest();
            // As a guest, the status still lands on both targets at the same strength.
            Click("Freeze");
            Assert.Equal(0.3f, Status(Ada, Type.Cold), 3);
            Assert.Equal(0.3f, Status(Bram, Type.Cold), 3);
            // The guest's path pins the scout to carry the status, then lets go.
            Assert.False(Bram.data.stuck);
        }

        [Fact]
        public void Chaos_adds_one_to_four_distinct_statuses_within_the_strength()
        {
            Target("Bram");
            // Twenty rolls, each on cleared statuses, check that 1 to 4 statuses get a value from
            // 0.05 to 0.45.
            for (var i = 0; i < 20; i++)
            {
                Array.Clear(Bram.refs.afflictions.currentStatuses);
                Click("Random chaos");
                var added = Bram.refs.afflictions.currentStatuses.Where(value => value > 0f).ToList();
                Assert.InRange(added.Count, 1, 4);
                Assert.All(added, value => Assert.InRange(value, 0.05f, 0.45f));
            }
        }

        [Fact]
        public void Mercy_wakes_and_the_host_clears_the_restore_share_but_not_petrify()
        {
            Target("Bram");
            Bram.refs.afflictions.currentStatuses[(int)Type.Poison] = 0.8f;
            Bram.refs.afflictions.currentStatuses[(int)Type.Petrify] = 0.5f;
            Slide(2, 0.5f);
            // Bram is passed out before Mercy is tried.
            Assert.True(Bram.data.passedOut);

            Click("Mercy");
            Assert.False(Bram.data.passedOut);
            // With the second slider at 0.5, half of the 0.8 poison is cleared, leaving 0.4, and
            // petrify stays.
            Assert.Equal(0.4f, Status(Bram, Type.Poison), 3);
            Assert.Equal(0.5f, Status(Bram, Type.Petrify), 3);

            Guest();
            // As a guest, Mercy clears no more poison.
            Click("Mercy");
            Assert.Equal(0.4f, Status(Bram, Type.Poison), 3);
        }

        [Fact]
        public void Glue_pins_without_a_status_and_unstick_releases()
        {
            Target("Bram", "Cleo");
            Click("Pranks", "Glue");
            Assert.True(Bram.data.stuck);
            Assert.Equal(0f, Bram.refs.afflictions.Sum);

            Click("Unstick");
            Assert.False(Bram.data.stuck);
            Assert.False(Scout("Cleo").data.stuck);

            Click("Glue", "Unstick everyone");
            Assert.False(Scout("Cleo").data.stuck);
            // Unstick everyone covers all four scouts, not just the two targets.
            Assert.Contains("Released 4 scouts.", Screen());
        }
    }
}
