/*
 * Applies a prank's Execute to each target and counts the successes, catching failures per target.
 * After any hit it records a timestamped line in a log capped at five entries and raises Applied.
 * RunGlobal does the same once, against the local scout.
 */
using System;
using System.Collections.Generic;
using IsntItReallyFunHuh.Localization;

namespace IsntItReallyFunHuh.Core;

/// <summary>
/// Applies pranks and keeps a bounded log of the most recent ones (oldest first).
/// </summary>
internal sealed class PrankRunner
{
    private const int MaxLogEntries = 5;
    private readonly Queue<string> _log = new();

    public event Action<Prank, int> Applied;

    public IReadOnlyCollection<string> Log => _log;

    /// <summary>Applies the prank to every target. Returns how many it hit.</summary>
    public int Run(Prank prank, IReadOnlyList<Character> targets, float amount)
    {
        var hit = 0;
        foreach (var target in targets)
        {
            // Null targets are skipped and not counted.
            if (target == null) continue;
            // Each target gets its own try, so one exception is logged and the rest still run.
            try
            {
                prank.Execute(target, amount);
                hit++;
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning($"Prank '{prank.Id}' failed on '{PlayerRegistry.NameOf(target)}': {e}");
            }
        }

        // Only successful runs reach the log and the Applied event.
        if (hit > 0)
        {
            var entry = Loc.Format("log.applied", prank.Label, hit);
            // With five entries already queued, a sixth enqueue drops the oldest, keeping five.
            _log.Enqueue($"{DateTime.Now:HH:mm:ss}  {entry}");
            while (_log.Count > MaxLogEntries) _log.Dequeue();

            Applied?.Invoke(prank, hit);
        }
        else
        {
            Plugin.Log.LogInfo($"Prank '{prank.Id}' found no valid targets.");
        }

        return hit;
    }

    /// <summary>Runs a <see cref="Prank.Global"/> prank once, against the local scout.</summary>
    public int RunGlobal(Prank prank, float amount)
    {
        try
        {
            // If Execute throws, RunGlobal returns 0 and neither logs an entry nor raises Applied.
            prank.Execute(Character.localCharacter, amount);
            _log.Enqueue($"{DateTime.Now:HH:mm:ss}  {Loc.Format("log.applied", prank.Label, 1)}");
            while (_log.Count > MaxLogEntries) _log.Dequeue();
            Applied?.Invoke(prank, 1);
            return 1;
        }
        catch (Exception e)
        {
            Plugin.Log.LogWarning($"Global prank '{prank.Id}' failed: {e}");
            return 0;
        }
    }
}
