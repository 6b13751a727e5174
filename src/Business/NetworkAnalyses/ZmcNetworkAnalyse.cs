/*
 * Finds players that answer a zero-length UDP broadcast on port 8080 with a JSON description.
 * StartBroadcast clears earlier results, joins the multicast group once, posts a receive and sends
 * the probe. ServerLookup handles each reply and re-arms itself until Close disposes the client.
 * Replies are keyed by the player's address packed into a uint, so a player that answers
 * repeatedly is stored once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Assets.Scripts.Business.Results;
using JsonFx.Json;

namespace Assets.Scripts.Business.NetworkAnalyses
{
	public class ZmcNetworkAnalyse
    {
        const int Port = 8080;

		private readonly UdpClient _udpClient;
        private readonly IPAddress _address;    
        private IPEndPoint _ipBroadcastPoint;    
        private IPEndPoint _ipClientPoint;
        /// <summary>
        /// Set after the first successful join so repeated StartBroadcast calls do not join the
        /// group again.
        /// </summary>
        private bool _groupJoined;
        
        private readonly object _lock = new object();
        private readonly Dictionary<uint, Player4KInfoResult> _playerDiscovered = new Dictionary<uint, Player4KInfoResult>();
        /// <summary>
        /// Copies the values under the lock, so the caller gets a snapshot that later replies do
        /// not alter.
        /// </summary>
        public Player4KInfoResult[] PlayerDiscovered { get { lock (_lock) { return _playerDiscovered.Values.ToArray(); } } }

		public ZmcNetworkAnalyse()
        {
			  try
			  {
				  _udpClient = new UdpClient {DontFragment = true};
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
                if (!_groupJoined)
                {
                    _udpClient.JoinMulticastGroup(_address);
                    _groupJoined = true;
                }

				_ipBroadcastPoint = new IPEndPoint(IPAddress.Broadcast, Port);
				_udpClient.BeginReceive(ServerLookup, null);
                
                var searchDeviceRequest = new byte[0];
                _udpClient.Send(searchDeviceRequest, searchDeviceRequest.Length, _ipBroadcastPoint);
            }
            catch (Exception exc)
            {
                Debug.LogException(exc);
            }
        }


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

		private void ServerLookup(IAsyncResult ar)
        {
            string received = null;
            
            try
            {
                // EndReceive writes the responder's endpoint into _ipClientPoint through the ref
                // argument.
                byte[] receiveBuffer = _udpClient.EndReceive(ar, ref _ipClientPoint);
                received = Encoding.ASCII.GetString(receiveBuffer);
            }
            catch (ObjectDisposedException)
            {
                // Connection closed
                return;
            }
            catch (Exception exc)
            {
                // Other receive errors are logged and parsing is skipped, but the finally block
                // still posts the next receive, so the loop continues.
                Debug.LogException(exc);
                return;
            }
            finally
            {
                try
                {
                    _udpClient.BeginReceive(ServerLookup, null);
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

            try
            {
                Debug.Log(received);

                // A reply that is not valid JSON for the result type, or whose IpAdress fails to
                // parse, throws here and is logged below; the loop was already re-armed.
                var discoveredPlayer = JsonReader.Deserialize<ZmcNetworkAnalyseResult>(received);
                var ipPlayer = CleanLocation(discoveredPlayer.IpAdress);

                lock (_lock)
                {
                    // The first reply per address wins, and later replies from it are ignored
                    // until StartBroadcast clears the dictionary.
                    if (!_playerDiscovered.ContainsKey(ipPlayer))
                    {
                        _playerDiscovered.Add(ipPlayer,
                            new Player4KInfoResult()
                            {
                                Ip = ipPlayer,
                                Name = discoveredPlayer.FriendlyName,
                                ZappitiPlayerModel = discoveredPlayer.ModelName
                            });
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

        private uint CleanLocation(string ipBase)
        {
            return BitConverter.ToUInt32(IPAddress.Parse(ipBase).GetAddressBytes(), 0);
        }
    }
}
