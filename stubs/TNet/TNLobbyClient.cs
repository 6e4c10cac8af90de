// Stands in for TNet's TNLobbyClient (the LAN lobby's listener): while enabled it lists the server
// running in this process and calls onChange when the list changes.
using TNet;
using UnityEngine;

public class TNLobbyClient : MonoBehaviour
{
    public delegate void OnListChange();

    public int remotePort = 5129;

    static Session s { get { return Session.current; } }

    public static OnListChange onChange { get { return s.onChange; } set { s.onChange = value; } }

    public static ServerList knownServers { get { return s.knownServers; } }

    public static bool isActive { get { return s.lobby != null; } }

    void OnEnable()
    {
        s.lobby = this;
        Refresh();
    }

    void OnDisable()
    {
        if (s.lobby == this) s.lobby = null;
    }

    void Update()
    {
        if (s.lobby == this) Refresh();
    }

    void Refresh()
    {
        ServerList.Entry entry = TNServerInstance.entry;
        TNet.List<ServerList.Entry> list = s.knownServers.list;
        bool changed = false;

        for (int i = list.size - 1; i >= 0; --i)
        {
            if (list[i] != entry)
            {
                list.Remove(list[i]);
                changed = true;
            }
        }
        if (entry != null && list.size == 0)
        {
            list.Add(entry);
            changed = true;
        }
        if (changed && onChange != null) onChange();
    }
}
