using Photon.Pun;

namespace IsntItReallyFunHuh.Patches
{
    /// <summary>
    /// Sends the game's own RPCs. PUN hands an RPC to every component on the view's object, so
    /// Character, CharacterItems and CharacterAfflictions RPCs all go through the scout's view.
    /// </summary>
    internal static class Rpc
    {
        /// <summary>
        /// Sent to every client, so each one applies the same change to its copy of the scout.
        /// </summary>
        public static void Send(Character target, string method, params object[] args)
        {
            target.photonView.RPC(method, RpcTarget.All, args);
        }
    }
}
