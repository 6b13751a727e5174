/*
 * XML-serialisable holder for a file's stream details; MediaType is excluded from XML.
 */
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    [System.Serializable()]
    public class FileInfo
    {
        [XmlElement("streamdetails")]
        public StreamDetails StreamDetails;

        [XmlIgnore]
        public string MediaType;
    }
}
