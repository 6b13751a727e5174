/*
 * Loads a language dictionary from XML text and serves translations from it. The constructor
 * parses the text and keeps the document. OnLoad reads the culture names and fills a two-level map
 * from each Value element's Id to its other attributes, and OnUnload empties that map. OnTranslate
 * looks values up in the map and converts them to the requested type, so OnLoad must run before
 * any lookup can succeed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using Assets.Scripts.Framework;

namespace Assets.Scripts.Framework
{
    public class RessourceLanguageDictionnary : LanguageDictionary
    {
        /// <summary>
        /// The outer key is a Value element's Id attribute and the inner map holds that element's
        /// other attributes by name; for &lt;Value Id="Title" Text="Hi"/&gt;,
        /// _data["Title"]["Text"] is "Hi".
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _data = new Dictionary<string, Dictionary<string, string>>();
        private string _cultureName;
        private string _englishName;
        private XmlDocument _xmlDocument;

        public RessourceLanguageDictionnary(string item)
        {
            var xmlDocument = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities referenced by
            // the text.
            xmlDocument.XmlResolver = null;
            // The argument is XML content, not a path; malformed text makes LoadXml throw
            // XmlException here.
            xmlDocument.LoadXml(item);

            if (xmlDocument == null)
            {
                throw new ArgumentException(string.Format("File {0} doesn't exist", item));
            }

            _xmlDocument = xmlDocument;
        }

        public XmlDocument XmlDocument
        {
            get { return _xmlDocument; }
            set { _xmlDocument = value; }
        }

        public override string CultureName
        {
            get { return _cultureName; }
        }

        public override string EnglishName
        {
            get { return _englishName; }
        }


        protected override void OnLoad()
        {
            // A document with no root element skips every block below and loads nothing, instead
            // of throwing.
            if ((_xmlDocument.DocumentElement != null) && (_xmlDocument.DocumentElement.Name != "Dictionary"))
            {
                throw new XmlException("Invalid root element. Must be Dictionary");
            }

            if (_xmlDocument.DocumentElement != null)
            {
                XmlAttribute name = _xmlDocument.DocumentElement.Attributes["EnglishName"];
                if (name != null)
                {
                    _englishName = name.Value;
                }
            }

            if (_xmlDocument.DocumentElement != null)
            {
                XmlAttribute cultureName = _xmlDocument.DocumentElement.Attributes["CultureName"];
                if (cultureName != null)
                {
                    _cultureName = cultureName.Value;
                }
            }

            if (_xmlDocument.DocumentElement != null)
            {
                foreach (XmlNode childNode in _xmlDocument.DocumentElement.ChildNodes)
                {
                    if (childNode.Name == "Value")
                    {
                        // The inner map is registered under the Id as soon as that attribute is
                        // met, and attributes after it still land in the same instance, so
                        // attribute order does not matter.
                        var data = new Dictionary<string, string>();

                        if (childNode.Attributes != null)
                        {
                            foreach (XmlAttribute attr in childNode.Attributes)
                            {
                                if (attr.Name == "Id")
                                {
                                    // On a duplicate Id the first element wins and later ones are
                                    // dropped; a Value with no Id is never stored.
                                    if (!_data.ContainsKey(attr.Value))
                                    {
                                        _data[attr.Value] = data;
                                    }
                                }
                                else
                                {
                                    data[attr.Name] = attr.Value;
                                }
                            }
                        }
                    }
                }
            }
        }

        protected override void OnUnload()
        {
            // Only the translations are cleared; CultureName and EnglishName keep the last loaded
            // values.
            _data.Clear();
        }

        protected override object OnTranslate(string uid, string vid, object defaultValue, Type type)
        {
            if (string.IsNullOrEmpty(uid))
            {
                return defaultValue;
            }

            if (string.IsNullOrEmpty(vid))
            {
                return defaultValue;
            }

            if (!_data.ContainsKey(uid))
            {
                return defaultValue;
            }

            Dictionary<string, string> dictionary = _data[uid];

            if (!dictionary.ContainsKey(vid))
            {
                return defaultValue;
            }

            string value = dictionary[vid];
            // Any failure in replacement or conversion returns null, not defaultValue.
            try
            {
                if (type == typeof(object))
                {
                    // Both [br] and [BR] become line breaks, so "Line1[br]Line2" yields two lines;
                    // other casings such as [Br] stay as text.
                    value = value.Replace("[br]", "\n");
                    value = value.Replace("[BR]", "\n");
                    return value;
                }

                // Other types go through the type's TypeConverter, so "42" requested as int
                // returns 42.
                TypeConverter typeConverter = TypeDescriptor.GetConverter(type);

                value = value.Replace("[br]", "\n");
                value = value.Replace("[BR]", "\n");
                return typeConverter.ConvertFromString(value);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
