// Stands in for the open web and the cloud sign-in service: an HTTP proxy on loopback, reached
// through the machine's proxy settings. Every web site is up and has no pages but those that the
// stand-in's data gives (Handlers.Site); every other HTTPS request goes to the cloud service,
// answered by the media server stand-in's functions under a certificate of the stand-in's own
// certificate authority, which the machine's trust settings point at. The video site's search API
// (an HTTPS site too) is answered from the library's videos, the subtitles service's XML-RPC API
// (plain HTTP) from the library's subtitle files.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace MediaServer
{
    /// <summary>
    /// A plain request in absolute form (HEAD http://host/ HTTP/1.1) is answered 200 with no body
    /// for "/" and 404 for any other path; a plain POST (http://host/path) goes to the media server's answer
    /// (the subtitles service). CONNECT host:port opens a TLS tunnel whose HTTP/1.1
    /// requests go to the media server's answer (POST /api/1.2/Function, GET /youtube/v3/search?q=...).
    /// </summary>
    internal sealed class OpenWebProxy : IDisposable
    {
        /// <summary>
        /// A connection that stays quiet that long is closed.
        /// </summary>
        private const int IdleTimeout = 120000;

        private static readonly object AuthorityLock = new object();
        private static X509Certificate2 authority;

        private readonly TcpListener listener;
        private readonly Func<string, string, Stream, (HttpStatusCode Status, string ContentType, byte[] Data)> answer;
        private readonly Func<Uri, (HttpStatusCode Status, string ContentType, byte[] Data)?> site;
        private readonly ConcurrentDictionary<string, X509Certificate2> certificates = new ConcurrentDictionary<string, X509Certificate2>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Listens on 127.0.0.1:port; a GET of a page that site gives is answered with it, any other
        /// request of a tunnel (method, path and query, body) by answer.
        /// </summary>
        public OpenWebProxy(int port, Func<string, string, Stream, (HttpStatusCode Status, string ContentType, byte[] Data)> answer, Func<Uri, (HttpStatusCode Status, string ContentType, byte[] Data)?> site)
        {
            this.answer = answer;
            this.site = site;
            this.listener = new TcpListener(IPAddress.Loopback, port);
            this.listener.Start();
            try
            {
                // Only once the port is bound, so that a start that fails leaves the file alone.
                Authority();
            }
            catch
            {
                this.listener.Stop();
                throw;
            }
            new Thread(this.Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            this.listener.Stop();
        }

        /// <summary>
        /// The certificate authority of the process, made at the first start and written in PEM to
        /// Program.CertificateAuthorityFile.
        /// </summary>
        private static X509Certificate2 Authority()
        {
            lock (AuthorityLock)
            {
                if (authority == null)
                {
                    using (var key = RSA.Create(2048))
                    {
                        var request = new CertificateRequest("CN=Media server stand-in certificate authority", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
                        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
                        request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
                        authority = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
                    }
                    File.WriteAllText(Program.CertificateAuthorityFile, authority.ExportCertificatePem() + "\n");
                }
                return authority;
            }
        }

        /// <summary>
        /// The certificate of a host (its DNS name or address), signed by the authority.
        /// </summary>
        private X509Certificate2 CertificateOf(string host)
        {
            return this.certificates.GetOrAdd(host, name =>
            {
                using (var key = RSA.Create(2048))
                {
                    var request = new CertificateRequest("CN=" + name, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                    var alternativeNames = new SubjectAlternativeNameBuilder();
                    IPAddress address;
                    if (IPAddress.TryParse(name, out address))
                    {
                        alternativeNames.AddIpAddress(address);
                    }
                    else
                    {
                        alternativeNames.AddDnsName(name);
                    }
                    request.CertificateExtensions.Add(alternativeNames.Build());
                    request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
                    request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
                    request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
                    request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(authority, true, false));
                    byte[] serial = new byte[16];
                    RandomNumberGenerator.Fill(serial);
                    serial[0] &= 0x7f;
                    using (var certificate = request.Create(authority, DateTimeOffset.UtcNow.AddDays(-1), authority.NotAfter.ToUniversalTime().AddDays(-1), serial))
                    using (var withKey = certificate.CopyWithPrivateKey(key))
                    {
                        // Through PKCS#12 so that the key outlives this block on every system.
                        return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
                    }
                }
            });
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = this.listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // Stopped.
                    break;
                }
                new Thread(() => this.Serve(client)) { IsBackground = true }.Start();
            }
        }

        /// <summary>
        /// The requests of one connection, until the caller closes it or opens a tunnel.
        /// </summary>
        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = IdleTimeout;
                    var stream = client.GetStream();
                    Request request;
                    while ((request = Request.Read(stream)) != null)
                    {
                        if (request.Method == "CONNECT")
                        {
                            this.Tunnel(stream, request.Target);
                            return;
                        }

                        if (request.Method == "POST")
                        {
                            var result = this.answer(request.Method, request.Target, new MemoryStream(request.Body));
                            if (!Respond(stream, request, result.Status, result.ContentType, result.Data))
                            {
                                return;
                            }
                            continue;
                        }

                        Uri uri;
                        var page = Uri.TryCreate(request.Target, UriKind.Absolute, out uri) ? this.Page(request, uri) : null;
                        var status = page?.Status ?? (uri != null && uri.AbsolutePath == "/" ? HttpStatusCode.OK : HttpStatusCode.NotFound);
                        Console.WriteLine("{0} {1} {2}", (int)status, request.Method, request.Target);
                        if (!Respond(stream, request, status, page?.ContentType, page?.Data ?? new byte[0]))
                        {
                            return;
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is System.Security.Authentication.AuthenticationException)
                {
                    // The caller went away or refused the certificate.
                }
                catch (Exception e)
                {
                    Console.WriteLine("Proxy: {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Answers CONNECT, then speaks TLS as the host and answers its requests like the media server.
        /// </summary>
        private void Tunnel(Stream stream, string target)
        {
            int colon = target.LastIndexOf(':');
            string host = (colon > 0 ? target.Substring(0, colon) : target).Trim('[', ']');
            byte[] established = Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n");
            stream.Write(established, 0, established.Length);
            Console.WriteLine("CONNECT {0}", target);

            using (var tls = new SslStream(stream))
            {
                tls.AuthenticateAsServer(this.CertificateOf(host), false, false);
                Request request;
                while ((request = Request.Read(tls)) != null)
                {
                    var page = this.Page(request, new Uri("https://" + host + request.Target));
                    if (page != null)
                    {
                        Console.WriteLine("200 {0} https://{1}{2}", request.Method, host, request.Target);
                    }
                    var result = page ?? this.answer(request.Method, request.Target, new MemoryStream(request.Body));
                    if (!Respond(tls, request, result.Status, result.ContentType, result.Data))
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The page of a GET (or HEAD) that the stand-in's data gives, or null.
        /// </summary>
        private (HttpStatusCode Status, string ContentType, byte[] Data)? Page(Request request, Uri uri)
        {
            return request.Method == "GET" || request.Method == "HEAD" ? this.site(uri) : null;
        }

        /// <summary>
        /// Writes the answer; false when the caller asked to close the connection.
        /// </summary>
        private static bool Respond(Stream stream, Request request, HttpStatusCode status, string contentType, byte[] data)
        {
            bool close = request.Header("Connection").Equals("close", StringComparison.OrdinalIgnoreCase);
            var head = new StringBuilder();
            head.AppendFormat("HTTP/1.1 {0} {1}\r\n", (int)status, status == HttpStatusCode.OK ? "OK" : status == HttpStatusCode.NotFound ? "Not Found" : "Internal Server Error");
            if (contentType != null)
            {
                head.AppendFormat("Content-Type: {0}\r\n", contentType);
            }
            head.AppendFormat("Content-Length: {0}\r\n", data.Length);
            head.Append(close ? "Connection: close\r\n" : "Connection: keep-alive\r\n");
            head.Append("\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            if (request.Method != "HEAD")
            {
                stream.Write(data, 0, data.Length);
            }
            stream.Flush();
            return !close;
        }

        /// <summary>
        /// An HTTP/1.1 request: request line, headers and a Content-Length body.
        /// </summary>
        private sealed class Request
        {
            private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public string Method { get; private set; }
            public string Target { get; private set; }
            public byte[] Body { get; private set; }

            public string Header(string name)
            {
                string value;
                return this.headers.TryGetValue(name, out value) ? value : string.Empty;
            }

            /// <summary>
            /// The next request, or null when the caller has closed the connection.
            /// </summary>
            public static Request Read(Stream stream)
            {
                string line = ReadLine(stream);
                while (line == string.Empty)
                {
                    line = ReadLine(stream);
                }
                if (line == null)
                {
                    return null;
                }

                string[] parts = line.Split(' ');
                if (parts.Length < 2)
                {
                    throw new IOException("Not an HTTP request: " + line);
                }
                var request = new Request { Method = parts[0], Target = parts[1] };
                while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                    {
                        request.headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }

                if (request.Header("Expect").Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] proceed = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    stream.Write(proceed, 0, proceed.Length);
                    stream.Flush();
                }
                int length;
                request.Body = new byte[int.TryParse(request.Header("Content-Length"), out length) ? length : 0];
                stream.ReadExactly(request.Body, 0, request.Body.Length);
                return request;
            }

            /// <summary>
            /// A line without its CRLF, or null at the end of the stream.
            /// </summary>
            private static string ReadLine(Stream stream)
            {
                var line = new List<byte>();
                int next;
                while ((next = stream.ReadByte()) != -1)
                {
                    if (next == '\n')
                    {
                        return Encoding.ASCII.GetString(line.ToArray()).TrimEnd('\r');
                    }
                    line.Add((byte)next);
                }
                return line.Count == 0 ? null : Encoding.ASCII.GetString(line.ToArray());
            }
        }
    }
}
