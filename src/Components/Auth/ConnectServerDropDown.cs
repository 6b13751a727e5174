/*
 * Fills a server-picker popup and chooses a default entry. Fill starts a discovery round when none
 * is running: it clears the found-server map, starts BroadCast and waits three seconds. It then
 * merges a cloud entry (when the internet is active), every server reported by the network
 * analysers and the last configured server into one dictionary for the popup. BroadCast opens an
 * analyser on port 8777 and may add one on the port the cloud reports. It clears _broadcastStarted
 * only after that cloud call returns. _serverIpFound is read and written only under _lock.
 * SelectBestServer then picks a popup key by a fixed preference order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.UI;
using UnityEngine;

namespace Assets.Scripts.Components.Auth
{
    public class ConnectServerDropDown : ConnectAbstractDropBox
    {
        #region Fields and Properties

        /// <summary>
        /// Discovered servers, keyed by IpInfoResult.ToString() or, for the cloud lookup, by Name.
        /// All access is under _lock.
        /// </summary>
        private readonly Dictionary<string, IpInfoResult> _serverIpFound = new Dictionary<string, IpInfoResult>();
        /// <summary>
        /// Analysers for the current round. ClearNetworkAnalysers closes and removes them.
        /// </summary>
        private readonly List<NetworkAnalyse> _networkAnalysers = new List<NetworkAnalyse>();
        private readonly object _lock = new object();
        /// <summary>
        /// True from the start of a round in Fill until BroadCast finishes. While it is set,
        /// further Fill calls skip discovery and reuse what has been found so far.
        /// </summary>
        private bool _broadcastStarted;

        #endregion
        
        #region Events based Methods
        
        private void Update()
        {
            BaseUpdate();
        }
        
        #endregion
        
        #region Public Methods

        /// <summary>
        /// Builds a single default tab whose only action button reruns Fill through RefreshServers.
        /// </summary>
        public override void Init()
        {
            base.Init();

            Popup.Title = "Connect.Server";
            Popup.MultiActionTabs = new[]
            {
                new MultiActionTab
                {
                    Header = "Connect.ChooseServer",
                    Icon = "ContextualViews/icons/64x64/icones-barre-change-server-64x64",
                    IsChoicesVisible = true,
                    IsDefaultTab = true,
                    ActionElements = new[]
                    {
                        new UiElement
                        {
                            Type = UiElementTypes.Button,
                            Caption = "Connect.RefreshServers",
                            Icon = "ContextualViews/icons/24x24/icones-barre-haut-refresh-24x24",
                            OnClickAction = () => StartCoroutine(RefreshServers())
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Closes any analysers left over before opening a new one, so only the current round's
        /// analysers remain in the list.
        /// </summary>
        private IEnumerator BroadCast()
        {
            ClearNetworkAnalysers();
            _networkAnalysers.Add(new NetworkAnalyse(8777));
            foreach (var networkAnalyse in _networkAnalysers)
            {
                networkAnalyse.StartBroadcast();
            }

            yield return StartCoroutine(GetLastIpPortFromCloud());
            
            _broadcastStarted = false;
        }

        public override IEnumerator Fill()
        {
            Popup.Clear();
            
            // Captured locally so that only the call that started this round closes the analysers
            // at the end, even if _broadcastStarted changes in between.
            var startsBroadcast = !_broadcastStarted;
            if (startsBroadcast)
            {
                _broadcastStarted = true;
                lock (_lock)
                {
                    _serverIpFound.Clear();   
                }
                StartCoroutine(BroadCast());
                // Gives the analysers three seconds to collect replies before their ServersIP
                // lists are read.
                yield return new WaitForSeconds(3f);
            }
            
            var servers = new Dictionary<string, IpInfoResult>();
            
            if (ZappitiBusiness.Instance.IsInternetActive)
            {
                var cloud = new IpInfoResult
                {
                    Name = "Renvetec Cloud",
                    Ip = ZappitiBusiness.CloudServerUrl,
                    Port = 443,
                    ServerRuntimeType = Renvetec.Api.Common.UdpMessage.ServerRuntimeType.Cloud
                };

                // IsAlive reports the version fields only through its callback. The cloud entry is
                // added even if the callback never fills them.
                yield return StartCoroutine(ZappitiClient.IsAlive(cloud.Ip, cloud.Port, isAliveCompleted =>
                {
                    cloud.ServerVersion = isAliveCompleted.ServerVersion;
                    cloud.UnityVersionRequired = isAliveCompleted.UnityVersionRequired;
                }));
                
                // The cloud entry is keyed by ToString(), whereas discovered servers below are
                // keyed by Url.
                servers.Add(cloud.ToString(), cloud);
            }

            // Merges each analyser's ServersIP into _serverIpFound and skips keys already present,
            // so repeated Fill calls do not duplicate entries.
            foreach (var networkAnalyse in _networkAnalysers)
            {
                if (networkAnalyse.ServersIP == null) continue;

                lock (_lock)
                {
                    foreach (var serverIp in networkAnalyse.ServersIP)
                    {
                        if (!_serverIpFound.ContainsKey(serverIp.ToString()))
                            _serverIpFound.Add(serverIp.ToString(), serverIp);
                    }
                }
            }

            string addr;
            bool serverFoundInServers;

            lock (_lock)
            {
                // The configured IP is compared against each discovered server to decide whether
                // the last-used server still needs to be added by hand.
                addr = ZappitiBusiness.Instance.Configuration.Ip;
                serverFoundInServers = false;
                
                foreach (var server in _serverIpFound.Values)
                {
                    // Dictionary.Add throws ArgumentException if a key already exists, for example
                    // if two discovered servers share one Url.
                    servers.Add(server.Url, server);
                    if (server.Ip == addr)
                    {
                        serverFoundInServers = true;
                    }
                }

                // add last server Connected on the list when it is not the Renvetec cloud
                if (!serverFoundInServers
                    && ZappitiBusiness.Instance.Configuration.ServerName != "Renvetec Cloud" &&
                    ZappitiBusiness.Instance.Configuration.ServerName != null)
                {
                    // The last configured server is rebuilt with the fixed port 8777 and probed
                    // with IsAlive before it is added under its Url.
                    var lastServer = new IpInfoResult
                    {
                        Name = ZappitiBusiness.Instance.Configuration.ServerName,
                        Ip = addr,
                        Port = 8777,
                        ServerRuntimeType = ZappitiBusiness.Instance.Configuration.ServerRuntimeType
                    };

                    yield return StartCoroutine(ZappitiClient.IsAlive(lastServer.Ip, lastServer.Port, isAliveCompleted =>
                    {
                        lastServer.ServerVersion = isAliveCompleted.ServerVersion;
                        lastServer.UnityVersionRequired = isAliveCompleted.UnityVersionRequired;
                    }));
                    
                    servers.Add(lastServer.Url, lastServer);
                }
            }
            
            // Only the call that started the round reaches the cleanup below with startsBroadcast
            // true.
            Popup.Fill(servers);
            
            // Analysers are closed once the list is built by the call that started the round;
            // the next broadcast round opens new ones.
            if (startsBroadcast)
                ClearNetworkAnalysers();
        }

        /// <summary>
        /// Preference order: first the last-used server (only when the internet is active), then
        /// the NAS runtime type, then the two types GetNasServer checks, then any non-cloud server,
        /// and finally the first key. For example, with no internet and a popup holding the cloud
        /// entry and a NAS, the NAS is selected. With an empty popup nothing is selected.
        /// </summary>
        public void SelectBestServer()
        {
            // The cast throws InvalidCastException if any popup value is not an IpInfoResult.
            var servers = Popup.Items.ToDictionary(k => k.Key, k => (IpInfoResult)k.Value);

            string chosenServer = null;

            if (ZappitiBusiness.Instance.IsInternetActive)
                chosenServer = GetLastServerUsed(servers);
            
            if (chosenServer == null)
                chosenServer = GetRenvetecNasServer(servers);

            if (chosenServer == null)
                chosenServer = GetNasServer(servers);

            if (chosenServer == null)
                chosenServer = GetNonCloudServer(servers);

            if (chosenServer == null)
                chosenServer = servers.Select(k => k.Key).FirstOrDefault();

            if (chosenServer != null)
                Popup.SetSelectedKey(chosenServer);
        }
        
        #endregion
        
        #region Private methods
        
        /// <summary>
        /// Matches on both the configured IP and the configured runtime type. The same IP with a
        /// different runtime type does not count.
        /// </summary>
        private string GetLastServerUsed(Dictionary<string, IpInfoResult> servers)
        {
            // get last server used if exists
            return servers.Where(k => k.Value.Ip == ZappitiBusiness.Instance.Configuration.Ip
                                      && k.Value.ServerRuntimeType ==
                                      ZappitiBusiness.Instance.Configuration.ServerRuntimeType).Select(k => k.Key)
                .FirstOrDefault();
        }

        private string GetRenvetecNasServer(Dictionary<string, IpInfoResult> servers) // get Renvetec Nas if exists
        {
            return servers.Where(k => k.Value.ServerRuntimeType == Renvetec.Api.Common.UdpMessage.ServerRuntimeType.Renvetec_NAS).Select(k => k.Key).FirstOrDefault();
        }
        
        private string GetNasServer(Dictionary<string, IpInfoResult> servers) //get Movie Flix or Movian Nas if exists
        {
            return servers.Where(k => k.Value.ServerRuntimeType == Renvetec.Api.Common.UdpMessage.ServerRuntimeType.MovieFlix
                                      || k.Value.ServerRuntimeType == Renvetec.Api.Common.UdpMessage.ServerRuntimeType.Movian).Select(k => k.Key).FirstOrDefault();
        }
        
        /// <summary>
        /// Returns the first key whose runtime type is anything but Cloud.
        /// </summary>
        private string GetNonCloudServer(Dictionary<string, IpInfoResult> servers) // get any other the cloud if exists
        {
            return servers.Where(k => k.Value.ServerRuntimeType != Renvetec.Api.Common.UdpMessage.ServerRuntimeType.Cloud).Select(k => k.Key).FirstOrDefault();
        }

        
        #endregion
        
        #region Coroutines
        
        private IEnumerator RefreshServers()
        {
            yield return StartCoroutine(Fill());
        }
        
        #endregion

        /// <summary>
        /// Each analyser is closed before the list is emptied, so none is dropped while still open.
        /// </summary>
        private void ClearNetworkAnalysers()
        {
            foreach (var networkAnalyse in _networkAnalysers)
            {
                networkAnalyse.Close();
            }
            _networkAnalysers.Clear();
        }
        
        /// <summary>
        /// A null result, or one without a Name, is ignored. Otherwise an analyser is added on the
        /// reported port unless one already uses that port, and the result is stored under its
        /// Name.
        /// </summary>
        private IEnumerator GetLastIpPortFromCloud()
        {
            IpInfoResult ipInfoCloud = null;
            yield return StartCoroutine(ZappitiBusiness.Instance.IpInfo(result => ipInfoCloud = result));
            
            if (ipInfoCloud != null && ipInfoCloud.Name != null)
            {
                if (!_networkAnalysers.Any(k => k.Port == ipInfoCloud.Port))
                {
                    var networkAnalyse = new NetworkAnalyse(ipInfoCloud.Port);
                    _networkAnalysers.Add(networkAnalyse);
                    networkAnalyse.StartBroadcast();
                }
                
                lock (_lock)
                {
                    if (!_serverIpFound.ContainsKey(ipInfoCloud.Name)) _serverIpFound.Add(ipInfoCloud.Name, ipInfoCloud);
                }
            }
        }
    }
}
