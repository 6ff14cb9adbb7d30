// Stand-in for the game's statuses (CharacterAfflictions) and the look of a scout
// (CharacterCustomization), with the viewer's chicken rule of UIPlayerNames.
using System;
using System.Linq;
using Photon.Pun;
using UnityEngine;

/// <summary>
/// Keeps one value per status, clamped to 0 to 1, changed only on the owner or when flagged as from
/// an RPC; a master-client RPC applies per-type deltas except Weight and Thorns. Each frame, other
/// scouts become chickens while the local scout's hunger is at least 0.7, it is fully conscious and
/// they permit cannibalism, and human otherwise.
/// </summary>
public class CharacterAfflictions : MonoBehaviourPun
{
    public enum STATUSTYPE
    {
        Injury,
        Hunger,
        Cold,
        Poison,
        Crab,
        Curse,
        Drowsy,
        Weight,
        Hot,
        Thorns,
        Spores,
        Web,
        Arrow,
        Petrify,
        FlyTrap
    }

    public static int NumStatusTypes => Enum.GetValues<STATUSTYPE>().Length;

    public readonly float[] currentStatuses = new float[NumStatusTypes];

    public float Sum => currentStatuses.Sum();

    /// <summary>Only the owner changes its statuses, unless an RPC says so.</summary>
    public bool AddStatus(STATUSTYPE statusType, float amount, bool fromRPC, bool playEffects, bool notify, bool ignoreInvincibility, bool ignoreSkeleton)
    {
        if (!photonView.IsMine && !fromRPC)
        {
            return false;
        }

        currentStatuses[(int)statusType] = Mathf.Clamp01(currentStatuses[(int)statusType] + amount);
        return true;
    }

    public void SubtractStatus(STATUSTYPE statusType, float amount, bool fromRPC, bool decreasedNaturally)
    {
        if (photonView.IsMine || fromRPC)
        {
            currentStatuses[(int)statusType] = Mathf.Clamp01(currentStatuses[(int)statusType] - amount);
        }
    }

    public float GetCurrentStatus(STATUSTYPE statusType) => currentStatuses[(int)statusType];

    /// <summary>Only the master client may send it; Weight and Thorns are left alone.</summary>
    [PunRPC]
    public void RPC_ApplyStatusesFromFloatArray(float[] deltas, PhotonMessageInfo info)
    {
        if (!info.Sender.IsMasterClient)
        {
            return;
        }

        for (var i = 0; i < deltas.Length; i++)
        {
            var type = (STATUSTYPE)i;
            if (type == STATUSTYPE.Weight || type == STATUSTYPE.Thorns)
            {
                continue;
            }

            if (deltas[i] > 0f)
            {
                AddStatus(type, deltas[i], true, true, true, false, false);
            }
            else if (deltas[i] < 0f)
            {
                SubtractStatus(type, -deltas[i], true, false);
            }
        }
    }
}

public class CharacterCustomization : MonoBehaviour
{
    public Color PlayerColor = Color.white;

    /// <summary>Whether the local viewer sees this scout as a chicken.</summary>
    public bool isCannibalizable;

    public void BecomeChicken() => isCannibalizable = true;

    public void BecomeHuman() => isCannibalizable = false;
}

/// <summary>The viewer's side of the cannibalism hallucination, decided every frame.</summary>
public class UIPlayerNames : MonoBehaviour
{
    public const float CANNIBAL_HUNGER_THRESHOLD = 0.7f;

    private void Update()
    {
        var viewer = Character.localCharacter;
        if (viewer == null)
        {
            return;
        }

        var hungry = viewer.refs.afflictions.GetCurrentStatus(CharacterAfflictions.STATUSTYPE.Hunger) >= CANNIBAL_HUNGER_THRESHOLD;
        foreach (var other in Character.AllCharacters)
        {
            if (other == viewer || other.refs.customization == null)
            {
                continue;
            }

            if (hungry && viewer.data.fullyConscious && other.data.cannibalismPermitted)
            {
                other.refs.customization.BecomeChicken();
            }
            else
            {
                other.refs.customization.BecomeHuman();
            }
        }
    }
}
