using System.Net;
using System.Net.Sockets;

namespace Tests;

// An HTTP listener at a path on a free port of this machine's loopback address.
internal static class LocalHttp
{
    public static (HttpListener Listener, string Url) Listen(string path)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = $"http://127.0.0.1:{port}{path}";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        return (listener, url);
    }
}
