using System.Xml.Serialization;

namespace Assets.Scripts.Business.NetworkAnalyses
{
    /// <summary>
    /// The device element of a UPnP device description.
    /// </summary>
    [XmlRoot("device", Namespace = UPnPNamespace)]
    public class Device
    {
        private const string UPnPNamespace = "urn:schemas-upnp-org:device-1-0";

        /// <summary>
        /// Not part of the element: set from the description's URLBase, or its location.
        /// </summary>
        [XmlIgnore]
        public string URLBase { get; set; }

        [XmlElement("friendlyName", Namespace = UPnPNamespace)]
        public string FriendlyName { get; set; }

        [XmlElement("modelName", Namespace = UPnPNamespace)]
        public string ModelName { get; set; }
    }
}
