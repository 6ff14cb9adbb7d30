using System;
using System.Collections.Generic;
using IsntItReallyFunHuh.Patches;
using Photon.Pun;
using UnityEngine;

namespace IsntItReallyFunHuh.Pranks
{
    /// <summary>
    /// Item gifts and the inventory wipe. Gifts are asked of the host, which spawns the item into
    /// the scout's hands, so they work from a guest too.
    /// </summary>
    internal static class ItemPranks
    {
        /// <summary>
        /// Prefab names as the item database and Photon's prefab pool know them.
        /// </summary>
        private const string BalloonPrefab = "Balloon";
        private const string JetpackPrefab = "Jetpack";
        private const string ExplosivePrefab = "Dynamite";
        private static readonly string[] FoodPrefabs = { "Airplane Food", "Granola Bar", "TrailMix", "ScoutCookies", "Energy Drink" };

        /// <summary>
        /// The prefab names of every item in the database, sorted. Empty until a run has loaded.
        /// </summary>
        public static IReadOnlyList<string> ItemNames()
        {
            var names = new List<string>();
            foreach (var item in ItemDatabase.Instance.Objects)
            {
                if (item != null) names.Add(item.name);
            }

            names.Sort(StringComparer.Ordinal);
            return names;
        }

        /// <summary>
        /// Asks the host to put the item into the scout's hands. False when the name is unknown or
        /// the scout has no view.
        /// </summary>
        public static bool Give(Character target, string prefabName)
        {
            if (target == null || target.photonView == null || !ItemDatabase.TryGetItem(prefabName, out var item))
            {
                return false;
            }

            GameUtils.instance.InstantiateAndGrab(item, target);
            return true;
        }

        public static void RandomGift(Character target)
        {
            var names = ItemNames();
            if (names.Count == 0)
            {
                throw new InvalidOperationException("The item database is not loaded yet.");
            }

            GiveOrThrow(target, names[UnityEngine.Random.Range(0, names.Count)]);
        }

        public static void Food(Character target)
        {
            GiveOrThrow(target, FoodPrefabs[UnityEngine.Random.Range(0, FoodPrefabs.Length)]);
        }

        public static void Balloon(Character target)
        {
            GiveOrThrow(target, BalloonPrefab);
        }

        public static void Jetpack(Character target)
        {
            GiveOrThrow(target, JetpackPrefab);
        }

        public static void Explosive(Character target)
        {
            // A world item rather than a gift, so it lies at their feet instead of in their hands.
            var spawned = PhotonNetwork.Instantiate("0_Items/" + ExplosivePrefab, target.transform.position + (Vector3.up * 0.3f), Quaternion.identity);
            if (spawned == null)
            {
                throw new InvalidOperationException($"Could not spawn '{ExplosivePrefab}'.");
            }
        }

        public static void ClearInventory(Character target)
        {
            // The held object goes first; emptying the slots alone would leave it in their hands.
            Rpc.Send(target, "DestroyHeldItemRpc");
            var player = target.player;
            foreach (var slot in player.itemSlots)
            {
                player.EmptySlot(Optionable<byte>.Some(slot.itemSlotID));
            }

            // On a guest EmptySlot asks the host, which is the one that performs the cleanup.
            player.EmptySlot(Optionable<byte>.Some(player.backpackSlot.itemSlotID));
        }

        /// <summary>Throws when the gift could not be asked for, so the runner does not count it.</summary>
        private static void GiveOrThrow(Character target, string prefabName)
        {
            if (!Give(target, prefabName))
            {
                throw new InvalidOperationException($"Could not give '{prefabName}'.");
            }
        }
    }
}
