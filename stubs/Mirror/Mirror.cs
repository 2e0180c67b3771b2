// Stand-in for Mirror in host mode: one process is both server and client. There is no code generator,
// so SyncVar, Command, Server and Client are markers only: hooks are not called and a command runs where it is called.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Mirror
{
    /// <summary>
    /// Nothing leaves the process here: Spawn only numbers the object, records it, activates it and
    /// calls OnStartClient on its NetworkBehaviours.
    /// </summary>
    public class SyncVarAttribute : Attribute { public string hook; }
    public class CommandAttribute : Attribute { }
    public class ServerAttribute : Attribute { }
    public class ClientAttribute : Attribute { }

    public class NetworkIdentity : MonoBehaviour
    {
        public uint netId;
        internal bool sceneObject;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isServer => NetworkServer.active;
        public bool isLocalPlayer => NetworkClient.localPlayer != null && NetworkClient.localPlayer.gameObject == gameObject;
        public virtual void OnStartClient() { }
    }

    public static class NetworkServer
    {
        public static bool active;
        internal static List<NetworkIdentity> spawned = new List<NetworkIdentity>();
        static uint lastNetId;

        public static void Spawn(GameObject obj)
        {
            var identity = obj.GetComponent<NetworkIdentity>();
            identity.netId = ++lastNetId;
            spawned.Add(identity);
            obj.SetActive(true);
            foreach (NetworkBehaviour b in obj.GetComponents<NetworkBehaviour>()) b.OnStartClient();
        }

        public static void Destroy(GameObject obj)
        {
            spawned.Remove(obj.GetComponent<NetworkIdentity>());
            UnityEngine.Object.Destroy(obj);
        }
    }

    public static class NetworkClient
    {
        public static NetworkIdentity localPlayer;
        public static bool ready;
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public static List<Transform> startPositions = new List<Transform>();
        public GameObject playerPrefab;

        void Awake() => singleton = this;

        // The server spawns the scene's network objects, the client is ready, then the host's player spawns.
        public void StartHost()
        {
            NetworkServer.active = true;
            foreach (NetworkIdentity identity in Engine.objects.Select(g => g.GetComponent<NetworkIdentity>()).Where(i => i != null && i.netId == 0).ToList())
            {
                identity.sceneObject = true;
                NetworkServer.Spawn(identity.gameObject);
            }
            NetworkClient.ready = true;
            // The host's player always goes to the first registered start position, unlike Mirror,
            // whose default spawn method picks one at random; with none registered, this throws.
            GameObject player = Instantiate(playerPrefab, startPositions[0].position, startPositions[0].rotation);
            NetworkClient.localPlayer = player.GetComponent<NetworkIdentity>();
            NetworkServer.Spawn(player);
        }

        public void StopHost()
        {
            foreach (NetworkIdentity identity in NetworkServer.spawned.Where(i => i != null))
            {
                if (identity.sceneObject) identity.gameObject.SetActive(false);
                else Destroy(identity.gameObject);
                identity.netId = 0;
            }
            NetworkServer.spawned.Clear();
            NetworkServer.active = NetworkClient.ready = false;
            NetworkClient.localPlayer = null;
        }
    }

    public class NetworkStartPosition : MonoBehaviour
    {
        void Awake() => NetworkManager.startPositions.Add(transform);
        void OnDestroy() => NetworkManager.startPositions.Remove(transform);
    }
}
