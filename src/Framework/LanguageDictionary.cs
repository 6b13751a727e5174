/*
 * Base for per-culture translation tables, plus a static registry that maps cultures to them.
 * Subclasses supply the culture names, loading, unloading and the lookup; Translate forwards to
 * OnTranslate. GetDictionary returns the registered table or the shared Null dictionary, which
 * answers every lookup with the given default. Current resolves through LanguageContext's active
 * culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Framework
{
    public abstract class LanguageDictionary
    {
        #region NullLanguageDictionary
        /// <summary>
        /// Fallback for unregistered cultures: it reports the installed UI culture's names, loads
        /// nothing, and returns the caller's default for every key.
        /// </summary>
        private sealed class NullLanguageDictionary : LanguageDictionary
        {
            public override string CultureName
            {
                get { return CultureInfo.InstalledUICulture.Name; }
            }

            public override string EnglishName
            {
                get { return CultureInfo.InstalledUICulture.EnglishName; }
            }

            protected override void OnLoad()
            {
            }

            protected override void OnUnload()
            {
            }

            protected override object OnTranslate(string uid, string vid, object defaultValue, Type type)
            {
                return defaultValue;
            }
        }
        #endregion

        public static readonly LanguageDictionary Null = new NullLanguageDictionary();
        private static readonly Dictionary<CultureInfo, LanguageDictionary> RegisteredDictionaries = new Dictionary<CultureInfo, LanguageDictionary>();

        #region Properties
        public abstract string CultureName { get; }
        public abstract string EnglishName { get; }

        public CultureInfo Culture
        {
            // Rebuilt from CultureName on every read; GetCultureInfo throws if that name is not a
            // known culture.
            get { return CultureInfo.GetCultureInfo(CultureName); }
        }

        public static LanguageDictionary Current
        {
            get { return GetDictionary(LanguageContext.Instance.Culture); }
        }
        #endregion

        #region Methods
        public static IEnumerable<CultureInfo> GetLanguages()
        {
            // Returns the registry's own key collection, so it reflects later registrations.
            return RegisteredDictionaries.Keys;
        }

        public void Load()
        {
            this.OnLoad();
        }

        public void Unload()
        {
            this.OnUnload();
        }

        public string Translate(string uid, string vid)
        {
            // With no default, a missing entry gives null and the composite key is returned
            // instead; uid "Menu" and vid "Title" give "Menu.Title". A non-string result throws on
            // the cast.
            return (string)Translate(uid, vid, null, typeof(string)) ?? uid + "." + vid;
        }

        public TValue Translate<TValue>(string uid, string vid)
        {
            // A null result throws when TValue is a non-nullable value type, and gives null when
            // TValue is a reference type.
            return (TValue)Translate(uid, vid, null, typeof(TValue));
        }

        public object Translate(string uid, string vid, object defaultValue, Type type)
        {
            return this.OnTranslate(uid, vid, defaultValue, type);
        }
        #endregion

        public static void RegisterDictionary(CultureInfo cultureInfo, LanguageDictionary dictionary)
        {
            // The first registration for a culture wins and later ones are silently ignored;
            // ReplaceDictionary swaps an existing entry.
            if(!RegisteredDictionaries.ContainsKey(cultureInfo))
                RegisteredDictionaries.Add(cultureInfo, dictionary);
        }

        public static void ReplaceDictionary(CultureInfo cultureInfo, LanguageDictionary dictionary)
        {
            // Only replaces an existing entry; an unregistered culture is not added.
            if (RegisteredDictionaries.ContainsKey(cultureInfo))
                RegisteredDictionaries[cultureInfo] = dictionary;
        }

        public static LanguageDictionary GetDictionary(CultureInfo cultureInfo)
        {
            // A null culture is rejected, but any unregistered culture maps to Null rather than
            // throwing.
            if (cultureInfo == null)
                throw new ArgumentNullException("cultureInfo");

            if (RegisteredDictionaries.ContainsKey(cultureInfo))
                return RegisteredDictionaries[cultureInfo];

            return LanguageDictionary.Null;
        }

        public static Dictionary<CultureInfo, LanguageDictionary> RegisteredLanguages
        {
            // Exposes the registry dictionary itself, not a copy.
            get { return RegisteredDictionaries; }
        }

        protected abstract void OnLoad();
        protected abstract void OnUnload();
        protected abstract object OnTranslate(string uid, string vid, object defaultValue, Type type);
    }
}
