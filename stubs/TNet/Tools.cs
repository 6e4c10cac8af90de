// Stands in for TNet's Tools: this device's local address (the loopback: the game's network here is
// this one process).
using System.Net;

namespace TNet
{
    public static class Tools
    {
        public static IPAddress localAddress { get { return IPAddress.Loopback; } }
    }
}
