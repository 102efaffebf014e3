// Stand-in for the networking library (Photon PUN, namespaces Photon.Pun and Photon.Realtime) and its
// cloud server. Not the real library: one client in the process, like the library's offline mode;
// the local player is the master client, and RPCs are called at once on the local objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Realtime
{
    public class Player
    {
        internal Player(int actorNumber) { ActorNumber = actorNumber; }

        public int ActorNumber { get; }
        public string NickName { get; set; } = "";
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public bool IsVisible = true;
        public bool IsOpen = true;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }

    public class Room
    {
        internal Room(string name, RoomOptions options)
        {
            Name = name;
            MaxPlayers = options.MaxPlayers;
            IsVisible = options.IsVisible;
            IsOpen = options.IsOpen;
        }

        public string Name { get; }
        public int MaxPlayers { get; }
        public bool IsVisible { get; }
        public bool IsOpen { get; }
    }
}

namespace Photon.Pun
{
    public enum RpcTarget { All, MasterClient, AllBuffered }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PunRPC : Attribute { }

    public struct PhotonMessageInfo { }

    public interface IPunObservable
    {
        void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
    }

    /// <summary>Values written by the owner, or received from it.</summary>
    public class PhotonStream
    {
        readonly Queue<object> values;

        public PhotonStream(bool write, object[] incomingData)
        {
            IsWriting = write;
            values = new Queue<object>(incomingData ?? new object[0]);
        }

        public bool IsWriting { get; }
        public void SendNext(object obj) => values.Enqueue(obj);
        public object ReceiveNext() => values.Dequeue();
    }

    public class PhotonTransformView : MonoBehaviour { }

    public class PhotonView : MonoBehaviour
    {
        static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
        static int lastId;
        [NonSerialized] int id;
        [NonSerialized] internal int owner;

        internal static void Forget()
        {
            views.Clear();
            lastId = 0;
        }

        /// <summary>Given on first need, unique in the session.</summary>
        public int ViewID
        {
            get
            {
                if (id == 0) views[id = ++lastId] = this;
                return id;
            }
        }

        /// <summary>The owner's actor number; 0 for a room or scene object.</summary>
        public int OwnerActorNr => owner;

        public static PhotonView Find(int viewID) => views.TryGetValue(viewID, out var v) ? v : null;

        /// <summary>Owned by the local player, or a room or scene object while the local player is master.</summary>
        public bool IsMine => owner == PhotonNetwork.LocalPlayer.ActorNumber || owner == 0 && PhotonNetwork.IsMasterClient;

        /// <summary>
        /// Ownership passes at once whatever the view's ownership option, unlike PUN, where a Fixed
        /// view ignores the request and a Request view waits for the current owner to agree.
        /// </summary>
        public void RequestOwnership() => owner = PhotonNetwork.LocalPlayer.ActorNumber;

        /// <summary>With one client every target is this client: the [PunRPC] method runs at once.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            // The RpcTarget is ignored and nothing is buffered, unlike PUN, which keeps
            // AllBuffered calls and runs them for players who join later.
            foreach (var c in gameObject.components.ToArray())
                for (var t = c.GetType(); t != null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == methodName && m.IsDefined(typeof(PunRPC)) && m.GetParameters().Length == parameters.Length)
                        {
                            try
                            {
                                m.Invoke(c, parameters);
                            }
                            catch (TargetInvocationException e)
                            {
                                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                            }
                            return;
                        }
            Debug.LogError($"PhotonView {ViewID} on {name} has no RPC method {methodName}");
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponentInParent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }

    public static class PhotonViewExtensions
    {
        public static PhotonView GetPhotonView(this GameObject go) => go.GetComponent<PhotonView>();
    }

    public static class PhotonNetwork
    {
        public static Player LocalPlayer { get; private set; } = new Player(1);
        public static Room CurrentRoom { get; private set; }
        /// <summary>
        /// Always true in this stub, where PUN answers true only when the local client is the
        /// room's master client.
        /// </summary>
        public static bool IsMasterClient => true;
        public static int SendRate { get; set; }
        public static int SerializationRate { get; set; }

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        internal static void Reset()
        {
            LocalPlayer = new Player(1);
            CurrentRoom = null;
            PhotonView.Forget();
        }

        /// <summary>Sends a callback to every active and enabled MonoBehaviourPunCallbacks.</summary>
        static void Callback(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (var go in Engine.objects.ToArray())
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviourPunCallbacks target && target.enabledSent) Engine.Safe(() => call(target));
        }

        /// <summary>The connection is made on a later frame.</summary>
        public static void ConnectUsingSettings() => Engine.OnNextFrame(() => Callback(c => c.OnConnectedToMaster()));

        /// <summary>
        /// The callback runs at once, inside this call, where PUN calls OnJoinedLobby only after
        /// the server answers, on a later frame.
        /// </summary>
        public static void JoinLobby() => Callback(c => c.OnJoinedLobby());

        public static void JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            CurrentRoom = new Room(roomName, roomOptions);
            // OnJoinedRoom runs at once, inside this call, unlike PUN, which calls it once the
            // server has answered.
            Callback(c => c.OnJoinedRoom());
        }

        /// <summary>
        /// No callback follows, unlike PUN, which calls OnLeftRoom once the room has been left.
        /// </summary>
        public static void LeaveRoom(bool becomeInactive = true) => CurrentRoom = null;

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation) => Spawn(prefabName, position, rotation, LocalPlayer.ActorNumber);

        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation) => Spawn(prefabName, position, rotation, 0);

        static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner)
        {
            if (Resources.Load<GameObject>(prefabName) is not GameObject prefab)
            {
                Debug.LogError($"PhotonNetwork: no prefab named {prefabName}");
                return null;
            }
            var copy = Engine.Clone(prefab, null, position, rotation, true, false);
            foreach (var t in Engine.Subtree(copy.transform))
                if (t.GetComponent<PhotonView>() is PhotonView view)
                {
                    view.owner = owner;
                    _ = view.ViewID;
                }
            Engine.HierarchyChanged(copy, false);
            return copy;
        }

        public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
    }
}
