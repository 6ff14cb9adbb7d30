/*
 * Describes one prank as an immutable record: its key, its tab and the delegate that runs it on a
 * character with a strength value, plus init-only flags that callers filter on. The key also
 * selects the prank's label and hint text through Loc. TargetMode is a small value describing how
 * targets are chosen, and only the picking mode asks the user to select scouts.
 */
using System;
using IsntItReallyFunHuh.Localization;
using Photon.Pun;

namespace IsntItReallyFunHuh.Core
{
    internal sealed class Prank
    {
        public Prank(string id, PrankTab tab, Action<Character, float> execute)
        {
            Id = id;
            Tab = tab;
            Execute = execute;
        }

        public string Id { get; }

        public PrankTab Tab { get; }

        public Action<Character, float> Execute { get; }

        public bool Nasty { get; init; }

        public bool HostOnly { get; init; }

        public bool UsesAmount { get; init; }

        /// <summary>
        /// Ignores the target selection and is applied once.
        /// </summary>
        public bool Global { get; init; }

        /// <summary>Whether the director may pick this prank at random.</summary>
        public bool DirectorSafe { get; init; } = true;

        public string Label => Loc.Get($"prank.{Id}");

        public string Hint => Loc.Get($"prank.{Id}.hint");

        /// <summary>
        /// Host-only pranks report unavailable on every client except the Photon master client,
        /// while other pranks report available everywhere.
        /// </summary>
        public bool Available => !HostOnly || PhotonNetwork.IsMasterClient;
    }

    internal readonly struct TargetMode
    {
        private TargetMode(string id, bool needsPick)
        {
            Id = id;
            NeedsPick = needsPick;
        }

        public string Id { get; }

        public bool NeedsPick { get; }

        public static TargetMode AllButMe => new("all_but_me", false);

        public static TargetMode Everyone => new("everyone", false);

        public static TargetMode Picked => new("pick", true);

        public static TargetMode Aimed => new("aim", false);
    }
}
