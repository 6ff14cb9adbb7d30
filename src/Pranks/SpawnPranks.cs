/*
 * Spawns the game's Scoutmaster and mushroom zombie prefabs over Photon near each target, then
 * after a short delay uses coroutines on the plugin instance to make them chase the target, freeze
 * them in place, or turn a hidden zombie into a skeleton. Spawn records each instantiated view in
 * the shared Spawned list, which Count prunes and ClearAll and ForgetAll empty. Placement takes a
 * point from SideDirection or RandomAround, drops it onto terrain with GroundPoint and turns the
 * NPC toward the target with Facing. Scoutmaster, Zombies and Skeletons return how many views they
 * created, skipping targets without a PhotonView and failed spawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace IsntItReallyFunHuh.Pranks
{
    /// <summary>
    /// Network-visible monster pranks. Photon instantiates the vanilla prefabs, so every client
    /// sees the Scoutmaster or zombie rather than a local impostor.
    /// </summary>
    internal static class SpawnPranks
    {
        private const string ScoutmasterPrefab = "Character_Scoutmaster";
        private const string ZombiePrefab = "MushroomZombie";

        /// <summary>
        /// Holds each view created through Spawn on this client; an entry compares equal to null
        /// once its object is destroyed, which Count and ClearAll both handle.
        /// </summary>
        private static readonly List<PhotonView> Spawned = new();

        /// <summary>Views spawned by this client and still alive.</summary>
        public static int Count
        {
            get
            {
                // Pruning destroyed views before counting keeps the number accurate after objects
                // vanish by other means, such as the skeleton conversion destroying its zombie.
                Spawned.RemoveAll(static view => view == null);
                return Spawned.Count;
            }
        }

        public static int Scoutmaster(IReadOnlyList<Character> targets, SpawnSide side, float distance, bool live)
        {
            var count = 0;
            foreach (var target in targets)
            {
                if (target?.photonView == null)
                {
                    continue;
                }

                // For a distance of 10 and side Behind, the point lies 10 m behind the target's
                // flattened facing before it is dropped onto the ground.
                var offset = SideDirection(target, side);
                var near = target.Center + offset * distance;
                var position = GroundPoint(near);
                var rotation = Facing(position, target);

                var view = Spawn(ScoutmasterPrefab, position, rotation);
                if (view == null)
                {
                    continue;
                }

                if (live)
                {
                    Plugin.Instance.StartCoroutine(ScoutmasterChase(view, target, 0.25f));
                }
                else
                {
                    Plugin.Instance.StartCoroutine(ScoutmasterFreeze(view, 0.25f));
                }

                count++;
            }

            return count;
        }

        public static int Zombies(IReadOnlyList<Character> targets, int count, float radius, bool live)
        {
            var spawned = 0;
            foreach (var target in targets)
            {
                if (target?.photonView == null)
                {
                    continue;
                }

                // A count of zero or less still spawns one per target; with 3 targets and a count
                // of 4, up to 12 zombies are created, and only successful spawns are counted.
                for (var i = 0; i < Mathf.Max(1, count); i++)
                {
                    var position = GroundPoint(RandomAround(target, radius));
                    var view = Spawn(ZombiePrefab, position, Facing(position, target));
                    if (view == null)
                    {
                        continue;
                    }

                    if (live)
                    {
                        Plugin.Instance.StartCoroutine(ZombieChase(view, target, 0.35f));
                    }
                    else
                    {
                        Plugin.Instance.StartCoroutine(ZombieFreeze(view, 0.35f));
                    }

                    spawned++;
                }
            }

            return spawned;
        }

        /// <summary>
        /// Spawns a mushroom zombie, hides its renderers and turns it into a skeleton shortly after.
        /// </summary>
        public static int Skeletons(IReadOnlyList<Character> targets, int count, float radius)
        {
            var spawned = 0;
            foreach (var target in targets)
            {
                if (target?.photonView == null)
                {
                    continue;
                }

                for (var i = 0; i < Mathf.Max(1, count); i++)
                {
                    var position = GroundPoint(RandomAround(target, radius));
                    var view = Spawn(ZombiePrefab, position, Facing(position, target));
                    if (view == null)
                    {
                        continue;
                    }

                    // Hiding the renderers right away keeps the zombie out of sight during the
                    // short wait before the skeleton call.
                    view.GetComponent<MushroomZombie>()?.HideAllRenderers();

                    Plugin.Instance.StartCoroutine(SkeletonFromZombie(view, 0.2f));
                    spawned++;
                }
            }

            return spawned;
        }

        public static int ClearAll()
        {
            var removed = 0;
            foreach (var view in Spawned)
            {
                // Only the owner may destroy their own networked object.
                if (view == null || !view.IsMine)
                {
                    continue;
                }

                PhotonNetwork.Destroy(view.gameObject);
                removed++;
            }

            // The list is emptied even of views this client does not own, so those stop counting
            // toward Count.
            Spawned.Clear();
            return removed;
        }

        /// <summary>
        /// Leaving the room destroys everything this client owned automatically, so the list is
        /// just cleared without sending pointless RPCs.
        /// </summary>
        public static void ForgetAll()
        {
            Spawned.Clear();
        }

        private static PhotonView Spawn(string prefabName, Vector3 position, Quaternion rotation)
        {
            // Photon can only instantiate networked objects inside a room, so spawning outside one
            // logs and returns null, which every caller treats as a skipped spawn.
            if (!PhotonNetwork.InRoom)
            {
                Plugin.Log.LogInfo($"Cannot spawn '{prefabName}' outside of a Photon room.");
                return null;
            }

            // Any exception from Instantiate is logged and turned into null, so one failed spawn
            // does not abort the loops over targets or their counts.
            try
            {
                var instance = PhotonNetwork.Instantiate(prefabName, position, rotation);
                var view = instance != null ? instance.GetComponent<PhotonView>() : null;
                if (view != null)
                {
                    Spawned.Add(view);
                }
                else
                {
                    Plugin.Log.LogWarning($"Spawned '{prefabName}' without a PhotonView.");
                }

                return view;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning($"Could not spawn '{prefabName}' at {position}: {e}");
                return null;
            }
        }

        // Deferred so the NPC has finished its own Awake/Start before we poke its target.
        private static IEnumerator ScoutmasterChase(PhotonView view, Character target, float delay)
        {
            yield return new WaitForSeconds(delay);
            // The view or the target may have been destroyed during the delay, so both are checked
            // before the RPC is sent.
            if (view == null || target?.photonView == null)
            {
                yield break;
            }

            // A long target duration keeps it on the player.
            view.RPC("RPCA_SetCurrentTarget", RpcTarget.All, target.photonView.ViewID, 3600f);
        }

        private static IEnumerator ScoutmasterFreeze(PhotonView view, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (view == null)
            {
                yield break;
            }

            var scoutmaster = view.GetComponent<Scoutmaster>();
            if (scoutmaster == null)
            {
                yield break;
            }

            // Disabling the component stops its behaviour on this client.
            scoutmaster.enabled = false;
            view.GetComponent<Character>()?.input?.ResetInput();
        }

        private static IEnumerator ZombieChase(PhotonView view, Character target, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (view == null || target?.photonView == null)
            {
                yield break;
            }

            var zombie = view.GetComponent<MushroomZombie>();
            if (zombie == null)
            {
                yield break;
            }

            Wake(zombie);
            view.RPC("RPCA_SetCurrentTarget", RpcTarget.All, target.photonView.ViewID, 3600f);
            // The state is set locally and also broadcast with RPC_SyncState, so this client and
            // the others agree on Chase.
            zombie.currentState = MushroomZombie.State.Chase;
            view.RPC("RPC_SyncState", RpcTarget.All, (int)MushroomZombie.State.Chase, false, 0f, false);
        }

        private static IEnumerator ZombieFreeze(PhotonView view, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (view == null)
            {
                yield break;
            }

            var zombie = view.GetComponent<MushroomZombie>();
            if (zombie == null)
            {
                yield break;
            }

            // Freezing still wakes the zombie and sets it to Attack for all clients before its
            // behaviour is disabled here.
            Wake(zombie);
            zombie.currentState = MushroomZombie.State.Attack;
            view.RPC("RPC_SyncState", RpcTarget.All, (int)MushroomZombie.State.Attack, false, 0f, false);

            // Disabled so it stays where it was spawned.
            zombie.enabled = false;
            zombie.character.input?.ResetInput();
        }

        // Turns the zombie into a skeleton on every client, then removes the zombie if this
        // client owns it.
        private static IEnumerator SkeletonFromZombie(PhotonView view, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (view != null)
            {
                view.RPC("RPC_SpawnSkelly", RpcTarget.All);
            }

            // A second 0.2 second wait separates the skeleton call from the destroy, giving the
            // skeleton time to appear before the zombie is removed.
            yield return new WaitForSeconds(0.2f);
            if (view != null && view.IsMine)
            {
                PhotonNetwork.Destroy(view.gameObject);
            }
        }

        /// <summary>Wakes the zombie and clears its passed-out state.</summary>
        private static void Wake(MushroomZombie zombie)
        {
            zombie.WakeUpFromSleep();
            var character = zombie.character;
            character.data.passedOut = false;
            character.data.fullyPassedOut = false;
            character.data.fallSeconds = 0f;
            character.data.currentRagdollControll = 1f;
        }

        private static Vector3 SideDirection(Character target, SpawnSide side)
        {
            // The facing is flattened onto the horizontal plane; if the target looks almost
            // straight up or down the flat vector is near zero, so world forward is used instead.
            var forward = Vector3.ProjectOnPlane(target.transform.forward, Vector3.up);
            if (forward.sqrMagnitude < 0.01f)
            {
                forward = Vector3.forward;
            }

            forward.Normalize();
            // Up crossed with forward gives the target's right side in Unity's left-handed axes,
            // so Left is its negation, and any side not listed falls back to front.
            var right = Vector3.Cross(Vector3.up, forward);

            return side switch
            {
                SpawnSide.Behind => -forward,
                SpawnSide.Left => -right,
                SpawnSide.Right => right,
                _ => forward,
            };
        }

        private static Vector3 RandomAround(Character target, float radius)
        {
            // The radius is at least 0.5 m and the offset lies anywhere in a flat disc around the
            // target's center; a radius of 8 gives a point up to 8 m away horizontally at the
            // center's height.
            var flat = UnityEngine.Random.insideUnitCircle * Mathf.Max(0.5f, radius);
            return target.Center + new Vector3(flat.x, 0f, flat.y);
        }

        /// <summary>
        /// Drops the point onto the terrain below it, or keeps it when no ground is found.
        /// </summary>
        private static Vector3 GroundPoint(Vector3 near)
        {
            // The ray starts 25 m above the point and reaches 60 m, so it finds terrain from 25 m
            // above down to 35 m below the point, ignoring triggers, and the hit is lifted 0.15 m.
            var origin = near + Vector3.up * 25f;
            if (Physics.Raycast(
                    origin,
                    Vector3.down,
                    out var hit,
                    60f,
                    HelperFunctions.terrainMapMask,
                    QueryTriggerInteraction.Ignore))
            {
                return hit.point + Vector3.up * 0.15f;
            }

            return near;
        }

        private static Quaternion Facing(Vector3 from, Character target)
        {
            // Height is ignored so the NPC turns only around the vertical axis; when it stands
            // almost exactly at the target's center, identity is used because LookRotation needs a
            // non-zero direction.
            var direction = target.Center - from;
            direction.y = 0f;
            return direction.sqrMagnitude > 0.001f ? Quaternion.LookRotation(direction.normalized) : Quaternion.identity;
        }
    }
}
