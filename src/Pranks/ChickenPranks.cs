using System.Collections.Generic;
using IsntItReallyFunHuh.Core;
using IsntItReallyFunHuh.Patches;
using Photon.Pun;
using UnityEngine;

namespace IsntItReallyFunHuh.Pranks
{
    /// <summary>
    /// The chicken illusion rides on the game's cannibalism hallucination: an observer whose Hunger
    /// is at the threshold sees every scout that may be cannibalized as a chicken. So the chosen
    /// scouts are made cannibalizable, everyone else is not, and the observers are made hungry.
    /// </summary>
    internal static class ChickenPranks
    {
        /// <summary>Unscaled seconds between re-assertions, for joiners and observers who ate.</summary>
        private const float ReassertSeconds = 2f;

        /// <summary>
        /// Hunger is raised a hair past the threshold, so float rounding cannot leave it just under.
        /// </summary>
        private const float HungerMargin = 0.001f;

        private const CharacterAfflictions.STATUSTYPE Hunger = CharacterAfflictions.STATUSTYPE.Hunger;

        private static readonly HashSet<Character> Chosen = new();

        /// <summary>Each scout's cannibalismPermitted from before the prank first touched it.</summary>
        private static readonly Dictionary<Character, bool> Original = new();

        /// <summary>The Hunger this prank added to each observer, taken back by a host's cancel.</summary>
        private static readonly Dictionary<Character, float> AddedHunger = new();

        private static float _nextAssertAt;

        public static bool IsActive => Chosen.Count > 0;

        public static int TargetCount => Chosen.Count;

        public static void Activate(Character target)
        {
            Chosen.Add(target);
            // Asserted on the next tick rather than here, so that when several scouts are chosen
            // at once none of them is first made hungry as an observer of the others.
            _nextAssertAt = 0f;
        }

        public static void Tick()
        {
            if (IsActive && Time.unscaledTime >= _nextAssertAt)
            {
                Assert();
            }
        }

        public static void Cancel()
        {
            if (PhotonNetwork.IsMasterClient)
            {
                foreach (var pair in Original)
                {
                    if (pair.Key != null) Rpc.Send(pair.Key, "RPCA_SyncCanBeCannibalized", pair.Value);
                }

                foreach (var pair in AddedHunger)
                {
                    if (pair.Key != null) TakeBackHunger(pair.Key, pair.Value);
                }
            }
            else
            {
                // A guest cannot lower Hunger, so the chosen are made not cannibalizable instead,
                // which suppresses the illusion until the observers eat or the scene changes.
                foreach (var scout in Chosen)
                {
                    if (scout != null) Rpc.Send(scout, "RPCA_SyncCanBeCannibalized", false);
                }
            }

            Reset();
        }

        /// <summary>Forgets everything without sending anything, for a scene load.</summary>
        public static void Reset()
        {
            Chosen.Clear();
            Original.Clear();
            AddedHunger.Clear();
            _nextAssertAt = 0f;
        }

        private static void Assert()
        {
            _nextAssertAt = Time.unscaledTime + ReassertSeconds;
            // A chosen scout who left the room drops out of the set.
            Chosen.RemoveWhere(scout => scout == null);
            foreach (var scout in PlayerRegistry.Players())
            {
                var chosen = Chosen.Contains(scout);
                if (!Original.ContainsKey(scout)) Original[scout] = scout.data.cannibalismPermitted;
                // Sent only on a change, so the re-assertion does not flood the room.
                if (scout.data.cannibalismPermitted != chosen) Rpc.Send(scout, "RPCA_SyncCanBeCannibalized", chosen);
                if (!chosen) RaiseHunger(scout);
            }
        }

        private static void RaiseHunger(Character observer)
        {
            // Only what is missing is added, so an observer who is already hungry gets nothing.
            var missing = UIPlayerNames.CANNIBAL_HUNGER_THRESHOLD + HungerMargin - observer.refs.afflictions.GetCurrentStatus(Hunger);
            if (missing <= 0f)
            {
                return;
            }

            StatusPranks.Apply(observer, Hunger, missing);
            AddedHunger[observer] = AddedHunger.GetValueOrDefault(observer) + missing;
        }

        private static void TakeBackHunger(Character observer, float added)
        {
            var deltas = new float[CharacterAfflictions.NumStatusTypes];
            deltas[(int)Hunger] = -added;
            observer.photonView.RPC("RPC_ApplyStatusesFromFloatArray", RpcTarget.All, deltas);
        }
    }
}
