// Stands in for a network media player, the device that the virtual remote drives and whose firmware
// the program's local API asks whether a video plays: it answers the players' discovery broadcast on
// UDP port 8080 and serves the remote-control service on HTTP port 8080 (loopback), writing each key
// or command it receives to standard error. A PLAY key starts a video and a BACK key stops it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PlayerDevice
{
    /// <summary>
    /// Arguments: [the player's name, default "Zappiti 4K HDR"].
    /// </summary>
    public static class Program
    {
        private const int Port = 8080;

        private static readonly string[] PlayKeys = { "PLAY", "EC534040" };
        private static readonly string[] StopKeys = { "BACK", "EC424040" };

        private static bool playing;

        private static int Main(string[] args)
        {
            string name = args.Length > 0 ? args[0] : "Zappiti 4K HDR";
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", Port));
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            Console.WriteLine("Player device stand-in \"{0}\" on http://127.0.0.1:{1}/remoteCmd and UDP port {1}", name, Port);
            AnswerDiscovery(name);
            return 0;
        }

        /// <summary>
        /// /remoteCmd?videoPlaying tells whether a video plays; /remoteCmd?key=KEY presses a key; any
        /// other query is a custom command.
        /// </summary>
        private static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                string query = context.Request.Url.Query.TrimStart('?');
                int status = 200;
                string answer = "{response_type: \"remote\", status: 0}";
                if (context.Request.Url.AbsolutePath != "/remoteCmd")
                {
                    status = 404;
                }
                else if (query == "videoPlaying")
                {
                    answer = string.Format("{{response_type: \"remote\", status: {0}}}", playing ? 1 : -1);
                }
                else if (query.StartsWith("key=", StringComparison.Ordinal))
                {
                    string key = Uri.UnescapeDataString(query.Substring(4));
                    playing = Array.IndexOf(PlayKeys, key) >= 0 || (playing && Array.IndexOf(StopKeys, key) < 0);
                    Console.Error.WriteLine("key {0}", key);
                }
                else
                {
                    Console.Error.WriteLine("command {0}", Uri.UnescapeDataString(query));
                }

                byte[] data = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = status;
                context.Response.OutputStream.Write(data, 0, status == 200 ? data.Length : 0);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Any datagram on the port is a search: the answer names the player and the address of its
        /// service.
        /// </summary>
        private static void AnswerDiscovery(string name)
        {
            using (var udp = new UdpClient())
            using (var reply = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                udp.Client.Bind(new IPEndPoint(IPAddress.Any, Port));
                while (true)
                {
                    var sender = new IPEndPoint(IPAddress.Any, 0);
                    udp.Receive(ref sender);
                    byte[] answer = Encoding.ASCII.GetBytes(string.Format("{{\"FriendlyName\":\"{0}\",\"IpAdress\":\"127.0.0.1\",\"ModelName\":\"ZAP007\"}}", name));
                    reply.Send(answer, answer.Length, sender);
                    Console.WriteLine("Discovery answered to {0}", sender);
                }
            }
        }
    }
}
