/*
 * Checks the Spawns tab, which places Scoutmasters, zombies and skeletons near the target in a
 * chosen spot and mode, then counts and removes what it placed. It also checks the prank pair that
 * sets or clears a Scoutmaster's target. Each spawn gets half a second of game time to appear
 * before the test looks for it.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>Jobs 9 and 12: the Scoutmaster pranks and the Spawns tab.</summary>
    public class SpawnTests : PluginHost
    {
        [Fact]
        public void Spawns_place_scoutmasters_zombies_and_skeletons_and_remove_them()
        {
            Target("Bram");
            Click("Spawns", "Behind");
            Slide(1, 10f);
            Click("Spawn Scoutmaster");
            Engine.Run(0.5f);
            var standing = Engine.Find<Scoutmaster>().Single();
            // Behind with a distance of 10 takes Bram's z of 6 back to -4 and raises the spawn
            // 0.15 up.
            Assert.Equal(new Vector3(4f, 0.15f, -4f), standing.transform.position);
            Assert.False(standing.enabled);

            Click("Chase", "Spawn Scoutmaster");
            Slide(2, 3f);
            Click("Spawn zombies");
            Engine.Run(0.5f);
            Assert.Equal(Bram, Engine.Find<Scoutmaster>().Last().currentTarget);
            var zombies = Engine.Find<MushroomZombie>();
            Assert.Equal(3, zombies.Count);
            Assert.All(zombies, zombie => Assert.Equal(MushroomZombie.State.Chase, zombie.currentState));
            Assert.All(zombies, zombie => Assert.Equal(Bram, zombie.currentTarget));

            // Clicks the second Stand still on screen, so the next zombies stand still; this skips
            // the missed-control check that Click makes.
            GUI.ClickNext("Stand still", 2);
            Engine.Frame();
            Click("Spawn zombies");
            Engine.Run(0.5f);
            Assert.Equal(3, Engine.Find<MushroomZombie>().Count(zombie => !zombie.enabled && zombie.currentState == MushroomZombie.State.Attack));

            Click("Spawn skeletons");
            Engine.Run(0.5f);
            Assert.Equal(2, Engine.Find<GameObject>().Count(obj => obj.name == "Skeleton"));
            // Skeleton spawns add no zombies. The 8 counted are the two Scoutmasters and six
            // zombies, without the two skeletons.
            Assert.Equal(6, Engine.Find<MushroomZombie>().Count);
            Assert.Contains("Spawned by this mod: 8", Screen());

            Click("Remove all spawned NPCs");
            Assert.Contains("Removed 8 spawned NPCs.", Screen());
            Assert.Empty(Engine.Find<Scoutmaster>());
            Assert.Empty(Engine.Find<MushroomZombie>());
        }

        [Fact]
        public void Spawning_outside_a_room_spawns_nothing()
        {
            PhotonNetwork.InRoom = false;
            Target("Bram");
            Click("Spawns", "Spawn zombies");
            Assert.Contains("Nothing was spawned. Check the BepInEx log.", Screen());
        }

        [Fact]
        public void Scoutmaster_hunts_the_target_and_stands_down_only_from_it()
        {
            Target("Bram");
            Click("Pranks", "Scoutmaster, to them");
            // With no Scoutmaster in the scene, the prank fails and logs why.
            Assert.Contains("Nothing happened. Check the BepInEx log.", Screen());
            Assert.Contains("There is no Scoutmaster in this scene.", Log.ToString());

            Click("Spawns", "Chase", "Spawn Scoutmaster");
            Engine.Run(0.5f);
            // Cleo is added and Bram dropped, so Cleo is the only target and the Scoutmaster is
            // forced onto her for a while.
            Click("Cleo", "Bram", "Pranks", "Scoutmaster, to them");
            var scoutmaster = Scoutmaster.AllScoutmasters.Single();
            Assert.Equal(Scout("Cleo"), scoutmaster.currentTarget);
            Assert.True(scoutmaster.targetForcedUntil > Time.time);

            // Standing down with only Bram picked leaves Cleo as the target. The target clears
            // only once Cleo, the current target, is picked.
            Click("Cleo", "Bram", "Scoutmaster, stand down");
            Assert.Equal(Scout("Cleo"), scoutmaster.currentTarget);
            Click("Bram", "Cleo", "Scoutmaster, stand down");
            Assert.Null(scoutmaster.currentTarget);
        }
    }
}
