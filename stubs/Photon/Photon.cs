// Stand-in for Photon PUN 2. One process stands for every client of the room: an RPC runs its
// method once, here, whatever its target, and Instantiate builds objects from a prefab table
// that the game stand-in fills.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        public Player(string nickName)
        {
            NickName = nickName;
        }

        public string NickName { get; }

        public bool IsMasterClient => Pun.PhotonNetwork.MasterClient == this;
    }
}

namespace Photon.Pun
{
    using Photon.Realtime;

    public enum RpcTarget
    {
        All,
        MasterClient
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PunRPC : Attribute
    {
    }

    public readonly struct PhotonMessageInfo
    {
        public PhotonMessageInfo(Player sender)
        {
            Sender = sender;
        }

        public Player Sender { get; }
    }

    public static class PhotonNetwork
    {
        /// <summary>Host side: what each prefab name builds onto a new object that has its view.</summary>
        public static readonly Dictionary<string, Action<GameObject>> Prefabs = new();

        public static bool InRoom { get; set; }

        public static Player LocalPlayer { get; set; }

        public static Player MasterClient { get; set; }

        public static bool IsMasterClient => LocalPlayer != null && LocalPlayer == MasterClient;

        /// <summary>Outside a room or for an unknown prefab this logs an error and returns null, as PUN does.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            if (!InRoom || !Prefabs.TryGetValue(prefabName, out var build))
            {
                Console.WriteLine($"[Error  : Unity Log] Cannot instantiate '{prefabName}': {(InRoom ? "no such prefab" : "not in a room")}.");
                return null;
            }

            var instance = new GameObject(prefabName);
            instance.transform.position = position;
            instance.transform.rotation = rotation;
            instance.AddComponent<PhotonView>().Owner = LocalPlayer;
            build(instance);
            return instance;
        }

        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
    }

    public class PhotonView : MonoBehaviour
    {
        private static int _lastViewId;

        public int ViewID { get; } = ++_lastViewId;

        public Player Owner { get; set; }

        public bool IsMine => Owner == PhotonNetwork.LocalPlayer;

        public static PhotonView Find(int viewID) => Engine.Find<PhotonView>().FirstOrDefault(view => view.ViewID == viewID);

        /// <summary>
        /// Runs every [PunRPC] method of that name on this object's components. Numbers become
        /// enum arguments, and a trailing PhotonMessageInfo is filled with the local sender.
        /// </summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            var found = false;
            foreach (var component in gameObject.Components.ToList())
            {
                foreach (var method in component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var args = method.Name == methodName && method.IsDefined(typeof(PunRPC)) ? Arguments(method.GetParameters(), parameters) : null;
                    if (args == null)
                    {
                        continue;
                    }

                    found = true;
                    try
                    {
                        method.Invoke(component, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Throw(e.InnerException);
                    }
                }
            }

            if (!found)
            {
                Console.WriteLine($"[Error  : Unity Log] PhotonView {ViewID} has no RPC method '{methodName}' taking {parameters.Length} argument(s).");
            }
        }

        private static object[] Arguments(ParameterInfo[] wanted, object[] given)
        {
            var withInfo = wanted.Length == given.Length + 1 && wanted[^1].ParameterType == typeof(PhotonMessageInfo);
            if (wanted.Length != given.Length && !withInfo)
            {
                return null;
            }

            var args = new object[wanted.Length];
            for (var i = 0; i < given.Length; i++)
            {
                var type = wanted[i].ParameterType;
                args[i] = type.IsEnum && given[i] != null && given[i].GetType() != type ? Enum.ToObject(type, given[i]) : given[i];
            }

            if (withInfo)
            {
                args[^1] = new PhotonMessageInfo(PhotonNetwork.LocalPlayer);
            }

            return args;
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
