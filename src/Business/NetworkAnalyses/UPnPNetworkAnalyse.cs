/*
 * Discovers media renderers on the local network over SSDP. StartBroadcast clears earlier results,
 * posts an asynchronous receive and sends one M-SEARCH, and ServerLookup handles each reply and
 * re-arms the receive until Close disposes the client. For each reply whose LOCATION points back
 * at the sender, it downloads the device description XML and adds matching players to a
 * lock-guarded list that PlayerDiscovered copies out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using Assets.Scripts.Business.Results;

namespace Assets.Scripts.Business.NetworkAnalyses
{
	public class UPnPNetworkAnalyse
    {
		/// <summary>
		/// If construction fails, the exception is only logged and this stays null; StartBroadcast
		/// and Close then log the resulting error instead of throwing.
		/// </summary>
		protected readonly UdpClient _udpClient;
        /// <summary>
        /// Multicast group that StartBroadcast joins and that the search's HOST header names.
        /// </summary>
        protected readonly IPAddress _address;    
        protected IPEndPoint _ipBroadcastPoint;    
        protected IPEndPoint _ipClientPoint;

		public int Port { get; private set; }
        
        /// <summary>
        /// Serialises StartBroadcast's reset with the receive callbacks that add players.
        /// </summary>
        private readonly object _lock = new object();
        private readonly List<Player4KInfoResult> _playerDiscovered = new List<Player4KInfoResult>();
	    /// <summary>
	    /// Each read returns a new array, so later discoveries do not change what a caller already
	    /// holds.
	    /// </summary>
	    public Player4KInfoResult[] PlayerDiscovered { get { return _playerDiscovered.ToArray(); } }

		public UPnPNetworkAnalyse()
        {
			Port = 1900;

            try
            {
                _udpClient = new UdpClient { DontFragment = true };
                _address = IPAddress.Parse("239.255.255.250");
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }

        public void StartBroadcast()
        {
            try
            {
                // Reset list of player
                lock (_lock)
                {
                    _playerDiscovered.Clear();
                }

                _udpClient.MulticastLoopback = true;
                _udpClient.EnableBroadcast = true;
                _udpClient.JoinMulticastGroup(_address);

                _ipBroadcastPoint = new IPEndPoint(IPAddress.Broadcast, Port);
				_udpClient.BeginReceive(ServerLookup, null);

				var searchDeviceRequest = GetSearchDeviceRequest(_address, Port, "MediaRenderer");
				_udpClient.Send (searchDeviceRequest, searchDeviceRequest.Length, _ipBroadcastPoint);
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }

	    /// <summary>
	    /// Builds the SSDP search: ST asks for urn:schemas-upnp-org:device:&lt;deviceType&gt;:1,
	    /// MAN is ssdp:discover, and MX 3 lets devices wait up to 3 seconds before answering. A
	    /// blank CRLF line ends the headers.
	    /// </summary>
	    private byte[] GetSearchDeviceRequest(IPAddress destination, int port, string deviceType)
	    {
	        var request = string.Format(
                "M-SEARCH * HTTP/1.1\r\nHOST: {0}:{1}\r\nST: urn:schemas-upnp-org:device:{2}:1\r\nMAN: \"ssdp:discover\"\r\nMX: 3\r\n\r\n",
                destination, port, deviceType);
	        return Encoding.UTF8.GetBytes(request);
	    }

	  
		/// <summary>
		/// Disposing the client is what stops ServerLookup from posting more receives; errors while
		/// closing are logged, not thrown.
		/// </summary>
		public void Close()
        {
            try
            {
                _udpClient.Close();
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }

		/// <summary>
		/// Receive callback: decodes one datagram as ASCII and posts the next receive. It then
		/// parses the headers and fetches the description for replies that pass IsLocationOfSender.
		/// </summary>
		private void ServerLookup(IAsyncResult ar)
        {
            string received = null;
            IPEndPoint sender = null;
            
            try
            {
                byte[] receiveBuffer = _udpClient.EndReceive(ar, ref sender);
                _ipClientPoint = sender;
                received = Encoding.ASCII.GetString(receiveBuffer);
            }
            catch (ObjectDisposedException)
            {
                // Connection closed
                return;
            }
            finally
            {
                // A new receive is queued in finally, so a failed read still re-arms the
                // loop. After Close this call throws ObjectDisposedException, which ends the loop.
                try
                {
                    _udpClient.BeginReceive(ServerLookup, null);
                }
                catch (ObjectDisposedException)
                {
                    // Connection closed
                }
            }

            try
            {
                received = received.Replace("\r\n", "\n"); 
                var lines = received.Split('\n');

                var deviceNotification = new UPnPDeviceNotificationResult();

                foreach (string line in lines)
                { 
                    // Matching is case-sensitive and can hit anywhere in a line; when a header
                    // repeats, the last value wins.
                    Match match = Regex.Match(line, ".*LOCATION: (.+)");   
                    if (match.Success)
                    {
                        deviceNotification.Location = match.Result("$1");
                    }

                    match = Regex.Match(line, ".*USN: (.+)");   
                    if (match.Success)
                    {
                        deviceNotification.USN =  match.Result("$1");
                    }
                }                                     

                // The device description must be served by the device that answered
                if (!IsLocationOfSender(deviceNotification.Location, sender))
                    return;
                
                // The lock covers the whole HTTP fetch and parse, so descriptions from concurrent
                // replies are handled one at a time and StartBroadcast's clear waits for them.
                lock (_lock)
                {
                    try
                    {
                        //Get info of player

                        var webRequest = WebRequest.Create(deviceNotification.Location);
                        var httpWebRequest = webRequest as HttpWebRequest;
                        if (httpWebRequest != null)
                        {
                            // Redirects are off so the description comes only from the host
                            // already matched to the sender.
                            httpWebRequest.AllowAutoRedirect = false;
                        }
                        using (var streamReader = new StreamReader(((HttpWebResponse)webRequest.GetResponse()).GetResponseStream()))
                        {
                            var serializer = new XmlSerializer(typeof(Device));
                            using (XmlReader xmlReader = XmlReader.Create(streamReader))
                            {
                                //Read xml
                                string urlBase = null;
                                while (xmlReader.Read()) //go through the whole document
                                {
                                    if (xmlReader.Name == "URLBase")
                                    {
                                        urlBase = xmlReader.ReadElementContentAsString();
                                    }

                                    if (xmlReader.Name == "device")
                                    {
                                        var device = (Device) serializer.Deserialize(xmlReader.ReadSubtree());
                                        device.URLBase = urlBase ?? deviceNotification.Location;

                                        //Add only zappiti player
                                        if (device.ModelName == "Realtek DLNA DMR")
                                        {
                                            _playerDiscovered.Add(new Player4KInfoResult(){Ip = CleanLocation(device.URLBase), Name = device.FriendlyName});
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        Debug.LogException(exc);
                    }
                }

                
            }
            catch (ObjectDisposedException)
            {
                // Connection closed 
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }

        private bool IsLocationOfSender(string location, IPEndPoint sender)
        {
            Uri uri;
            if (sender == null || string.IsNullOrEmpty(location) || !Uri.TryCreate(location.Trim(), UriKind.Absolute, out uri))
                return false;

            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                return false;

            IPAddress host;
            return IPAddress.TryParse(uri.Host, out host) && host.Equals(sender.Address);
        }

        private uint CleanLocation(string urlBase)
        {
            Match match = Regex.Match(urlBase, "http:\\/\\/(.*):");
            if (match.Success)
            {
                return BitConverter.ToUInt32(IPAddress.Parse(match.Result("$1")).GetAddressBytes(), 0);
            }

            return 0;
        }
    }
}
