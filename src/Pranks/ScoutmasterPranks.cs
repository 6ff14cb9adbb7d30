using System;
using Photon.Pun;

namespace IsntItReallyFunHuh.Pranks
{
    /// <summary>
    /// Points the scene's Scoutmasters at a scout, or calls them off, through their own target RPC.
    /// </summary>
    internal static class ScoutmasterPranks
    {
        public static void Hunt(Character target, float amount)
        {
            if (Scoutmaster.AllScoutmasters.Count == 0)
            {
                throw new InvalidOperationException("There is no Scoutmaster in this scene.");
            }

            // The target is forced for 25 s at the lowest strength (5%) and 120 s at full, so the
            // Scoutmaster does not drop it for somebody closer.
            var seconds = 20f + (100f * amount);
            foreach (var scoutmaster in Scoutmaster.AllScoutmasters.ToArray())
            {
                scoutmaster.photonView.RPC("RPCA_SetCurrentTarget", RpcTarget.All, target.photonView.ViewID, seconds);
            }
        }

        public static void CallOff(Character target, float amount)
        {
            // Only a Scoutmaster after this scout is called off; one after somebody else goes on.
            foreach (var scoutmaster in Scoutmaster.AllScoutmasters.ToArray())
            {
                if (scoutmaster.currentTarget == target)
                {
                    scoutmaster.photonView.RPC("RPCA_SetCurrentTarget", RpcTarget.All, -1, 0f);
                }
            }
        }
    }
}
