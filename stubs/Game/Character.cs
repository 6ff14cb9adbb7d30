// Stand-in for the game's scout: Character with its data, refs, input and body parts. Each RPC
// does the plain visible part of the real one (a flag, a status, a position, a received force).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;
using UnityEngine.InputSystem;

public enum BodypartType
{
    Hip,
    Torso,
    Head,
    Hand_R,
    Hand_L
}

public class Bodypart
{
    public Rigidbody Rig;
}

public class CharacterData
{
    public bool passedOut;
    public bool fullyPassedOut;
    public float fallSeconds;
    public float currentRagdollControll = 1f;
    public bool dead;
    public bool zombified;

    /// <summary>Whether a body part is pinned (RPCA_Stick).</summary>
    public bool stuck;

    /// <summary>The item in the scout's hands.</summary>
    public Item currentItem;

    public bool fullyConscious => !passedOut && !fullyPassedOut && !dead;

    public bool cannibalismPermitted { get; internal set; } = true;
}

public class CharacterRefs
{
    public CharacterAfflictions afflictions;
    public CharacterCustomization customization;
    public CharacterItems items;
}

public class CharacterInput : MonoBehaviour
{
    public Vector2 movementInput;
    public bool pauseWasPressed;

    /// <summary>Resets, then reads WASD and Escape from the keyboard.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Sample(bool playerMovementActive)
    {
        ResetInput();
        var keyboard = Keyboard.current;
        pauseWasPressed = keyboard.escapeKey.wasPressedThisFrame;
        if (playerMovementActive)
        {
            movementInput = new Vector2(Axis(keyboard, Key.D, Key.A), Axis(keyboard, Key.W, Key.S));
        }
    }

    public void ResetInput()
    {
        movementInput = Vector2.zero;
        pauseWasPressed = false;
    }

    private static float Axis(Keyboard keyboard, Key plus, Key minus) =>
        (keyboard[plus].wasPressedThisFrame ? 1f : 0f) - (keyboard[minus].wasPressedThisFrame ? 1f : 0f);
}

public class Character : MonoBehaviourPun
{
    /// <summary>Seconds a scout under the pass-out threshold stays out before waking.</summary>
    private const float WakeAfter = 3f;

    public static Character localCharacter;
    public static List<Character> AllCharacters = new();

    public CharacterData data = new();
    public CharacterRefs refs = new();
    public CharacterInput input;
    public Player player;

    /// <summary>Spawned NPCs (Scoutmaster, zombies) are bots.</summary>
    public bool isBot;

    /// <summary>Every force RPCA_AddForceToBodyPart has given the body, added up.</summary>
    public Vector3 forceReceived;

    private float _outFor;

    public bool IsLocal => this == localCharacter;

    public bool IsPlayerControlled => !isBot;

    public string characterName => isBot ? name : photonView.Owner.NickName;

    /// <summary>The torso, a metre above the feet.</summary>
    public Vector3 Center => transform.position + Vector3.up;

    public Bodypart GetBodypart(BodypartType type) => new() { Rig = GetComponent<Rigidbody>() };

    private void Awake()
    {
        AllCharacters.Add(this);
        refs.afflictions = GetComponent<CharacterAfflictions>();
        refs.customization = GetComponent<CharacterCustomization>();
        refs.items = GetComponent<CharacterItems>();
        input = GetComponent<CharacterInput>();
    }

    private void OnDestroy() => AllCharacters.Remove(this);

    private void Update()
    {
        if (IsLocal)
        {
            input.Sample(true);
            var step = input.movementInput;
            transform.position += (Vector3.Cross(Vector3.up, transform.forward) * step.x) + (transform.forward * step.y);
        }

        data.fallSeconds = Mathf.Max(0f, data.fallSeconds - Time.deltaTime);
        if (refs.afflictions == null || data.dead)
        {
            return;
        }

        // Above a status sum of 0.99 the scout passes out; under it, it comes to by itself.
        if (refs.afflictions.Sum > 0.99f)
        {
            RPCA_PassOut();
        }
        else if (data.passedOut && (_outFor += Time.deltaTime) >= WakeAfter)
        {
            RPCA_UnPassOut();
        }
    }

    [PunRPC]
    public void RPCA_PassOut()
    {
        data.passedOut = true;
        data.fullyPassedOut = true;
    }

    [PunRPC]
    public void RPCA_UnPassOut()
    {
        data.passedOut = false;
        data.fullyPassedOut = false;
        _outFor = 0f;
    }

    [PunRPC]
    public void RPCA_Fall(float seconds) => data.fallSeconds = Mathf.Max(data.fallSeconds, seconds);

    [PunRPC]
    public void RPCA_UnFall() => data.fallSeconds = 0f;

    [PunRPC]
    public void RPCA_AddForceToBodyPart(BodypartType part, Vector3 force, Vector3 wholeBodyForce) => forceReceived += force + wholeBodyForce;

    [PunRPC]
    public void WarpPlayerRPC(Vector3 position, bool poof) => transform.position = position;

    /// <summary>Dead and passed out; the items fall where given and the body is sent away.</summary>
    [PunRPC]
    public void RPCA_Die(Vector3 itemSpawnPoint)
    {
        data.dead = true;
        RPCA_PassOut();
        foreach (var slot in player.Slots)
        {
            refs.items.DropItemFromSlotRPC(slot.itemSlotID, itemSpawnPoint);
        }

        transform.position = new Vector3(0f, -1000f, 0f);
    }

    /// <summary>Only the master spawns the zombie; every client marks the scout.</summary>
    [PunRPC]
    public void RPCA_Zombify(Vector3 itemSpawnPoint)
    {
        if (PhotonNetwork.IsMasterClient)
        {
            PhotonNetwork.Instantiate("MushroomZombie", transform.position, transform.rotation);
        }

        data.zombified = true;
    }

    [PunRPC]
    public void RPCA_Stick(BodypartType part, Vector3 pos, Vector3 stickAnchor, CharacterAfflictions.STATUSTYPE statusType, float amount)
    {
        data.stuck = true;
        if (amount > 0f)
        {
            refs.afflictions.AddStatus(statusType, amount, true, true, true, false, false);
        }
    }

    [PunRPC]
    public void RPCA_Unstick() => data.stuck = false;

    [PunRPC]
    public void RPCA_SyncCanBeCannibalized(bool canBeCannibalized) => data.cannibalismPermitted = canBeCannibalized;
}
