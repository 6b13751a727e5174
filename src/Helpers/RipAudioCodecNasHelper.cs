/*
 * Finds servers on the local network by broadcast and reads which audio rip codecs (MP3, ALAC,
 * FLAC) are enabled on them. Init starts the BroadCast coroutine on RootController. BroadCast
 * starts a NetworkAnalyse created with 8777, waits three seconds for replies, then queries each V4
 * or NAS server in turn. Servers that answer with Success are kept in Serveurs, and the codec
 * flags come from the first such server only. The NAS checks read the discovered server lists held
 * in the same device list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Controllers;
using UnityEngine;
using Renvetec.Api.Common;
using Renvetec.Api.Common.UdpMessage;

namespace Assets.Scripts.Helpers
{
    public class RipAudioCodecNasHelper
    {
        public bool Initialized { get; private set; }
        /// <summary>
        /// Null until BroadCast passes its three-second wait; holds only servers whose codec query
        /// returned Success.
        /// </summary>
        public List<IpInfoResult> Serveurs { get; private set; }

        private List<NetworkAnalyse> _networkDevices;
        /// <summary>
        /// The codec flags start false; BroadCast only turns flags on, and SetCodec changes them
        /// locally.
        /// </summary>
        public bool MP3 { get; set; }
        public bool FLAC { get; set; }
        public bool ALAC { get; set; }

        public bool OneServerIsNAS
        {
            get
            {
                if(_networkDevices == null)
                    return false;
                // True when any discovered server reports the NAS runtime type; false before
                // discovery has produced any list.
                return _networkDevices.Any(k => k.ServersIP != null && k.ServersIP.Any(z => z.ServerRuntimeType == ServerRuntimeType.Renvetec_NAS));
            }
        }

        /// <summary>
        /// Matches a NAS server by either its Name or its Ip.
        /// </summary>
        public bool IsServerNAS(string server)
        {
            foreach (NetworkAnalyse nAnalyse in _networkDevices)
                if (nAnalyse.ServersIP != null && nAnalyse.ServersIP.Where(k => k.ServerRuntimeType == ServerRuntimeType.Renvetec_NAS && ( k.Name == server || k.Ip == server)).FirstOrDefault() != null)
                    return true;
            return false;
        }
        public bool IsCurrentlyConnectedToRenvetecNasServer()
        {
            // Reads the saved configuration, not the discovered server list.
            return ZappitiBusiness.Instance.Configuration.ServerRuntimeType == ServerRuntimeType.Renvetec_NAS;
        }

        public RipAudioCodecNasHelper()
        {
            Initialized = false;
            _networkDevices = new List<NetworkAnalyse>();
        }

        public void Init()
        {
            RootController.Instance.StartCoroutine(BroadCast());
        }

        public IEnumerator BroadCast()
        {
            // Each call appends a new device and then starts every device in the list.
            _networkDevices.Add(new NetworkAnalyse(8777));
            foreach (NetworkAnalyse networkAnalyse in _networkDevices)
                networkAnalyse.StartBroadcast();
            // Only replies gathered within this fixed three-second wait are seen; later answers
            // are missed.
            yield return new WaitForSeconds(3);
            Serveurs = new List<IpInfoResult>();
            bool first = true;

            foreach (var network in _networkDevices)
            {
                if (network.ServersIP == null)
                    continue;
                var list = network.ServersIP;
                for (int i = 0; i < list.Length; i++)
                {
                    var serveur = list[i];
                    if (serveur.ServerRuntimeType == ServerRuntimeType.Renvetec_V4 || serveur.ServerRuntimeType == ServerRuntimeType.Renvetec_NAS)
                    {
                        Renvetec.Api.Common.Results.CodecRipAudioResult result = null;

                        // Yielding on the nested coroutine runs the queries one at a time; the
                        // callback fills result, and a null result skips the server.
                        yield return RootController.Instance.StartCoroutine(ZappitiClient.GetCodecRipAudio(res => result = res, new List<string> {"MP3", "ALAC", "FLAC"}, serveur.Ip, serveur.Port));
                        if (result != null)
                        {
                            if (result.ErrorCode == ErrorCode.Success)
                            {
                                Serveurs.Add(serveur);
                                // first stays true until a server succeeds, so the flags come from
                                // the earliest successful server in list order.
                                if (first)
                                {
                                    // Codecs missing from the reply keep their current flag value.
                                    foreach (string codecsEnabled in result.CodecsEnabled)
                                        switch (codecsEnabled)
                                        {
                                            case "MP3":
                                                this.MP3 = true;
                                                break;
                                            case "ALAC":
                                                this.ALAC = true;
                                                break;
                                            case "FLAC":
                                                this.FLAC = true;
                                                break;
                                        }

                                    first = false;
                                }
                            }
                        }
                    }
                }

                // Closed after all of its servers have been queried.
                network.Close();
            }

            // Becomes true only if at least one server answered with Success; otherwise it stays
            // false after the coroutine ends.
            Initialized = !first;
        }

        /// <summary>
        /// Unknown codec names are ignored; only the local flags change, and no server is
        /// contacted.
        /// </summary>
        public void SetCodec(string codec, bool status)
        {
            switch (codec)
            {
                case "MP3":
                    this.MP3 = status;
                    break;
                case "FLAC":
                    this.FLAC = status;
                    break;
                case "ALAC":
                    this.ALAC = status;
                    break;
            }
        }
    }
}
