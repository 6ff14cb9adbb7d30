/*
 * Checks the Items tab: fixed and random gifts put into a scout's slots, emptying a scout's
 * inventory, the explosive gift, and the searchable picker that gives one chosen item to every
 * target. Slots reads a scout's slots as prefab names, with a dash for an empty slot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace IsntItReallyFunHuh.Tests
{
    /// <summary>Jobs 10 and 11: the item gifts and the item picker.</summary>
    public class ItemTests : PluginHost
    {
        private static string[] Slots(Character scout) => scout.player.Slots.Select(slot => slot.IsEmpty() ? "-" : slot.prefab.name).ToArray();

        [Fact]
        public void Gifts_fill_the_slots_drop_an_explosive_and_empty_the_inventory()
        {
            Target("Bram");
            // Each gift takes the next slot. The random gift goes in the first, a snack from the
            // five listed below in the second, and the balloon in the third, which is also the
            // held item.
            Click("Items", "Random gift", "Snack", "Balloon");
            var slots = Slots(Bram);
            Assert.Contains(slots[0], Room.ItemNames);
            Assert.Contains(slots[1], new[] { "Airplane Food", "Granola Bar", "TrailMix", "ScoutCookies", "Energy Drink" });
            Assert.Equal("Balloon", slots[2]);
            Assert.Equal("Balloon", Bram.data.currentItem.name);

            ItemDatabase.TryGetItem("Rope", out Bram.player.backpackSlot.prefab);
            Click("Empty inventory", "Confirm?");
            Assert.Equal(new[] { "-", "-", "-", "-" }, Slots(Bram));
            Assert.Null(Bram.data.currentItem);

            // As a guest, gifting a jetpack and emptying the inventory still work.
            Guest();
            Click("Jetpack");
            Assert.Equal("Jetpack", Bram.data.currentItem.name);
            Click("Empty inventory", "Confirm?");
            Assert.Equal(new[] { "-", "-", "-", "-" }, Slots(Bram));

            Click("Explosive gift", "Confirm?");
            // The dynamite is the one item with a photon view, and it must land within one unit of
            // Bram.
            var dynamite = Engine.Find<Item>().Single(item => item.photonView != null);
            Assert.Equal("Dynamite", dynamite.name);
            Assert.True((dynamite.transform.position - Bram.transform.position).magnitude < 1f);
        }

        [Fact]
        public void Picker_lists_filters_selects_and_gives_to_every_target()
        {
            Target("Bram", "Cleo");
            Click("Items");
            Assert.Contains("[Airplane Food]   [Balloon]   [BalloonBunch]", Screen());

            // The search ignores case: "ball" keeps Balloon and BalloonBunch and drops Rope.
            GUI.TypeNext("ball");
            var screen = Screen();
            Assert.Contains("[Balloon]   [BalloonBunch]", screen);
            Assert.DoesNotContain("[Rope]", screen);

            Click("BalloonBunch", "Give to targets");
            Assert.Contains("Gave BalloonBunch to 2 scout(s).", Screen());
            Assert.Equal("BalloonBunch", Scout("Cleo").data.currentItem.name);

            GUI.TypeNext("zzz");
            Assert.Contains("No items match that search.", Screen());
        }

        [Fact]
        public void Without_an_item_database_the_picker_waits_and_gifts_fail()
        {
            // With no items in the database, the picker shows a wait message and a random gift
            // fails without logging a run.
            ItemDatabase.Instance.Objects.Clear();
            Target("Bram");
            Click("Items");
            Assert.Contains("The item database is not ready yet. Join a run first.", Screen());
            Click("Random gift");
            Assert.Contains("Nothing happened. Check the BepInEx log.", Screen());
            Assert.Empty(Plugin.Runner.Log);
        }
    }
}
