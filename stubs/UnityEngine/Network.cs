// Stand-in for the Unity engine: the legacy Network, NetworkView and MasterServer, in-process. This peer can host;
// an RPC reaches the [RPC] methods of the view's object for the modes that include this peer and is dropped for the
// others; the host list lives in this process; connecting where no server runs raises OnFailedToConnect.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
    public enum NetworkConnectionError { NoError = 0, ConnectionFailed = 15 }

    public struct NetworkViewID
    {
        internal int id;
        public static NetworkViewID unassigned { get { return default(NetworkViewID); } }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
        public override bool Equals(object o) { return o is NetworkViewID v && v.id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return "AllocatedID: " + id; }
    }

    public struct NetworkPlayer
    {
        internal int index;
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
        public override int GetHashCode() { return index; }
        public override string ToString() { return index.ToString(); }
    }

    public struct NetworkMessageInfo
    {
        public NetworkPlayer sender;
        public NetworkViewID networkView;
    }

    public class BitStream
    {
        public bool isWriting;
        /// <summary>
        /// Does nothing here, so the value is neither written nor read and stays as passed in; in
        /// Unity it writes the value into the stream when isWriting is true and reads it back
        /// otherwise.
        /// </summary>
        public void Serialize(ref float value) { }
    }

    public class NetworkView : Behaviour
    {
        public NetworkViewID viewID;
        public Component observed;
        public int group;

        public static NetworkView Find(NetworkViewID viewID)
        {
            if (viewID == NetworkViewID.unassigned) return null;
            foreach (GameObject go in Engine.SceneObjects())
                foreach (Component c in go.components)
                    if (c is NetworkView v && v.viewID == viewID) return v;
            return null;
        }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            // Buffered modes are not stored for players who join later, unlike Unity, which
            // replays buffered RPCs to them.
            bool reachesMe = mode == RPCMode.All || mode == RPCMode.AllBuffered || mode == RPCMode.Server && Network.isServer;
            if (reachesMe) Call(name, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target == Network.player) Call(name, args);
        }

        void Call(string name, object[] args)
        {
            foreach (Component c in gameObject.components.ToArray())
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetCustomAttribute<RPC>() != null);
                    if (m == null) continue;
                    Engine.Invoke(c, m, args);
                    break;
                }
        }
    }

    public class HostData
    {
        public bool useNat;
        public string gameType;
        public string gameName;
        public int connectedPlayers;
        public int playerLimit;
        public string[] ip;
        public int port;
        public string comment;
        public string guid;
    }

    public static class MasterServer
    {
        static readonly List<HostData> registered = new List<HostData>();
        static HostData[] polled = new HostData[0];

        public static void RegisterHost(string gameTypeName, string gameName, string comment)
        {
            UnregisterHost();
            registered.Add(new HostData
            {
                gameType = gameTypeName, gameName = gameName, comment = comment, connectedPlayers = 1 + Network.connections.Length,
                playerLimit = Network.maxConnections + 1, ip = new[] { "127.0.0.1" }, port = Network.listenPort, guid = "local-" + Network.listenPort
            });
        }

        public static void UnregisterHost() { registered.Clear(); }
        /// <summary>
        /// Fills the list at once, so PollHostList sees it straight away; Unity fetches the list in
        /// the background and fills it later.
        /// </summary>
        public static void RequestHostList(string gameTypeName) { polled = registered.Where(h => h.gameType == gameTypeName).ToArray(); }
        public static HostData[] PollHostList() { return polled; }
        internal static void Reset() { registered.Clear(); polled = new HostData[0]; }
    }

    public static class Network
    {
        static int nextViewId = 1;
        internal static int maxConnections, listenPort;

        public static NetworkPeerType peerType { get; private set; }
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
        public static NetworkPlayer player { get { return default(NetworkPlayer); } }
        /// <summary>
        /// Always empty here, unlike Unity, which lists the players connected to this peer.
        /// </summary>
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static bool isMessageQueueRunning = true;

        public static NetworkViewID AllocateViewID() { return new NetworkViewID { id = nextViewId++ }; }
        public static bool HavePublicAddress() { return false; }

        /// <summary>
        /// useNat is ignored, NoError always comes back and no OnServerInitialized message is sent;
        /// in Unity starting a server can fail, and on success OnServerInitialized reaches the
        /// scripts.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            maxConnections = connections;
            Network.listenPort = listenPort;
            peerType = NetworkPeerType.Server;
            return NetworkConnectionError.NoError;
        }

        // The only server that can run is this peer's own, so a connection never succeeds.
        public static NetworkConnectionError Connect(string guid) { return FailConnect(); }
        public static NetworkConnectionError Connect(string ip, int port) { return FailConnect(); }

        static NetworkConnectionError FailConnect()
        {
            peerType = NetworkPeerType.Connecting;
            Engine.Post(() =>
            {
                peerType = NetworkPeerType.Disconnected;
                Debug.Log("Failed to connect: " + NetworkConnectionError.ConnectionFailed);
                Engine.Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
            });
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect()
        {
            if (peerType == NetworkPeerType.Disconnected) return;
            // As in Unity, the callback still sees whether this peer was the server.
            Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
            peerType = NetworkPeerType.Disconnected;
        }

        /// <summary>
        /// These three do nothing here; in Unity they drop the player's connection or remove
        /// buffered RPCs.
        /// </summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }
        public static void RemoveRPCs(NetworkPlayer playerToRemove) { }
        public static void RemoveRPCsInGroup(int group) { }

        internal static void Reset()
        {
            peerType = NetworkPeerType.Disconnected;
            isMessageQueueRunning = true;
            MasterServer.Reset();
        }
    }
}
