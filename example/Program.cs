// The host's part: what BepInEx, Unity and the game do around the plugin, on the stand-ins.
// It builds a room, loads the plugin as BepInEx's chainloader does, then reads one command a
// line from standard input (see README.md).
using System;
using System.Globalization;
using System.Linq;
using IsntItReallyFunHuh;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

// BepInEx loads plugins as the game starts, before any run has loaded.
new GameObject("BepInEx_Manager").AddComponent<Plugin>();
Room.Build(("Ada", new Vector3(0f, 0f, 0f)), ("Bram", new Vector3(4f, 0f, 6f)), ("Cleo", new Vector3(-5f, 0f, 8f)), ("Dov", new Vector3(8f, 0f, -3f)));
Engine.Frame();

string line;
while ((line = Console.ReadLine()) != null)
{
    // Split into at most two pieces: the command word, then everything after it as one argument,
    // spaces and all. "click Chase #2" gives "click" and "Chase #2".
    var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    // Blank lines and lines starting with # are skipped before the echo, so a script can carry its
    // own comments.
    if (parts.Length == 0 || parts[0].StartsWith('#'))
    {
        continue;
    }

    var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
    Console.WriteLine("> " + line.Trim());
    // A mistyped command is reported and the run goes on.
    try
    {
        switch (parts[0])
        {
            case "key":
                // Key names match ignoring case. An unknown name throws ArgumentException, which
                // the catch below reports.
                Keyboard.Press(Enum.Parse<Key>(arg, true));
                Engine.Frame();
                break;
            case "click":
            case "hover":
                // "click Chase #2" clicks the second button of that text; hover takes the same form.
                var nth = arg.LastIndexOf(" #", StringComparison.Ordinal);
                // "Chase #2" gives ("Chase", 2), and text without " #" gives the whole argument
                // and 1. LastIndexOf keeps an earlier " #" as part of the text. A non-number after
                // it throws FormatException.
                var (text, count) = (nth < 0 ? arg : arg[..nth], nth < 0 ? 1 : int.Parse(arg[(nth + 2)..]));
                if (parts[0] == "click")
                {
                    GUI.ClickNext(text, count);
                }
                else
                {
                    GUI.HoverNext(text, count);
                }

                Engine.Frame();
                // Checked only after the frame has run, because the click or hover is handled
                // during that frame.
                if ((parts[0] == "click" ? GUI.Missed : GUI.HoverMissed) is { } missed)
                {
                    Console.WriteLine($"(nothing on screen reads '{missed}')");
                }

                break;
            case "slide":
                var slide = arg.Split(' ');
                // "slide 2 0.5" gives slider 2 and value 0.5. The invariant culture keeps the
                // decimal point the same everywhere. With no value, slide[1] throws
                // IndexOutOfRangeException.
                GUI.SlideNext(int.Parse(slide[0]), float.Parse(slide[1], CultureInfo.InvariantCulture));
                Engine.Frame();
                break;
            case "type":
                GUI.TypeNext(arg);
                Engine.Frame();
                break;
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "aim":
                var camera = MainCamera.instance.transform;
                // The camera is set at the local scout and turned toward the named one, so that
                // scout is straight ahead.
                camera.position = Character.localCharacter.Center;
                camera.forward = Scout(arg).Center - camera.position;
                Engine.Frame();
                break;
            case "host":
            case "guest":
                // As a guest, Bram's owner becomes master, so IsMasterClient turns false for the
                // local player.
                PhotonNetwork.MasterClient = parts[0] == "host" ? PhotonNetwork.LocalPlayer : Scout("Bram").photonView.Owner;
                Engine.Frame();
                Console.WriteLine(PhotonNetwork.IsMasterClient ? "You are the lobby host." : "You are a guest; Bram hosts.");
                break;
            case "scene":
                SceneManager.LoadScene("Level_1");
                Engine.Frame();
                break;
            case "show":
                Engine.Frame();
                // A line that repeats the one before it is shown once.
                foreach (var drawn in GUI.Drawn.Where((text, i) => i == 0 || text != GUI.Drawn[i - 1]))
                {
                    Console.WriteLine("  " + drawn);
                }

                var cursorFree = Cursor.visible && Cursor.lockState == CursorLockMode.None;
                Console.WriteLine($"  (game: pause menu {(GUIManager.instance.pauseMenuOpen ? "open" : "closed")}, cursor {(cursorFree ? "free" : "locked")})");
                break;
            case "scouts":
                Engine.Frame();
                foreach (var scout in Character.AllCharacters.Where(c => c.IsPlayerControlled))
                {
                    Console.WriteLine("  " + Describe(scout));
                }

                break;
            case "world":
                Engine.Frame();
                World();
                break;
            default:
                Console.WriteLine("Unknown command. Commands: key, click, hover, slide, type, wait, aim, host, guest, scene, show, scouts, world.");
                break;
        }
    }
    catch (Exception e) when (e is ArgumentException or FormatException or IndexOutOfRangeException)
    {
        Console.WriteLine($"(cannot do that: {e.Message})");
    }
}

// Matched by name ignoring case, among player-controlled characters only.
static Character Scout(string name) =>
    Character.AllCharacters.FirstOrDefault(c => c.IsPlayerControlled && string.Equals(c.characterName, name, StringComparison.OrdinalIgnoreCase))
    ?? throw new ArgumentException($"No scout is called '{name}'.");

static string Describe(Character scout)
{
    var data = scout.data;
    // Only statuses above zero are listed, as whole percents: 0.25 shows as "25%".
    var statuses = Enum.GetValues<CharacterAfflictions.STATUSTYPE>()
        .Where(type => scout.refs.afflictions.GetCurrentStatus(type) > 0f)
        .Select(type => $"{type} {Mathf.RoundToInt(scout.refs.afflictions.GetCurrentStatus(type) * 100f)}%");
    var states = new[]
    {
        data.passedOut ? "passed out" : null, data.dead ? "dead" : null, data.stuck ? "stuck" : null,
        data.fallSeconds > 0f ? $"falling {data.fallSeconds:0.0} s" : null, data.zombified ? "zombified" : null,
        scout.refs.customization.isCannibalizable ? "seen as chicken" : null,
        scout.forceReceived.sqrMagnitude > 0f ? $"pushed {scout.forceReceived}" : null,
    }.Where(state => state != null);
    var slots = scout.player.Slots.Select(slot => slot.IsEmpty() ? "-" : slot.prefab.name);
    return $"{scout.characterName}{(scout.IsLocal ? " (you)" : string.Empty)} at {scout.transform.position}"
        + $" | statuses: {string.Join(", ", statuses.DefaultIfEmpty("none"))} | {string.Join(", ", states.DefaultIfEmpty("fine"))}"
        + $" | holding {(data.currentItem != null ? data.currentItem.name : "nothing")} | slots: {string.Join(", ", slots)}";
}

static void World()
{
    static string Target(Character target) => target != null ? target.characterName : "nobody";
    var lines = Engine.Find<Scoutmaster>().Select(s => $"Scoutmaster at {s.transform.position}, {(s.enabled ? "active" : "standing still")}, target {Target(s.currentTarget)}"
            + (s.targetForcedUntil > Time.time ? $" (forced for {s.targetForcedUntil - Time.time:0} s)" : string.Empty))
        .Concat(Engine.Find<MushroomZombie>().Select(z => $"Mushroom zombie at {z.transform.position}, {(z.enabled ? "active" : "standing still")}, state {z.currentState}, target {Target(z.currentTarget)}"))
        .Concat(Engine.Find<GameObject>().Where(o => o.name == "Skeleton").Select(o => $"Skeleton at {o.transform.position}"))
        .Concat(Engine.Find<Item>().Where(i => i.photonView != null).Select(i => $"Item {i.name} on the ground at {i.transform.position}"))
        .ToList();
    foreach (var text in lines.DefaultIfEmpty("Nothing spawned, nothing on the ground."))
    {
        Console.WriteLine("  " + text);
    }
}
