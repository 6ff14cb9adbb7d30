using System.Collections.Generic;
using UnityEngine;

namespace IsntItReallyFunHuh.Core;

/// <summary>
/// Resolves who the menu can prank.
/// </summary>
internal static class PlayerRegistry
{
    /// <summary>
    /// Every player-controlled scout we can act on.
    /// </summary>
    public static List<Character> Players()
    {
        // A new list is built on each call, so callers may change it without affecting later
        // calls.
        var list = new List<Character>();
        foreach (var c in Character.AllCharacters)
            if (c != null && c.IsPlayerControlled) list.Add(c);
        return list;
    }

    public static Character Local => Character.localCharacter;

    public static string NameOf(Character character)
    {
        var name = character.characterName;
        // The name falls back in order: the character name, then the Photon owner's nickname, then
        // "Scout".
        if (string.IsNullOrWhiteSpace(name))
        {
            var owner = character.photonView != null ? character.photonView.Owner : null;
            name = owner != null ? owner.NickName : "Scout";
        }
        return name;
    }

    public static Color ColorOf(Character character)
    {
        try
        {
            // Any exception while reading the customization chain gives white instead.
            return character.refs.customization.PlayerColor;
        }
        catch
        {
            return Color.white;
        }
    }

    public static bool IsDown(Character character)
    {
        // A character with no data counts as not down.
        return character.data != null && (character.data.dead || character.data.fullyPassedOut);
    }

    /// <summary>
    /// The scout closest to where the camera is aiming, for the "prank who I point at"
    /// flow. Returns null when nobody is roughly in the line of sight.
    /// </summary>
    public static Character FindAimed(float maxDistance = 40f, float maxAngle = 24f)
    {
        var local = Local;
        var cam = MainCamera.instance;
        if (local == null || cam == null) return null;

        var origin = cam.transform;
        Character best = null;
        var bestScore = float.MaxValue;

        foreach (var candidate in Players())
        {
            // The local scout can never be picked as the aim target.
            if (candidate == local) continue;

            var toTarget = candidate.Center - origin.position;
            var distance = toTarget.magnitude;
            // Distance and angle are checked before the line check, so the line check only runs
            // for candidates in range.
            if (distance > maxDistance) continue;

            var angle = Vector3.Angle(origin.forward, toTarget);
            if (angle > maxAngle) continue;

            // Something solid in between means they can't actually be seen.
            if (HelperFunctions.LineCheck(origin.position, candidate.Center, HelperFunctions.LayerType.TerrainMap, 0f, QueryTriggerInteraction.Ignore).transform != null) continue;

            // Closest to screen center wins, weighted a little by distance.
            var score = angle + distance * 0.15f;
            if (score < bestScore) { best = candidate; bestScore = score; }
        }

        return best;
    }
}
