/*
 * Finds servers on the local network by broadcasting a short ASCII message over UDP and collecting
 * the JSON replies. StartBroadcast clears earlier results, arms an asynchronous receive and sends
 * to the broadcast address on Port. Each reply goes through ServerLookup, which records it and
 * re-arms the receive until Close disposes the socket. The result list is shared with those
 * callbacks under _lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Renvetec.Api.Common.UdpMessage;
using JsonFx.Json;
using Assets.Scripts.Business.Results;
using UnityEngine;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Scan udp broadcast and find renvetec server on network
    /// </summary>
    public class NetworkAnalyse
	{
		/// <summary>
		/// Bound to port 0, so the system picks a free local port; if creation fails it stays null
		/// and later calls only log the resulting exception.
		/// </summary>
		private readonly UdpClient _udpClient;
		private IPEndPoint _ipBroadcastPoint;
	    /// <summary>
	    /// Set by EndReceive to the sender of the latest reply, and that address becomes the
	    /// result's Ip.
	    /// </summary>
	    private IPEndPoint _ipClientPoint;
	    
        private readonly object _lock = new object();
	    private readonly List<IpInfoResult> _serversIP = new List<IpInfoResult>();
	    public IpInfoResult[] ServersIP => _serversIP.ToArray();
	    public int Port { get; private set; }
        
        public NetworkAnalyse(int port)
		{
            Port = port;
            try
            {
                _udpClient = new UdpClient(0)
				{
					DontFragment = true
				};
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

		public void StartBroadcast()
		{
            try
            {
                lock (_lock)
                {
                    // Clearing under the lock keeps this from interleaving with a reply callback
                    // that is still adding.
                    _serversIP.Clear();
                }

                _udpClient.EnableBroadcast = true;
                _ipBroadcastPoint = new IPEndPoint(IPAddress.Broadcast, Port);

                // Armed before sending, so a callback is already pending when replies arrive.
                _udpClient.BeginReceive(ServerLookup, null);
                
                byte[] bytes = Encoding.ASCII.GetBytes("Renvetec Unity Client");

                _udpClient.Send(bytes, bytes.Length, _ipBroadcastPoint);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public void Close()
        {
            try
            {
                _udpClient.Close();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static Compatibility IsCompatible(string versionServer, string unityVersionRequired)
        {
            // A missing version counts as an outdated server; unparseable strings make the Version
            // constructor throw, and nothing here catches it.
            if (unityVersionRequired == null || versionServer == null) return Compatibility.UpdateServerNeeded;

            var serverVersion = new Version(versionServer);
            var myUnityVersion = new Version(UnityVersion.Version);
            var unityVersionRequiredByServer = new Version(UnityVersion.ServerVersionRequired);
            var unityVersionRequiredToConnect = new Version(unityVersionRequired);
            
            // The client check runs first and wins. With this client at 4.27.278, a required
            // 4.28.0 gives UpdateUnityNeeded, while a server at 4.27.275 against the 4.27.276
            // minimum gives UpdateServerNeeded.
            if (myUnityVersion < unityVersionRequiredToConnect)
                return Compatibility.UpdateUnityNeeded;
            if (serverVersion < unityVersionRequiredByServer)
                return Compatibility.UpdateServerNeeded;
            return Compatibility.Ok;
        }

        private void ServerLookup(IAsyncResult ar)
		{
            bool closed = false;
            try
            {
                lock (_lock)
                {
                    byte[] receiveBytes = _udpClient.EndReceive(ar, ref _ipClientPoint);
                    string receivedDataString = Encoding.ASCII.GetString(receiveBytes);

                    try
                    {
                        var serverApi = JsonReader.Deserialize<ServerInfo>(receivedDataString);

                        // A reply with Port 0 falls back to the port the broadcast was sent to.
                        var serverIpResult = new IpInfoResult
                        {
                            ServerVersion = serverApi.Version,
                            UnityVersionRequired = serverApi.UnityVersionRequired,
                            Ip = _ipClientPoint.Address.ToString(),
                            Port = serverApi.Port != 0 ? serverApi.Port : Port,
                            Name = serverApi.Name,
                            ServerRuntimeType = serverApi.ServerRuntimeType,
                        };
                        
                        _serversIP.Add(serverIpResult);
                        
                        Debug.Log("Server: "+serverApi.Name);
                    }
                    catch (Exception e)
                    {
                        // Invalid JSON is logged with its sender and skipped; the finally block
                        // still re-arms the receive.
                        Debug.LogError("Error (" + _ipClientPoint.Address + ") => " + e);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
                // close has been requested => abort!
                closed = true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
			finally
			{
				// Rearms after any other error too, so one bad packet does not end discovery. A close
				// requested meanwhile ends it as above.
				if (!closed)
				{
					try
					{
						_udpClient.BeginReceive(ServerLookup, null);
					}
					catch (ObjectDisposedException)
					{
					}
				}
			}
		}
	}
}
