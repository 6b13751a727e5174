/*
 * Flattens an XML reply into the inner text of every value element, in document order and
 * including nested ones; callers pick entries by index. Setting XmlResolver to null keeps external
 * resources from being loaded.
 */
using System.Collections.Generic;
using System.Xml;

namespace Assets.Scripts.Components.OpenSubtitles
{
    static class ParsingXml
    {
        public static List<string> Parser(string xmlBrut)
        {
            var retour = new List<string>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(xmlBrut);

            XmlNodeList nodes = doc.GetElementsByTagName("value");
            foreach (XmlNode node in nodes)
            {
                retour.Add(node.InnerText);
            }
            return retour;
        }
    }
}
