using IsntItReallyFunHuh.Patches;
using Photon.Pun;
using UnityEngine;

namespace IsntItReallyFunHuh.Pranks
{
    /// <summary>
    /// Applies and clears statuses. The local scout gets them directly, the host sends them as a
    /// status array, and other clients pin the scout with the status attached and release it.
    /// </summary>
    internal static class StatusPranks
    {
        /// <summary>
        /// These are the only statuses Chaos can pick.
        /// </summary>
        private static readonly CharacterAfflictions.STATUSTYPE[] ChaosPool =
        {
            CharacterAfflictions.STATUSTYPE.Poison,
            CharacterAfflictions.STATUSTYPE.Cold,
            CharacterAfflictions.STATUSTYPE.Hot,
            CharacterAfflictions.STATUSTYPE.Drowsy,
            CharacterAfflictions.STATUSTYPE.Injury,
            CharacterAfflictions.STATUSTYPE.Hunger,
            CharacterAfflictions.STATUSTYPE.Spores,
        };

        /// <summary>Share of a target's current statuses cleared by "mercy".</summary>
        public static float RestoreFraction { get; set; } = 1f;

        /// <summary>Applies a meter increase of the given amount. A no-op for zero or less.</summary>
        public static void Apply(Character target, CharacterAfflictions.STATUSTYPE type, float amount)
        {
            if (amount <= 0f)
            {
                return;
            }

            // The order of these checks matters: the local scout is handled directly even on the
            // host, and the pin path is only for non-host clients targeting others.
            if (target.IsLocal)
            {
                target.refs.afflictions.AddStatus(type, amount, false, true, true, false, false);
                return;
            }

            if (PhotonNetwork.IsMasterClient)
            {
                ApplyFromMaster(target, type, amount);
                return;
            }

            // The status rides on the stick RPC. An unstick is sent straight after it, so the
            // scout is not left held.
            Pin(target, type, amount);
            Rpc.Send(target, "RPCA_Unstick");
        }

        private static void ApplyFromMaster(Character target, CharacterAfflictions.STATUSTYPE type, float amount)
        {
            // The array is indexed by status type, and every other entry stays zero, so only this
            // one status changes.
            var values = new float[CharacterAfflictions.NumStatusTypes];
            values[(int)type] = amount;
            target.photonView.RPC("RPC_ApplyStatusesFromFloatArray", RpcTarget.All, values);
        }

        private static void Pin(Character target, CharacterAfflictions.STATUSTYPE type, float amount)
        {
            var torso = target.GetBodypart(BodypartType.Torso);
            // If the torso or its rig is missing, the character's centre is used as the anchor
            // instead.
            var position = torso != null && torso.Rig != null ? torso.Rig.transform.position : target.Center;
            Rpc.Send(
                target,
                "RPCA_Stick",
                BodypartType.Torso,
                position,
                position,
                type,
                amount);
        }

        public static void Chaos(Character target, float amount)
        {
            // The integer Random.Range excludes its upper bound, so there are 2 to 4 draws.
            // Repeats are skipped, which leaves 1 to 4 distinct statuses.
            var slots = Random.Range(2, 5);
            var chosen = new System.Collections.Generic.List<CharacterAfflictions.STATUSTYPE>();
            for (var i = 0; i < slots; i++)
            {
                var type = ChaosPool[Random.Range(0, ChaosPool.Length)];
                if (chosen.Contains(type))
                {
                    // Skipping is deliberate; a repeated pick is not drawn again.
                    continue;
                }

                chosen.Add(type);
                // Each status gets 50–100% of the amount, clamped to [0.05, 1]. An amount of 0.6
                // gives 0.3–0.6, and an amount of 0 still applies 0.05.
                Apply(target, type, Mathf.Clamp(amount * Random.Range(0.5f, 1f), 0.05f, 1f));
            }
        }

        /// <summary>
        /// Wakes the scout up; the host also removes the set share of its current statuses.
        /// </summary>
        public static void Mercy(Character target, float amount)
        {
            // Any client sends the wake-up. Only the host goes on to clear statuses.
            Rpc.Send(target, "RPCA_UnPassOut");

            if (!PhotonNetwork.IsMasterClient)
            {
                return;
            }

            var restore = Mathf.Clamp01(RestoreFraction);
            if (restore <= 0f)
            {
                return;
            }

            var afflictions = target.refs.afflictions;
            var values = new float[CharacterAfflictions.NumStatusTypes];
            for (var i = 0; i < values.Length; i++)
            {
                var type = (CharacterAfflictions.STATUSTYPE)i;

                // Petrify is left at zero, so mercy never reduces it.
                if (type == CharacterAfflictions.STATUSTYPE.Petrify)
                {
                    values[i] = 0f;
                    continue;
                }

                var current = afflictions.GetCurrentStatus(type);
                // Negative entries remove status. A current value of 0.8 with a restore of 0.5
                // sends -0.4.
                values[i] = -current * restore;
            }

            try
            {
                target.photonView.RPC("RPC_ApplyStatusesFromFloatArray", RpcTarget.All, values);
            }
            catch (System.Exception e)
            {
                Plugin.Log.LogWarning($"Could not clear statuses: {e.Message}");
            }
        }

        public static void Glue(Character target)
        {
            // With an amount of zero the pin adds no status, and unlike Apply, no unstick follows.
            Pin(target, CharacterAfflictions.STATUSTYPE.Web, 0f);
        }

        public static void Unstick(Character target)
        {
            Rpc.Send(target, "RPCA_Unstick");
        }
    }
}
