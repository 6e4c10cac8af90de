// Stands in for TNet's ServerList: the servers a lobby knows, one Entry each.
using System.Net;

namespace TNet
{
    public class ServerList
    {
        public class Entry
        {
            public string name;
            public int playerCount;
            public IPEndPoint internalAddress;
            public IPEndPoint externalAddress;
        }

        public List<Entry> list = new List<Entry>();
    }
}
