// Not a TNet type: the state TNet keeps in its client, its game server and its lobby, held here in one
// object for this one process. It starts over at Engine.Reset.
using UnityEngine;

namespace TNet
{
    internal class Session
    {
        static Session mCurrent;

        internal static Session current
        {
            get
            {
                if (mCurrent == null) mCurrent = new Session();
                return mCurrent;
            }
        }

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void HookReset()
        {
            Engine.Resetting += delegate { mCurrent = null; };
        }
        internal TNManager pump;

        // Client
        internal Player player = new Player();
        internal bool connected;
        internal System.Net.IPEndPoint[] connectTo;
        internal bool inChannel, joining, levelRequested;
        internal int channelID, joinID;
        internal string joinLevel;
        internal int timeout, udpPort, playerLimit = 65535;
        internal int creatingOwner;
        internal List<TNManager.Message> sent = new List<TNManager.Message>();

        // Server and its channel: members in the order they joined (the first one hosts)
        internal bool serverActive;
        internal int tcpPort, serverUdpPort, lobbyPort;
        internal string serverName = "Game Server";
        internal ServerList.Entry entry;
        internal int nextPlayerID = 1;
        internal System.Collections.Generic.List<Player> members = new System.Collections.Generic.List<Player>();
        internal List<Player> others = new List<Player>();
        internal List<TNManager.Message> saved = new List<TNManager.Message>();

        // Lobby
        internal TNLobbyClient lobby;
        internal ServerList knownServers = new ServerList();
        internal TNLobbyClient.OnListChange onChange;

        // The TNManager object runs what waits for a frame (a connection, a channel join).
        internal void EnsurePump()
        {
            if ((object)pump != null) return;
            GameObject go = new GameObject("TNManager");
            Object.DontDestroyOnLoad(go);
            pump = go.AddComponent<TNManager>();
        }

        internal int hostID { get { return inChannel && members.Count != 0 ? members[0].id : player.id; } }

        internal void RefreshOthers()
        {
            others.Clear();
            foreach (Player p in members) if (p != player) others.Add(p);
            if (members.Count == 0) saved.Clear();
        }
    }
}
