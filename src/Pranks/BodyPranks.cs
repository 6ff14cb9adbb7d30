using System;
using System.Collections;
using IsntItReallyFunHuh.Core;
using IsntItReallyFunHuh.Patches;
using UnityEngine;

namespace IsntItReallyFunHuh.Pranks
{
    /// <summary>
    /// Pranks on the scout's body: sleep, falls, pushes, warps, drops and the nasty ones. Each
    /// goes through the game's own character RPCs, so every client sees the same thing. A prank
    /// with nothing to act on throws, so PrankRunner logs it and leaves it out of the count.
    /// </summary>
    internal static class BodyPranks
    {
        /// <summary>How far beside a scout a warped scout lands.</summary>
        private const float BesideDistance = 1.5f;

        /// <summary>How long the fake sky teleport keeps them up there before putting them back.</summary>
        private const float FakeSkySeconds = 1.5f;

        public static void Rest(Character target)
        {
            Rpc.Send(target, "RPCA_PassOut");
        }

        public static void Wake(Character target)
        {
            // A scout can be passed out and ragdolled at once, so both are cleared.
            Rpc.Send(target, "RPCA_UnPassOut");
            Rpc.Send(target, "RPCA_UnFall");
        }

        public static void Trip(Character target, float amount)
        {
            // Seconds on the floor grow with the strength: 1.2 s at the lowest (5%), 5 s at full.
            Rpc.Send(target, "RPCA_Fall", 1f + (4f * amount));
        }

        public static void Launch(Character target, float amount)
        {
            // The short fall makes the body limp first, so the push throws the whole ragdoll.
            Rpc.Send(target, "RPCA_Fall", 2f);
            Rpc.Send(target, "RPCA_AddForceToBodyPart", BodypartType.Hip, Vector3.zero, Vector3.up * (300f + (1200f * amount)));
        }

        public static void WarpToMe(Character target)
        {
            var local = PlayerRegistry.Local;
            if (local == null)
            {
                throw new InvalidOperationException("There is no local scout to bring them to.");
            }

            Warp(target, Beside(local), true);
        }

        public static void WarpToRandom(Character target)
        {
            var others = PlayerRegistry.Players();
            // The target itself is never the destination.
            others.Remove(target);
            if (others.Count == 0)
            {
                throw new InvalidOperationException("There is no other scout to send them to.");
            }

            Warp(target, Beside(others[UnityEngine.Random.Range(0, others.Count)]), true);
        }

        public static void WarpSkyReal(Character target, float amount)
        {
            Warp(target, SkyAbove(target, amount), false);
        }

        public static void WarpSkyFake(Character target, float amount)
        {
            var home = target.transform.position;
            Warp(target, SkyAbove(target, amount), false);
            Plugin.Instance.StartCoroutine(WarpBack(target, home));
        }

        public static void DropHeld(Character target)
        {
            var slot = target.refs.items.currentSelectedSlot;
            if (!slot.IsSome || target.data.currentItem == null)
            {
                throw new InvalidOperationException("Their hands are empty.");
            }

            // The item lands just in front of them, where they can see it go.
            Rpc.Send(target, "DropItemFromSlotRPC", slot.Value, target.Center + target.transform.forward);
        }

        public static void Kill(Character target)
        {
            // Their items fall where they stood.
            Rpc.Send(target, "RPCA_Die", target.Center);
        }

        public static void Petrify(Character target)
        {
            // Petrify is a status with no RPC of its own. Apply picks the path for local, host and
            // guest.
            StatusPranks.Apply(target, CharacterAfflictions.STATUSTYPE.Petrify, 1f);
        }

        public static void Zombify(Character target)
        {
            Rpc.Send(target, "RPCA_Zombify", target.Center);
        }

        private static void Warp(Character target, Vector3 position, bool poof)
        {
            Rpc.Send(target, "WarpPlayerRPC", position, poof);
        }

        private static Vector3 Beside(Character scout)
        {
            return scout.transform.position + (scout.transform.forward * BesideDistance);
        }

        private static Vector3 SkyAbove(Character target, float amount)
        {
            // The height grows with the strength: 62.5 m at the lowest (5%), 300 m at full.
            return target.transform.position + (Vector3.up * (50f + (250f * amount)));
        }

        private static IEnumerator WarpBack(Character target, Vector3 home)
        {
            yield return new WaitForSeconds(FakeSkySeconds);
            // The scout may have left during the wait.
            if (target != null)
            {
                Warp(target, home, false);
            }
        }
    }
}
