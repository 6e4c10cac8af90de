// Stands in for TNet's TNManager (the game's network client). Everything runs in this process: the
// server is a TNServerInstance here, and the other phone is played through the host hooks below.
using System.Net;
using System.Reflection;
using TNet;
using UnityEngine;

public class TNManager : MonoBehaviour
{
    static Session s { get { return Session.current; } }

    public static bool isConnected { get { return s.connected; } }
    public static bool isTryingToConnect { get { return s.connectTo != null; } }
    public static bool isInChannel { get { return s.inChannel; } }
    public static bool isJoiningChannel { get { return s.joining; } }
    public static bool isHosting { get { Session st = s; return st.hostID == st.player.id; } }
    public static int playerID { get { return s.player.id; } }
    public static Player player { get { return s.player; } }
    public static TNet.List<Player> players { get { Session st = s; return st.inChannel ? st.others : new TNet.List<Player>(); } }
    public static int channelID { get { Session st = s; return st.inChannel ? st.channelID : 0; } }
    public static object playerData { get { return s.player.data; } set { s.player.data = value; } }

    internal static int hostID { get { return s.hostID; } }

    public static bool StartUDP(int udpPort) { s.udpPort = udpPort; return true; }
    public static void SetTimeout(int seconds) { s.timeout = seconds; }
    public static void SetPlayerLimit(int max) { s.playerLimit = max; }

    // The player's data lives in this process, where every player already reads it.
    public static void SyncPlayerData() { }

    public static void Connect(string address) { Connect(Parse(address), null); }

    public static void Connect(IPEndPoint externalIP, IPEndPoint internalIP)
    {
        Session st = s;
        if (st.connected) return;
        st.EnsurePump();
        st.connectTo = new IPEndPoint[] { externalIP, internalIP };
    }

    static IPEndPoint Parse(string address)
    {
        int port = 5127;
        int colon = address.LastIndexOf(':');
        if (colon > 0 && int.TryParse(address.Substring(colon + 1), out port)) address = address.Substring(0, colon);
        else port = 5127;
        IPAddress ip;
        if (address == "localhost") ip = IPAddress.Loopback;
        else if (!IPAddress.TryParse(address, out ip)) return null;
        return new IPEndPoint(ip, port);
    }

    public static void JoinChannel(int channelID, string levelName)
    {
        Session st = s;
        if (!st.connected)
        {
            Broadcast("OnNetworkJoinChannel", false, "Not connected");
            return;
        }
        st.EnsurePump();
        st.joining = true;
        st.levelRequested = false;
        st.joinID = channelID;
        st.joinLevel = levelName;
    }

    public static void LeaveChannel()
    {
        Session st = s;
        st.joining = false;
        if (!st.inChannel) return;
        st.inChannel = false;
        st.members.Remove(st.player);
        st.RefreshOthers();
        Broadcast("OnNetworkLeaveChannel");
    }

    public static void Disconnect()
    {
        Session st = s;
        st.connectTo = null;
        if (!st.connected) return;
        LeaveChannel();
        st.connected = false;
        Broadcast("OnNetworkDisconnect");
    }

    public static GameObject Create(GameObject go, Vector3 pos, Quaternion rot, bool persistent)
    {
        return Spawn(go, pos, rot, s.player.id, persistent);
    }

    static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot, int owner, bool persistent)
    {
        if (prefab == null)
        {
            Debug.LogError("TNManager.Create: no object to create");
            return null;
        }
        Session st = s;
        GameObject go;
        st.creatingOwner = owner;
        try { go = Instantiate(prefab, pos, rot) as GameObject; }
        finally { st.creatingOwner = 0; }
        TNObject tno = go.GetComponent<TNObject>();
        if (tno == null) tno = go.AddComponent<TNObject>();
        tno.SetOwner(owner, persistent);
        return go;
    }

    // A connection waits for this object's next Update; a channel join then loads its level and
    // answers once the level is in.
    void Update()
    {
        Session st = s;
        if (st.pump != this) return;

        if (st.connectTo != null)
        {
            IPEndPoint[] to = st.connectTo;
            st.connectTo = null;
            if (TNServerInstance.IsAt(to[0]) || TNServerInstance.IsAt(to[1]))
            {
                st.connected = true;
                st.player.id = st.nextPlayerID++;
                Broadcast("OnNetworkConnect", true, null);
            }
            else Broadcast("OnNetworkConnect", false, "Unable to connect to " + (to[0] != null ? to[0].ToString() : "an unknown address"));
        }

        if (st.joining)
        {
            if (!st.levelRequested)
            {
                st.levelRequested = true;
                if (!string.IsNullOrEmpty(st.joinLevel)) Application.LoadLevel(st.joinLevel);
            }
            if (string.IsNullOrEmpty(st.joinLevel) || (!Application.isLoadingLevel && Application.loadedLevelName == st.joinLevel))
            {
                st.joining = false;
                st.inChannel = true;
                st.channelID = st.joinID;
                st.members.Add(st.player);
                st.RefreshOthers();
                Broadcast("OnNetworkJoinChannel", true, null);
            }
        }
    }

    // Sends a network event to every live script that has a method of that name, as TNet does.
    internal static void Broadcast(string methodName, params object[] args)
    {
        foreach (MonoBehaviour mb in FindObjectsOfType<MonoBehaviour>())
        {
            if (mb == null) continue;
            MethodInfo method = null;
            for (System.Type t = mb.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == methodName && m.GetParameters().Length == args.Length) { method = m; break; }
            if (method == null) continue;
            try { method.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
        }
    }

    // A call as it leaves this peer for the others (host side: read through sent and saved).
    public class Message
    {
        public TNObject obj;
        public int rfcID;
        public Target target;
        public object[] args;
    }

    internal static void Sent(TNObject obj, int rfcID, Target target, object[] args, bool save)
    {
        Session st = s;
        Message msg = new Message { obj = obj, rfcID = rfcID, target = target, args = args };
        st.sent.Add(msg);
        if (!save) return;
        for (int i = 0; i < st.saved.size; ++i)
        {
            if (st.saved[i].obj == obj && st.saved[i].rfcID == rfcID)
            {
                st.saved[i] = msg;
                return;
            }
        }
        st.saved.Add(msg);
    }

    // Host hook: every call this peer sent on to the other players (All, Others, Host when not hosting...).
    public static TNet.List<Message> sent { get { return s.sent; } }

    // Host hook: the Saved calls the channel keeps for a player who joins later (the last one per object and ID).
    public static TNet.List<Message> saved { get { return s.saved; } }

    // Host hook: another phone's player joins the channel (the first one in the channel hosts it);
    // null when the channel is full (SetPlayerLimit).
    public static Player RemotePlayerJoin(string name, object data = null)
    {
        Session st = s;
        if (st.inChannel && st.members.Count >= st.playerLimit) return null;
        st.EnsurePump();
        Player p = new Player(st.nextPlayerID++, name);
        p.data = data;
        st.members.Add(p);
        st.RefreshOthers();
        if (st.inChannel) Broadcast("OnNetworkPlayerJoin", p);
        return p;
    }

    // Host hook: that player leaves; what it created with persistent false goes with it, the rest passes to the host.
    public static void RemotePlayerLeave(Player p)
    {
        Session st = s;
        if (p == st.player || !st.members.Remove(p)) return;
        st.RefreshOthers();
        if (st.inChannel) Broadcast("OnNetworkPlayerLeave", p);
        foreach (TNObject tno in FindObjectsOfType<TNObject>())
            if (tno.LoseOwner(p.id)) Destroy(tno.gameObject);
    }

    // Host hook: that player creates an object, which appears here owned by it.
    public static GameObject RemoteCreate(Player owner, GameObject prefab, Vector3 pos, Quaternion rot, bool persistent = false)
    {
        return Spawn(prefab, pos, rot, owner.id, persistent);
    }

    // Host hook: a call from the other phone reaching this peer, through the same Buffer path as Send.
    public static void RemoteSend(TNObject obj, int rfcID, params object[] args)
    {
        obj.Execute(rfcID, TNObject.Pack(args));
    }
}
