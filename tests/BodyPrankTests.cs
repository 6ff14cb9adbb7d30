/*
 * Drives the plugin's menu by clicking button labels and checks what each prank does to the scout
 * named Bram, or to Cleo: body pranks change his passed-out state, fall time, received force,
 * position and held item. A prank with nothing to act on reports failure on screen and in the log,
 * and adds nothing to the runner's log. Nasty pranks act only on a second "Confirm?" click made
 * within a time limit. Zombify is refused for a guest and works once the local player is the
 * master client.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>Jobs 5 and 6: the body pranks and the nasty ones with their confirmation.</summary>
    public class BodyPrankTests : PluginHost
    {
        [Fact]
        public void Body_pranks_act_on_the_picked_scout()
        {
            Target("Bram");
            Click("Pranks", "Have a rest", "Trip");
            Assert.True(Bram.data.passedOut);
            Assert.True(Bram.data.fallSeconds > 0f);
            Click("Wake up");
            Assert.False(Bram.data.passedOut);
            Assert.Equal(0f, Bram.data.fallSeconds);
            Click("To the sky");
            Assert.True(Bram.forceReceived.y > 0f);

            Click("Come here");
            Assert.Equal(new Vector3(0f, 0f, 1.5f), Bram.transform.position);
            Click("Surprise relocation");
            // Relocation puts Bram beside one of the other three scouts, 1.5 units along z from
            // them, so landing next to any of the three passes.
            var besideOthers = new[] { "Ada", "Cleo", "Dov" }.Select(name => Scout(name).transform.position + new Vector3(0f, 0f, 1.5f));
            Assert.Contains(Bram.transform.position, besideOthers);

            var ground = Bram.transform.position;
            Click("Sky teleport (fake)");
            Assert.True(Bram.transform.position.y > 50f);
            // Two seconds is about 40 frames at Engine.Step 0.05. By then the fake teleport must
            // have put Bram back on the exact ground point, while after the real one he is still
            // above 50.
            Engine.Run(2f);
            Assert.Equal(ground, Bram.transform.position);
            Click("Sky teleport (real)");
            Engine.Run(2f);
            Assert.True(Bram.transform.position.y > 50f);

            Click("Items", "Balloon", "Pranks", "Drop it");
            Assert.Null(Bram.data.currentItem);
            // Exactly one live Item, the dropped Balloon, has a photonView, and Single throws if
            // there are none or several.
            Assert.Equal("Balloon", Engine.Find<Item>().Single(item => item.photonView != null).name);
        }

        [Fact]
        public void A_body_prank_with_nothing_to_act_on_is_not_counted()
        {
            Target("Bram");
            Click("Pranks", "Drop it");
            Assert.Contains("Nothing happened. Check the BepInEx log.", Screen());
            Assert.Contains("Their hands are empty.", Log.ToString());
            Assert.Empty(Plugin.Runner.Log);
        }

        [Fact]
        public void Nasty_pranks_act_on_the_second_click_and_zombify_is_for_the_host()
        {
            Target("Bram");
            Click("Pranks", "Kill");
            Assert.False(Bram.data.dead);
            Click("Confirm?");
            Assert.True(Bram.data.dead);

            // The confirmation runs out after 4 s.
            Click("Bram (down)", "Cleo", "Petrify");
            Engine.Run(4.1f);
            Click("Petrify");
            Assert.Equal(0f, Status(Scout("Cleo"), CharacterAfflictions.STATUSTYPE.Petrify));
            Click("Confirm?");
            Assert.Equal(1f, Status(Scout("Cleo"), CharacterAfflictions.STATUSTYPE.Petrify));

            Guest();
            Click("Zombify");
            var screen = Screen();
            Assert.Contains("Only the lobby host can use this one.", screen);
            Assert.DoesNotContain("Confirm?", screen);

            // With the local player as master client, the same Zombify click now offers its
            // confirmation and zombifies Cleo, adding one MushroomZombie.
            PhotonNetwork.MasterClient = PhotonNetwork.LocalPlayer;
            Click("Zombify", "Confirm?");
            Assert.True(Scout("Cleo").data.zombified);
            Assert.Single(Engine.Find<MushroomZombie>());
        }
    }
}
