/*
 * Fires a random prank at a random scout on a timer kept in unscaled time, with _nextAt as the
 * shared state. Zero in _nextAt means nothing is scheduled, so the first Tick after enabling only
 * schedules, and a later Tick fires once that time has passed. Every Fire ends in a reschedule,
 * whether it ran a prank or found no target or candidate.
 */
using System.Collections.Generic;
using System.Linq;
using IsntItReallyFunHuh.Config;
using IsntItReallyFunHuh.Core;
using Photon.Pun;
using UnityEngine;

namespace IsntItReallyFunHuh.Director
{
    /// <summary>
    /// Fires random pranks on a jittered timer.
    /// </summary>
    internal sealed class FunDirector
    {
        private float _nextAt;

        public float SecondsLeft => _nextAt <= 0f ? 0f : Mathf.Max(0f, _nextAt - Time.unscaledTime);

        public void ResetTimer() => _nextAt = 0f;

        public void Tick(PrankRunner runner)
        {
            var settings = Plugin.Settings;
            if (!settings.DirectorEnabled.Value)
            {
                // Zeroing here means re-enabling the director waits a fresh interval instead of
                // firing at a stale time.
                _nextAt = 0f;
                return;
            }

            if (!PhotonNetwork.InRoom || LoadingScreenHandler.loading)
            {
                return;
            }

            if (_nextAt <= 0f)
            {
                Schedule(settings);
                return;
            }

            if (Time.unscaledTime >= _nextAt)
            {
                Fire(runner);
            }
        }

        public void FireNow() => Fire(Plugin.Runner);

        private void Fire(PrankRunner runner)
        {
            var settings = Plugin.Settings;

            var pool = PlayerRegistry.Players();
            if (!settings.DirectorTargetsMe.Value)
            {
                pool.Remove(Character.localCharacter);
            }

            if (pool.Count == 0)
            {
                Schedule(settings);
                return;
            }

            var candidates = PrankCatalog.All
                .Where(p => p.DirectorSafe && p.Available && !p.Global && (settings.DirectorUseNastyPranks.Value || !p.Nasty))
                .ToList();

            if (candidates.Count == 0)
            {
                Schedule(settings);
                return;
            }

            var prank = candidates[Random.Range(0, candidates.Count)];
            var target = pool[Random.Range(0, pool.Count)];

            // The amount is drawn between 0.4 and 0.85, so director pranks never run at full
            // strength.
            runner.Run(prank, new List<Character> { target }, Random.Range(0.4f, 0.85f));
            Schedule(settings);
        }

        private void Schedule(ModConfig settings)
        {
            // The interval is at least 15 seconds and is scaled by 0.65 to 1.35; with a setting of
            // 60 the next prank comes 39 to 81 seconds later.
            var interval = Mathf.Max(15f, settings.DirectorInterval.Value);
            _nextAt = Time.unscaledTime + (interval * Random.Range(0.65f, 1.35f));
        }
    }
}
