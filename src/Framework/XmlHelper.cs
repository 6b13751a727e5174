/*
 * Converts objects to and from XML with XmlSerializer. Serializers are kept in a static per-type
 * cache guarded by a lock, shared by Serialize and the reader-based Deserialize. The string-based
 * Deserialize builds a new serializer on every call. DeserializeDeviceLicenceFile reads a licence
 * document by hand, copies only known child elements, and returns null on most parse failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Renvetec.Api.Common.Licence;

namespace Assets.Scripts.Framework
{
    public static class XmlHelper
    {
        private static readonly object LockDict = new object();
        /// <summary>
        /// Keyed by the exact type, so a base class and a derived class get separate serializers.
        /// </summary>
        private static readonly Dictionary<Type, XmlSerializer> Dict = new Dictionary<Type, XmlSerializer>();

        public static T Deserialize<T>(XmlReader reader)
        {
            if (reader == null)
            {
                return default(T);
            }

            XmlSerializer serializer;
            try
            {
                // The lock makes the check-then-add atomic, so two threads cannot both add the
                // same type and hit a duplicate-key exception.
                lock (LockDict)
                {
                    if (!Dict.ContainsKey(typeof(T)))
                    {
                        Dict.Add(typeof(T), new XmlSerializer(typeof(T)));
                    }
                    serializer = Dict[typeof(T)];
                }
            }
            catch (Exception exception)
            {
                // Only failures while getting the serializer are logged and turned into
                // default(T); errors raised by Deserialize below reach the caller.
                Debug.LogException(exception);
                return default(T);
            }
            return (T)serializer.Deserialize(reader);
        }

        public static T Deserialize<T>(string text)
        {
            var reader = new StringReader(text);
            // A null text makes StringReader throw ArgumentNullException.
            var serializer = new XmlSerializer(typeof(T));
            return (T)serializer.Deserialize(reader);
        }

        public static DeviceLicenceFile DeserializeDeviceLicenceFile(string xmlFile)
        {
            XmlReader reader = XmlReader.Create(new StringReader(xmlFile));
            var res = new DeviceLicenceFile();

            try
            {
                XNode node;

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // ReadFrom consumes the whole element, including its children, and leaves
                        // the reader after it.
                        node = XNode.ReadFrom(reader);
                        var el = node as XElement;

                        // Only the DeviceLicenceFile element is read; if none exists, an empty
                        // DeviceLicenceFile is returned instead of null.
                        if (el != null && el.Name.ToString() == "DeviceLicenceFile")
                        {
                            //Avoid all elements not relevant
                            foreach (XElement element in el.Elements())
                            {
                                switch (element.Name.ToString())
                                {
                                    case "Email":
                                        res.Email = element.Value;
                                        break;
                                    case "IsValid":
                                        // Convert.ToBoolean accepts "True" or "false" in any case
                                        // but throws on "1" or "yes", and a malformed Guid for
                                        // UserId also throws; either one sends the whole call to
                                        // the catch and null.
                                        res.IsValid = Convert.ToBoolean(element.Value);
                                        break;
                                    case "UserId":
                                        res.UserId = new Guid(element.Value);
                                        break;
                                    case "Token":
                                        res.Token = element.Value;
                                        break;
                                    case "DeviceKey":
                                        res.DeviceKey = element.Value;
                                        break;
                                    case "Version":
                                        res.Version = element.Value;
                                        break;
                                    case "DateTime":
                                        try
                                        {
                                            res.DateTime = Convert.ToDateTime(element.Value);
                                        }
                                        catch
                                        {
                                            // An unparsable DateTime is replaced with the current
                                            // UTC time instead of failing the whole file.
                                            res.DateTime = DateTime.UtcNow;
                                        }

                                        break;
                                }
                            }
                        }
                    }
                }

                return res;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            if (obj == null)
            {
                return null;
            }

            XmlSerializer serializer;
            lock (LockDict)
            {
                // The cache key is the object's runtime type, so a derived instance passed as its
                // base type is written with its own members.
                if (!Dict.ContainsKey(obj.GetType()))
                {
                    Dict.Add(obj.GetType(), new XmlSerializer(obj.GetType()));
                }
                serializer = Dict[obj.GetType()];
            }
            using (var stream = new MemoryStream())
            {
                serializer.Serialize(stream, obj);
                byte[] contents = stream.ToArray();
                return Encoding.UTF8.GetString(contents, 0, contents.Length);
            }
        }
    }
}
