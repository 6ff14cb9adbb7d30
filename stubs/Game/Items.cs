// Stand-in for the game's items: the item database, the scouts' slots (Player), the held item
// (CharacterItems) and the host's spawn-and-grab (GameUtils).
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;

public readonly struct Optionable<T>
{
    private Optionable(T value)
    {
        IsSome = true;
        Value = value;
    }

    public static Optionable<T> None => default;

    public bool IsSome { get; }

    public T Value { get; }

    public static Optionable<T> Some(T value) => new(value);
}

public class SingletonAsset<T> where T : SingletonAsset<T>, new()
{
    public static T Instance { get; } = new();
}

public class Item : MonoBehaviourPun
{
}

/// <summary>Empty until a run has loaded; the room builder fills it.</summary>
public class ItemDatabase : SingletonAsset<ItemDatabase>
{
    public List<Item> Objects = new();

    public static bool TryGetItem(string prefabName, out Item item)
    {
        item = Instance.Objects.FirstOrDefault(candidate => candidate != null && candidate.name == prefabName);
        return item != null;
    }
}

public class ItemSlot
{
    public byte itemSlotID;
    public Item prefab;

    public ItemSlot(byte slotID)
    {
        itemSlotID = slotID;
    }

    public bool IsEmpty() => prefab == null;
}

public class Player : MonoBehaviourPun
{
    public ItemSlot[] itemSlots = { new(0), new(1), new(2) };
    public ItemSlot backpackSlot = new(3);

    /// <summary>The three item slots, then the backpack.</summary>
    public IEnumerable<ItemSlot> Slots => itemSlots.Append(backpackSlot);

    public ItemSlot GetItemSlot(byte slotID) => Slots.First(slot => slot.itemSlotID == slotID);

    /// <summary>A guest asks the master, who empties the slot.</summary>
    public void EmptySlot(Optionable<byte> slot)
    {
        if (!slot.IsSome)
        {
            return;
        }

        if (PhotonNetwork.IsMasterClient)
        {
            RPCRemoveItemFromSlot(slot.Value);
        }
        else
        {
            photonView.RPC(nameof(RPCRemoveItemFromSlot), RpcTarget.MasterClient, slot.Value);
        }
    }

    // Sent to the master client only, which is the one that obeys it.
    [PunRPC]
    public void RPCRemoveItemFromSlot(byte slotID) => GetItemSlot(slotID).prefab = null;
}

public class CharacterItems : MonoBehaviourPun
{
    public Optionable<byte> currentSelectedSlot;

    private Character Character => GetComponent<Character>();

    /// <summary>Destroys the object in the scout's hands; its slot stays.</summary>
    [PunRPC]
    public void DestroyHeldItemRpc() => Character.data.currentItem = null;

    /// <summary>The slot's item falls to the ground there and the slot empties.</summary>
    [PunRPC]
    public void DropItemFromSlotRPC(byte slotID, Vector3 spawnPosition)
    {
        var slot = Character.player.GetItemSlot(slotID);
        if (slot.IsEmpty())
        {
            return;
        }

        PhotonNetwork.Instantiate("0_Items/" + slot.prefab.name, spawnPosition, Quaternion.identity);
        slot.prefab = null;
        if (currentSelectedSlot.IsSome && currentSelectedSlot.Value == slotID)
        {
            Character.data.currentItem = null;
            currentSelectedSlot = Optionable<byte>.None;
        }
    }
}

public class GameUtils : MonoBehaviourPun
{
    public static GameUtils instance;

    private void Awake() => instance = this;

    /// <summary>Asks the master client to spawn the item into the scout's hands.</summary>
    public void InstantiateAndGrab(Item item, Character character, int cookedAmount = 0) =>
        photonView.RPC(nameof(InstantiateAndGrabRPC), RpcTarget.MasterClient, item.name, character.photonView, cookedAmount);

    /// <summary>The item goes into the first empty item slot and into the scout's hands.</summary>
    [PunRPC]
    public void InstantiateAndGrabRPC(string prefabName, PhotonView characterView, int cookedAmount)
    {
        var character = characterView.GetComponent<Character>();
        var slot = character.player.itemSlots.FirstOrDefault(candidate => candidate.IsEmpty());
        if (!ItemDatabase.TryGetItem(prefabName, out var item) || slot == null)
        {
            return;
        }

        slot.prefab = item;
        character.refs.items.currentSelectedSlot = Optionable<byte>.Some(slot.itemSlotID);
        character.data.currentItem = item;
    }
}
