// Stand-in for the game's world pieces that the plugin and its patches touch (camera, loading
// screen, pause menu, cursor, line checks), and a host-side builder of a room of scouts.
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;

public static class HelperFunctions
{
    public enum LayerType
    {
        TerrainMap
    }

    public static int terrainMapMask = 1 << 20;

    /// <summary>The first ground between the two points; an empty hit when there is none.</summary>
    public static RaycastHit LineCheck(Vector3 from, Vector3 to, LayerType layerType, float radius, QueryTriggerInteraction triggerInteraction)
    {
        Physics.Raycast(from, to - from, out var hit, (to - from).magnitude, terrainMapMask, triggerInteraction);
        return hit;
    }
}

public class MainCamera : MonoBehaviour
{
    public static MainCamera instance;

    private void Awake() => instance = this;
}

public static class LoadingScreenHandler
{
    public static bool loading;
}

public class GUIManager : MonoBehaviour
{
    public static GUIManager instance;

    public bool pauseMenuOpen;

    private void Awake() => instance = this;

    private void Update() => UpdatePaused();

    /// <summary>Opens or closes the pause menu when the local scout pressed pause, then clears the press.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdatePaused()
    {
        var input = Character.localCharacter?.input;
        if (input != null && input.pauseWasPressed)
        {
            pauseMenuOpen = !pauseMenuOpen;
            input.pauseWasPressed = false;
        }
    }
}

public class CursorHandler : MonoBehaviour
{
    /// <summary>The game keeps the cursor locked and hidden while it plays.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
}

/// <summary>
/// Host side: a room as the game has it once a run has loaded. The first scout is the local one
/// and the master client; every scout has its own view and owner.
/// </summary>
public static class Room
{
    /// <summary>Prefab names in the item database; the jetpack's is the plugin's own guess.</summary>
    public static readonly string[] ItemNames =
    {
        "Airplane Food", "Granola Bar", "TrailMix", "ScoutCookies", "Energy Drink",
        "Balloon", "BalloonBunch", "Dynamite", "Jetpack", "Rope", "Lantern", "Compass"
    };

    private static readonly Color[] Colors =
    {
        new(0.95f, 0.55f, 0.2f), new(0.3f, 0.6f, 0.95f), new(0.4f, 0.8f, 0.35f), new(0.85f, 0.35f, 0.7f)
    };

    public static void Build(params (string name, Vector3 position)[] scouts)
    {
        PhotonNetwork.InRoom = true;
        LoadingScreenHandler.loading = false;
        for (var i = 0; i < scouts.Length; i++)
        {
            var owner = new Photon.Realtime.Player(scouts[i].name);
            var body = new GameObject(scouts[i].name);
            body.transform.position = scouts[i].position;
            body.AddComponent<PhotonView>().Owner = owner;
            body.AddComponent<CharacterAfflictions>();
            body.AddComponent<CharacterCustomization>().PlayerColor = Colors[i % Colors.Length];
            body.AddComponent<CharacterItems>();
            body.AddComponent<CharacterInput>();
            body.AddComponent<Rigidbody>();
            var character = body.AddComponent<Character>();

            var playerObject = new GameObject(scouts[i].name + " (player)");
            playerObject.AddComponent<PhotonView>().Owner = owner;
            character.player = playerObject.AddComponent<Player>();
            if (i == 0)
            {
                Character.localCharacter = character;
                PhotonNetwork.LocalPlayer = PhotonNetwork.MasterClient = owner;
            }
        }

        new GameObject("GameUtils").AddComponent<PhotonView>().gameObject.AddComponent<GameUtils>();
        new GameObject("GUIManager").AddComponent<GUIManager>();
        new GameObject("CursorHandler").AddComponent<CursorHandler>();
        new GameObject("UIPlayerNames").AddComponent<UIPlayerNames>();
        new GameObject("MainCamera").AddComponent<MainCamera>().transform.position = Character.localCharacter.Center;
        FillItemsAndPrefabs();
    }

    private static void FillItemsAndPrefabs()
    {
        var items = ItemDatabase.Instance.Objects;
        items.Clear();
        PhotonNetwork.Prefabs.Clear();
        foreach (var name in ItemNames)
        {
            items.Add(new GameObject(name).AddComponent<Item>());
            PhotonNetwork.Prefabs["0_Items/" + name] = spawned =>
            {
                spawned.name = name;
                spawned.AddComponent<Item>();
            };
        }

        PhotonNetwork.Prefabs["Character_Scoutmaster"] = spawned =>
        {
            spawned.name = "Scoutmaster";
            spawned.AddComponent<CharacterInput>();
            spawned.AddComponent<Character>().isBot = true;
            spawned.AddComponent<Scoutmaster>();
        };
        PhotonNetwork.Prefabs["MushroomZombie"] = spawned =>
        {
            spawned.name = "Mushroom zombie";
            spawned.AddComponent<CharacterInput>();
            spawned.AddComponent<Character>().isBot = true;
            spawned.AddComponent<MushroomZombie>();
        };
    }
}
