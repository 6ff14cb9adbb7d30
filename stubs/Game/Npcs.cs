// Stand-in for the game's monsters: the Scoutmaster and the mushroom zombie, each a bot
// Character with a target that their RPCs set.
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class Scoutmaster : MonoBehaviourPun
{
    public static List<Scoutmaster> AllScoutmasters = new();

    public Character currentTarget;

    /// <summary>Time.time until which the target is forced; 0 when it is not.</summary>
    public float targetForcedUntil;

    private void OnEnable() => AllScoutmasters.Add(this);

    private void OnDisable() => AllScoutmasters.Remove(this);

    /// <summary>-1 clears the target; a positive time keeps it that many seconds.</summary>
    [PunRPC]
    public void RPCA_SetCurrentTarget(int targetViewID, float forceForTime)
    {
        currentTarget = targetViewID == -1 ? null : PhotonView.Find(targetViewID)?.GetComponent<Character>();
        targetForcedUntil = forceForTime > 0f ? Time.time + forceForTime : 0f;
    }
}

public class MushroomZombie : MonoBehaviourPun
{
    public enum State
    {
        Sleeping,
        Idle,
        Chase,
        Attack
    }

    public State currentState;
    public Character character;
    public Character currentTarget;

    private void Awake() => character = GetComponent<Character>();

    /// <summary>Nothing is rendered here, so there is nothing to hide.</summary>
    public void HideAllRenderers()
    {
    }

    public void WakeUpFromSleep()
    {
        if (currentState == State.Sleeping)
        {
            currentState = State.Idle;
        }
    }

    [PunRPC]
    public void RPC_SyncState(int state, bool sleeping, float sinceSpawn, bool reached) => currentState = (State)state;

    [PunRPC]
    public void RPCA_SetCurrentTarget(int targetViewID, float forceForTime) =>
        currentTarget = targetViewID == -1 ? null : PhotonView.Find(targetViewID)?.GetComponent<Character>();

    /// <summary>Leaves a skeleton where the zombie stands.</summary>
    [PunRPC]
    public void RPC_SpawnSkelly() => new GameObject("Skeleton").transform.position = transform.position;
}
