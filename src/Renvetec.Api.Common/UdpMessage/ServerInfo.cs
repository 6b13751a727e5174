namespace Renvetec.Api.Common.UdpMessage
{
    /// <summary>
    /// What a media server runs on.
    /// </summary>
    public enum ServerRuntimeType
    {
        Cloud = 1,
        Local,
        Amazon,
        Renvetec_NAS,
        Renvetec_V4,
        OSX,
        MovieFlix,
        Movian
    }

    /// <summary>
    /// The answer of a media server to a discovery broadcast, sent as JSON.
    /// </summary>
    public class ServerInfo
    {
        public string Name { get; set; }
        public int Port { get; set; }
        public string Version { get; set; }
        public string UnityVersionRequired { get; set; }
        public ServerRuntimeType ServerRuntimeType { get; set; }
    }
}
