/*
 * Describes one server found on the network, with its address, name, runtime type and version
 * strings, and derives from the versions whether it can be joined.
 */
using Assets.Scripts.Components;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.Results
{
    public class IpInfoResult
    {

        public int Port { get; set; }

        public string Ip { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// NotReachable when either version string is null; otherwise the result comes from
        /// NetworkAnalyse.IsCompatible.
        /// </summary>
        public Compatibility IsJoinable
        {
            get
            {
                if (ServerVersion == null || UnityVersionRequired == null)
                    return Compatibility.NotReachable;

                return NetworkAnalyse.IsCompatible(ServerVersion, UnityVersionRequired);
            }
        }

        public Renvetec.Api.Common.UdpMessage.ServerRuntimeType ServerRuntimeType { get; set; }
        public string ServerVersion { get; set; }
        public string UnityVersionRequired { get; set; }


        /// <summary>
        /// NotReachable servers get a translated note appended to Name.
        /// </summary>
        public override string ToString()
        {
            if(IsJoinable == Compatibility.NotReachable)
                return Name + " ( " + LocalizationComponent.TranslateText("IpInfoResult.NotReachable") + " )";

            return Name;
        }

        public string Url {
            get { return (Ip ?? "IpNotFound") + ":" + Port; }
        }
    }
}
