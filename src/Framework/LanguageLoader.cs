/*
 * Builds the translation registry at startup from the language text assets loaded from Resources
 * under "Languages". For each asset, a copy in the user languages folder is used instead when one
 * exists. All user copies are deleted when the stored version file is missing or differs from the
 * running version. Each parsed dictionary is loaded and registered under the culture named inside
 * it. The current culture is then selected, falling back to en-US when no resource dictionary
 * exists for it.
 */
using Assets.Scripts.Business;
using System.Globalization;
using System.IO;
using UnityEngine;




namespace Assets.Scripts.Framework
{
    public static class LanguageLoader
    {
        public static void LoadRessource()
        {
            // On a version mismatch, the version file is deleted together with the user files;
            // nothing here writes a new one.
            if (File.Exists(BusinessPath.GetLanguageFileVersionPath()))
            {
                var version = File.ReadAllText(BusinessPath.GetLanguageFileVersionPath());
                if (UnityVersion.Version != version)
                {
                    File.Delete(BusinessPath.GetLanguageFileVersionPath());
                    RemoveAllUserLanguages();
                }
            }
            else
            {
                RemoveAllUserLanguages();
            }

            foreach (var textAsset in Resources.LoadAll<TextAsset>("Languages"))
            {
				// Skip the Hindi language file
				if (textAsset.name == "hi-IN")
				{
					// This asset is never registered, even if a user copy of it exists.
					continue;
				}
				
                var fileToLoadInUser = BusinessPath.GetLanguageFile(textAsset.name + ".xml");
                RessourceLanguageDictionnary languageContext;
                // The user copy is named after the asset plus ".xml" and overrides the bundled
                // text.
                if (File.Exists(fileToLoadInUser))
                {
                  languageContext = new RessourceLanguageDictionnary(File.ReadAllText(fileToLoadInUser));
                }
                else
                {
                  languageContext = new RessourceLanguageDictionnary(textAsset.ToString());  
                }

                languageContext.Load();
                try
                {
                    // The key is the culture named inside the parsed file, not the asset name. An
                    // unknown culture name is logged and that dictionary is left unregistered, and
                    // a second file for an already registered culture is ignored.
                    LanguageDictionary.RegisterDictionary(CultureInfo.GetCultureInfo(languageContext.CultureName), languageContext);
                }
                catch (System.Exception)
                {
                    Debug.LogWarning("Culture info not supported : " + languageContext.CultureName);
                }
                // The asset is released once its text has been parsed.
                Resources.UnloadAsset(textAsset);
            }

            SetCultureInfo(CultureInfo.CurrentCulture);
        }

        private static void RemoveAllUserLanguages()
        {
            try
            {
                // Any failure, including a missing folder, is logged and stops the remaining
                // deletions.
                var fileInfos = Directory.GetFiles(BusinessPath.LanguagesPath);

                foreach (var fileInfo in fileInfos)
                {
                    File.Delete(fileInfo);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Failed to delete language files (" + ex.Message + ")");
            }
        }

        public static void SetCultureInfo(CultureInfo culture)
        {
            // Only a resource-backed dictionary counts. For an unregistered culture GetDictionary
            // returns Null, and the context switches to en-US instead.
            if (LanguageDictionary.GetDictionary(culture) is RessourceLanguageDictionnary)
            {
                LanguageContext.Instance.Culture = culture;
            }
            else
            {
                LanguageContext.Instance.Culture = CultureInfo.CreateSpecificCulture("en-US");
            }
        }
    }
}
