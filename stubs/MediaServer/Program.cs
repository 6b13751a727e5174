// Stands in for the media server: serves the program's JSON API over HTTP on loopback and answers its
// UDP discovery broadcast. Every answer is computed from the library file loaded at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Renvetec.Api.Common.UdpMessage;

namespace MediaServer
{
    /// <summary>
    /// Arguments: [port, default 8777] [library file, default library/library.json beside the program].
    /// </summary>
    public static class Program
    {
        private const string ApiPath = "/api/1.2/";

        /// <summary>
        /// The text the program broadcasts to find servers.
        /// </summary>
        private const string DiscoveryMessage = "Renvetec Unity Client";

        /// <summary>
        /// Public members under their own names and enums as names, as the program reads and writes them.
        /// </summary>
        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() }
        };

        private static readonly Dictionary<string, MethodInfo> Functions = typeof(Handlers)
            .GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(method => method.Name == "On")
            .ToDictionary(method => method.GetParameters()[0].ParameterType.Name.Replace("Request", string.Empty));

        private static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8777;
            string file = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "library", "library.json");
            var library = Library.Load(file);
            ShareMedia(library);
            Listen(port, library);
            Console.WriteLine("Media server stand-in on http://127.0.0.1:{0}{1} ({2} functions), library {3}", port, ApiPath, Functions.Count, file);
            Console.WriteLine("Shares \\\\127.0.0.1\\<share> of the folders in {0}", Library.SharesFolder);
            Console.WriteLine("Web and cloud stand-in proxy on http://127.0.0.1:{0}, certificate authority {1}", port + 1, CertificateAuthorityFile);
            AnswerDiscovery(library, port);
            return 0;
        }

        /// <summary>
        /// The PEM file that receives the certificate authority of the web and cloud stand-in, written
        /// at the first start of the process: a temporary file unless set before.
        /// </summary>
        public static string CertificateAuthorityFile { get; set; } = Path.Combine(Path.GetTempPath(), "media-server-stand-in-ca.pem");

        /// <summary>
        /// The library's media folder (a folder a share) copied afresh to the shares folder, whose
        /// files the library's paths (\\127.0.0.1\share\...) name, so that a run acts on its own copy.
        /// </summary>
        private static void ShareMedia(Library library)
        {
            if (Directory.Exists(Library.SharesFolder))
            {
                Directory.Delete(Library.SharesFolder, true);
            }

            string media = Path.Combine(library.Folder, "media");
            foreach (string file in Directory.GetFiles(media, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(Library.SharesFolder, Path.GetRelativePath(media, file));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
        }

        /// <summary>
        /// Serves the library file's functions on loopback, and the web and cloud stand-in proxy on
        /// the next port, without the discovery, until disposed.
        /// </summary>
        public static IDisposable Start(int port, string file)
        {
            return Listen(port, Library.Load(file));
        }

        private static IDisposable Listen(int port, Library library)
        {
            var handlers = new Handlers(library);
            var api = ListenApi(port, handlers, library);
            try
            {
                return new Servers(api, new OpenWebProxy(port + 1, (method, path, body) => Answer(method, path, body, handlers, library), uri => { lock (library) { return handlers.Site(uri); } }));
            }
            catch
            {
                api.Close();
                throw;
            }
        }

        private static HttpListener ListenApi(int port, Handlers handlers, Library library)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException)
                    {
                        // Stopped.
                        break;
                    }
                    ThreadPool.QueueUserWorkItem(_ => Answer(context, handlers, library));
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        /// <summary>
        /// Answers a request of the HTTP listener with <see cref="Answer(string, string, Stream, Handlers, Library)"/>.
        /// </summary>
        private static void Answer(HttpListenerContext context, Handlers handlers, Library library)
        {
            var response = context.Response;
            string path = context.Request.Url.AbsolutePath;
            try
            {
                var answer = Answer(context.Request.HttpMethod, path, context.Request.InputStream, handlers, library);
                response.StatusCode = (int)answer.Status;
                if (answer.ContentType != null)
                {
                    response.ContentType = answer.ContentType;
                    response.OutputStream.Write(answer.Data, 0, answer.Data.Length);
                }
            }
            catch (Exception e)
            {
                // The caller went away while the answer was written.
                Console.WriteLine("{0}: {1}", path, e.Message);
            }
            finally
            {
                response.Close();
            }
        }

        /// <summary>
        /// POST /api/1.2/Function with the JSON request; the answer is the JSON result, or raw bytes
        /// for a picture; GET of the video site's search and POST to the subtitles service answer them. An unknown function is 404. A 404 or 500 has no content type and no data.
        /// </summary>
        internal static (HttpStatusCode Status, string ContentType, byte[] Data) Answer(string httpMethod, string path, Stream input, Handlers handlers, Library library)
        {
            try
            {
                if (httpMethod == "GET" && path.StartsWith(Handlers.VideoSearchPath))
                {
                    Console.WriteLine("200 {0}", path);
                    return (HttpStatusCode.OK, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(handlers.SearchVideos(path))));
                }

                if (httpMethod == "POST" && path.StartsWith(Handlers.SubtitlesService))
                {
                    string answer;
                    lock (library)
                    {
                        answer = handlers.CallSubtitles(input);
                    }
                    Console.WriteLine("200 {0}", path);
                    return (HttpStatusCode.OK, "text/xml", Encoding.UTF8.GetBytes(answer));
                }

                MethodInfo method;
                if (httpMethod != "POST" || !path.StartsWith(ApiPath) ||
                    !Functions.TryGetValue(path.Substring(ApiPath.Length), out method))
                {
                    Console.WriteLine("404 {0}", path);
                    return (HttpStatusCode.NotFound, null, new byte[0]);
                }

                string body;
                using (var reader = new StreamReader(input, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                var parameters = method.GetParameters();
                object request = JsonConvert.DeserializeObject(body, parameters[0].ParameterType, JsonSettings) ??
                                 Activator.CreateInstance(parameters[0].ParameterType);

                object result;
                lock (library)
                {
                    result = Invoke(method, request, handlers, library);
                }

                byte[] data = result as byte[] ?? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result, JsonSettings));
                Console.WriteLine("200 {0}", path);
                return (HttpStatusCode.OK, result is byte[] ? "application/octet-stream" : "application/json", data);
            }
            catch (Exception e)
            {
                Console.WriteLine("500 {0}: {1}", path, e.InnerException ?? e);
                return (HttpStatusCode.InternalServerError, null, new byte[0]);
            }
        }

        /// <summary>
        /// A handler's second parameter is the caller's account or collection, found from the
        /// request's AuthKey (and Collection). A caller that has none gets BadKey.
        /// </summary>
        private static object Invoke(MethodInfo method, object request, Handlers handlers, Library library)
        {
            var parameters = method.GetParameters();
            if (parameters.Length == 1)
            {
                return method.Invoke(handlers, new[] { request });
            }

            var requestType = request.GetType();
            var authKey = (Guid)requestType.GetProperty("AuthKey").GetValue(request);
            object caller = parameters[1].ParameterType == typeof(Account)
                ? (object)library.FindAccount(authKey)
                : library.FindCollection(authKey, (string)requestType.GetProperty("Collection").GetValue(request));
            if (caller == null)
            {
                if (method.ReturnType == typeof(byte[]))
                {
                    return Encoding.UTF8.GetBytes(ErrorCode.BadKey.ToString());
                }
                var refused = (ErrorCodeResult)Activator.CreateInstance(method.ReturnType);
                refused.ErrorCode = ErrorCode.BadKey;
                return refused;
            }
            return method.Invoke(handlers, new[] { request, caller });
        }

        /// <summary>
        /// Answers the discovery broadcast with this server's ServerInfo, sent from loopback so the
        /// program reaches the server at the address that the HTTP listener uses.
        /// </summary>
        private static void AnswerDiscovery(Library library, int port)
        {
            using (var udp = new UdpClient())
            using (var reply = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                udp.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                udp.Client.Bind(new IPEndPoint(IPAddress.Any, port));
                while (true)
                {
                    var sender = new IPEndPoint(IPAddress.Any, 0);
                    byte[] received = udp.Receive(ref sender);
                    if (Encoding.ASCII.GetString(received) != DiscoveryMessage)
                    {
                        continue;
                    }

                    var info = new ServerInfo
                    {
                        Name = library.Server.Name,
                        Version = library.Server.Version,
                        UnityVersionRequired = library.Server.UnityVersionRequired,
                        Port = port,
                        ServerRuntimeType = library.Server.RuntimeTypes.First()
                    };
                    byte[] answer = Encoding.ASCII.GetBytes(JsonConvert.SerializeObject(info, JsonSettings));
                    reply.Send(answer, answer.Length, sender);
                    Console.WriteLine("Discovery answered to {0}", sender);
                }
            }
        }

        /// <summary>
        /// The API listener and the proxy, stopped together.
        /// </summary>
        private sealed class Servers : IDisposable
        {
            private readonly IDisposable[] servers;

            public Servers(params IDisposable[] servers)
            {
                this.servers = servers;
            }

            public void Dispose()
            {
                foreach (var server in this.servers)
                {
                    server.Dispose();
                }
            }
        }
    }
}
