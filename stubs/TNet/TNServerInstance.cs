// Stands in for TNet's TNServerInstance (the game server started on this device): the server is an
// object of this process, listed by TNLobbyClient and reached by TNManager.Connect.
using System.Net;
using TNet;

public static class TNServerInstance
{
    static Session s { get { return Session.current; } }

    public static bool isActive { get { return s.serverActive; } }

    public static string serverName { get { return s.serverName; } set { s.serverName = value; } }

    public static bool Start(int tcpPort, int udpPort, int lobbyPort, string fileName, bool openPort)
    {
        Session st = s;
        if (st.serverActive) return false;
        st.EnsurePump();
        st.serverActive = true;
        st.tcpPort = tcpPort;
        st.serverUdpPort = udpPort;
        st.lobbyPort = lobbyPort;
        st.entry = new ServerList.Entry();
        st.entry.internalAddress = new IPEndPoint(Tools.localAddress, tcpPort);
        st.entry.externalAddress = st.entry.internalAddress;
        return true;
    }

    public static void Stop() { Stop(null); }

    // The channels keep nothing that outlives the match, so there is nothing to save into fileName.
    public static void Stop(string fileName)
    {
        Session st = s;
        if (!st.serverActive) return;
        st.serverActive = false;
        TNManager.Disconnect();
        st.members.Clear();
        st.RefreshOthers();
    }

    internal static bool IsAt(IPEndPoint ip)
    {
        Session st = s;
        return st.serverActive && ip != null && ip.Port == st.tcpPort &&
            (IPAddress.IsLoopback(ip.Address) || ip.Address.Equals(Tools.localAddress));
    }

    internal static ServerList.Entry entry
    {
        get
        {
            Session st = s;
            if (!st.serverActive) return null;
            st.entry.name = st.serverName;
            st.entry.playerCount = st.members.Count + (st.connected && !st.inChannel ? 1 : 0);
            return st.entry;
        }
    }
}
