/*
 * Checks the chicken illusion prank as host and as guest. It covers who is drawn as a chicken, how
 * hunger is spread over the other scouts, and what ending the prank or loading a scene undoes.
 * Each test picks Bram through the menu, clicks the prank and reads the drawn screen after every
 * step.
 */
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;
using Type = CharacterAfflictions.STATUSTYPE;

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>Job 8: the chicken illusion, as host and as guest.</summary>
    public class ChickenTests : PluginHost
    {
        private static bool SeenAsChicken(Character scout) => scout.refs.customization.isCannibalizable;

        [Fact]
        public void Chicken_illusion_as_host_shows_the_chosen_and_ends_with_hunger_taken_back()
        {
            var cleo = Scout("Cleo");
            // Cleo is hungry already, so nothing is added to her, and nothing taken back.
            cleo.refs.afflictions.currentStatuses[(int)Type.Hunger] = 0.9f;
            Target("Bram");
            Click("Pranks", "Chicken illusion");
            Assert.Contains("Chicken illusion active on 1 scout(s).", Screen());
            Assert.True(SeenAsChicken(Bram));
            Assert.False(SeenAsChicken(cleo));
            // Ada and Dov start at zero hunger and are raised to 0.7, while Bram, the chosen
            // scout, keeps zero.
            Assert.InRange(Status(Ada, Type.Hunger), 0.7f, 0.71f);
            Assert.InRange(Status(Scout("Dov"), Type.Hunger), 0.7f, 0.71f);
            Assert.Equal(0f, Status(Bram, Type.Hunger));
            Assert.Equal(0.9f, Status(cleo, Type.Hunger));

            Click("End chicken illusion");
            Assert.DoesNotContain("Chicken illusion active", Screen());
            Assert.False(SeenAsChicken(Bram));
            Assert.True(Bram.data.cannibalismPermitted);
            Assert.True(cleo.data.cannibalismPermitted);
            // Ending takes Ada's added 0.7 back to zero, and Cleo's 0.9 stays because nothing was
            // added to her.
            Assert.Equal(0f, Status(Ada, Type.Hunger), 3);
            Assert.Equal(0.9f, Status(cleo, Type.Hunger));
        }

        [Fact]
        public void Chicken_illusion_ended_by_a_guest_is_suppressed_and_a_scene_load_forgets_it()
        {
            Guest();
            Target("Bram");
            Click("Pranks", "Chicken illusion");
            Screen();
            Assert.True(SeenAsChicken(Bram));
            Assert.InRange(Status(Scout("Cleo"), Type.Hunger), 0.7f, 0.71f);

            Click("End chicken illusion");
            Assert.Contains("Cancelled as a guest", Screen());
            Assert.False(SeenAsChicken(Bram));
            // As a guest, ending still clears Bram's chicken look, but Ada's 0.7 hunger is not
            // taken back.
            Assert.InRange(Status(Ada, Type.Hunger), 0.7f, 0.71f);

            // The illusion is started again and a scene is loaded. F8 then reopens the menu that
            // the load closed, which must no longer show an active line.
            Click("Chicken illusion");
            SceneManager.LoadScene("Level_2");
            Press(Key.F8);
            Assert.DoesNotContain("Chicken illusion active", Screen());
        }
    }
}
