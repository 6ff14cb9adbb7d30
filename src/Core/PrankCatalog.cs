/*
 * Builds the fixed list of pranks the menu offers, once, in a static constructor. Each entry pairs
 * an id and tab with an action taking the target scout and the slider amount, plus flags set
 * through Add. Entries are added tab by tab (Status, then Prank, then Item), and that call order
 * is the order of All. Validate can then check every entry's localized texts against their raw
 * keys.
 */
using System;
using System.Collections.Generic;
using IsntItReallyFunHuh.Pranks;

namespace IsntItReallyFunHuh.Core;

/// <summary>
/// Every prank the menu offers. To add one: write the behavior in a helper class,
/// add a <see cref="Prank"/> entry here, and give it "prank.&lt;id&gt;" and
/// "prank.&lt;id&gt;.hint" localization keys.
/// </summary>
internal static class PrankCatalog
{
    /// <summary>
    /// Filled only by the static constructor. Items appear in the order of the Add calls.
    /// </summary>
    public static List<Prank> All { get; } = new();

    /// <summary>
    /// The runtime runs this once, before All is first read, so the list is complete by the time
    /// anything sees it.
    /// </summary>
    static PrankCatalog()
    {
        BuildStatusTab();
        BuildPrankTab();
        BuildItemTab();
    }

    /// <summary>Warns about missing localization keys so a forgotten entry is visible.</summary>
    public static void Validate()
    {
        // A Label or Hint equal to its raw key is taken to mean no text was found. For example, id
        // "poison" with no entry gives Label "prank.poison" and a warning.
        foreach (var prank in All)
        {
            if (prank.Label == $"prank.{prank.Id}") Plugin.Log.LogWarning($"Missing localization: prank.{prank.Id}");
            if (prank.Hint == $"prank.{prank.Id}.hint") Plugin.Log.LogWarning($"Missing localization: prank.{prank.Id}.hint");
        }
    }

    /// <summary>
    /// usesAmount  : the menu shows a +/- slider for this one.
    /// hostOnly    : only meaningful on the host.
    /// directorSafe: the Fun Director may roll it on its own schedule.
    /// global: runs once rather than once per selected scout.
    /// </summary>
    private static void Add(
        string id,
        PrankTab tab,
        Action<Character, float> execute,
        bool nasty = false,
        bool hostOnly = false,
        bool usesAmount = false,
        bool directorSafe = true,
        bool global = false)
    {
        // The flags are set in an initializer after construction. Because directorSafe defaults to
        // true, a new entry is eligible for the Director unless it opts out.
        var prank = new Prank(id, tab, execute)
        {
            Nasty = nasty,
            HostOnly = hostOnly,
            UsesAmount = usesAmount,
            DirectorSafe = directorSafe,
            Global = global
        };
        All.Add(prank);
    }

    private static void BuildStatusTab()
    {
        // Every status entry forwards the slider amount to StatusPranks.Apply with its matching
        // status type.
        Add("poison",   PrankTab.Status, (c, a) => StatusPranks.Apply(c, CharacterAfflictions.STATUSTYPE.Poison, a),   usesAmount: true);
        Add("cold",     PrankTab.Status, (c, a) => StatusPranks.Apply(c, CharacterAfflictions.STATUSTYPE.Cold, a),     usesAmount: true);
        Add("hot",      PrankTab.Status, (c, a) => StatusPranks.Apply(c, CharacterAfflictions.STATUSTYPE.Hot, a),      usesAmount: true);
        Add("drowsy",   PrankTab.Status, (c, a) => StatusPranks.Apply(c, CharacterAfflictions.STATUSTYPE.Drowsy, a),   usesAmount: true);
        Add("injury",   PrankTab.Status, (c, a) => StatusPranks.Apply(c, CharacterAfflictions.STATUSTYPE.Injury, a),   usesAmount: true);
        Add("hunger",   PrankTab.Status, (c, a) => StatusPranks.Apply(c, CharacterAfflictions.STATUSTYPE.Hunger, a),   usesAmount: true);
        Add("spores",   PrankTab.Status, (c, a) => StatusPranks.Apply(c, CharacterAfflictions.STATUSTYPE.Spores, a),   usesAmount: true);
        // Curse is the only status entry flagged nasty.
        Add("curse",    PrankTab.Status, (c, a) => StatusPranks.Apply(c, CharacterAfflictions.STATUSTYPE.Curse, a), nasty: true, usesAmount: true);
        // Chaos and Mercy are method groups that already match Action<Character, float>, so they
        // need no lambda.
        Add("chaos",    PrankTab.Status, StatusPranks.Chaos, usesAmount: true);
        Add("mercy",    PrankTab.Status, StatusPranks.Mercy, usesAmount: true);
    }

    private static void BuildPrankTab()
    {
        // Entries without a slider discard the amount with "_".
        Add("ragdoll",  PrankTab.Prank, (c, _) => BodyPranks.Rest(c));
        Add("wake",     PrankTab.Prank, (c, _) => BodyPranks.Wake(c));
        Add("trip",     PrankTab.Prank, (c, a) => BodyPranks.Trip(c, a), usesAmount: true);
        Add("launch",   PrankTab.Prank, (c, a) => BodyPranks.Launch(c, a), usesAmount: true);
        Add("warp_to_me",   PrankTab.Prank, (c, _) => BodyPranks.WarpToMe(c));
        Add("warp_random",  PrankTab.Prank, (c, _) => BodyPranks.WarpToRandom(c));
        // Both sky warps use the amount but are kept out of the Director's rotation.
        Add("warp_sky",  PrankTab.Prank, (c, a) => BodyPranks.WarpSkyReal(c, a), directorSafe: false, usesAmount: true);
        Add("warp_sky_fake", PrankTab.Prank, (c, a) => BodyPranks.WarpSkyFake(c, a), directorSafe: false, usesAmount: true);
        Add("chicken",  PrankTab.Prank, (c, _) => ChickenPranks.Activate(c), directorSafe: false);
        // This is the only global entry, and its lambda ignores the character, so it is meant to
        // run once rather than per scout.
        Add("chicken_off", PrankTab.Prank, (_, _) => ChickenPranks.Cancel(), directorSafe: false, global: true);
        Add("glue",     PrankTab.Prank, (c, _) => StatusPranks.Glue(c), directorSafe: false);
        Add("unstick",  PrankTab.Prank, (c, _) => StatusPranks.Unstick(c), directorSafe: false);
        Add("drop",     PrankTab.Prank, (c, _) => BodyPranks.DropHeld(c));
        // Passed as a method group, so Hunt receives the target and amount directly.
        Add("scoutmaster",  PrankTab.Prank, ScoutmasterPranks.Hunt, directorSafe: false, usesAmount: true);
        Add("scoutmaster_off", PrankTab.Prank, (c, a) => ScoutmasterPranks.CallOff(c, a), directorSafe: false);
        Add("kill",     PrankTab.Prank, (c, _) => BodyPranks.Kill(c), nasty: true);
        Add("petrify",  PrankTab.Prank, (c, _) => BodyPranks.Petrify(c), nasty: true);
        // Zombify is the only entry marked hostOnly, and it is also nasty.
        Add("zombify",  PrankTab.Prank, (c, _) => BodyPranks.Zombify(c), nasty: true, hostOnly: true);
    }

    private static void BuildItemTab()
    {
        Add("gift",            PrankTab.Item, (c, _) => ItemPranks.RandomGift(c));
        Add("gift_food",       PrankTab.Item, (c, _) => ItemPranks.Food(c));
        Add("gift_balloon",    PrankTab.Item, (c, _) => ItemPranks.Balloon(c));
        // The jetpack gift is the only item entry excluded from the Director that is not nasty.
        Add("gift_jetpack", PrankTab.Item, (c, _) => ItemPranks.Jetpack(c), directorSafe: false);
        Add("gift_bomb",    PrankTab.Item, (c, _) => ItemPranks.Explosive(c), nasty: true);
        // Clearing the inventory is both nasty and excluded from the Director.
        Add("clear_inventory",    PrankTab.Item, (c, _) => ItemPranks.ClearInventory(c), nasty: true, directorSafe: false);
    }
}
