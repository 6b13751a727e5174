/*
 * Translates UI Text from keys of the form "Category.Key". The Text's initial content is
 * remembered as the key, split on its single dot and looked up in the current LanguageDictionary.
 * The result then goes through ConvertIfReverted, which reshapes text for right-to-left cultures.
 * The static TranslateText overloads do the same for any string, with optional format arguments or
 * an explicit culture, and TranslateAll retranslates every component under a transform, inactive
 * ones included.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ArabicSupport;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Components
{
    public class LocalizationComponent : MonoBehaviour
    {
        public bool FormatToTitleCase;

        /// <summary>
        /// Key captured from the Text on the first translation; keeping it lets later calls
        /// retranslate after the text has been replaced by a translation.
        /// </summary>
        private string _code;

        private Text _text;

        public void Start()
        {
            Translate(false);
        }

        public void Translate(bool erase)
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }

            if (_text == null)
            {
                Debug.LogWarning("Pas de Text à traduire !!!");
                return;
            }

            // Pass erase as true after assigning new key text to the Text; otherwise the
            // remembered key is reused and the current text is ignored.
            if (string.IsNullOrEmpty(_code) || erase)
            {
                _code = _text.text;
            }

            var parsedKeys = _code.Split('.');
            // Only keys with exactly one dot are translated: "Menu.Title" gives two parts, while
            // "Title" or "A.B.C" leave the text as it is.
            if(parsedKeys.Length == 2)
            {
                var translation = LanguageDictionary.Current.Translate(parsedKeys[0], parsedKeys[1]);
                translation = ConvertIfReverted(translation);
                if(!string.IsNullOrEmpty(translation))
                {
                    _text.text = translation;
                }

                if(FormatToTitleCase == true)
                {
                    // Lowercasing first is needed because ToTitleCase leaves all-capital words
                    // alone: "HELLO WORLD" becomes "Hello World". This runs even when no
                    // translation was found.
                    _text.text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(_text.text.ToLowerInvariant());
                }
            }
        }

        public static string ConvertIfReverted(string source)
        {
            if(string.IsNullOrEmpty(source))
            {
                return "";                
            }
            
            // Only these four cultures are reshaped; null or empty input has already returned "",
            // and any other culture gets the source back unchanged.
            if(new[] {"ar-AE", "fa-IR", "he-IL", "ur-PK"}.Any(k => k == LanguageDictionary.Current.CultureName) == false)
            {
                return source;
            }

            var intermediaryResult = ArabicFixer.Fix(source, false, false);
                    
            //ArabicSupport changes old RenvetecSmarterize format if it's surrounded by numbers, ex: 5{0}5 becomes 5}0{5. This will fix it.
            var regex = @"[}]([0-9]+)[{]";
            var finalResult = Regex.Replace(intermediaryResult, regex, "{$1}");
            
            return finalResult;
        }
        
        public static string TranslateText(string text, params object[] args)
        {
            // The translated text is used as the format string, so args fill its {0}-style
            // placeholders; unmatched braces in a translation make string.Format throw.
            return string.Format(TranslateText(text), args);
        }

        public static string TranslateText(string text)
        {
            if(string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var parsedKeys = text.Split('.');
            
            if(parsedKeys.Length != 2){ return text; }
            
            var translation = LanguageDictionary.Current.Translate(parsedKeys[0], parsedKeys[1]);
            translation = ConvertIfReverted(translation);
	        
	        // In the editor, a result identical to the input key is logged as missing, unless the
	        // key contains "@".
	        if (ApplicationHelper.IsRunningInEditor && translation == text && !text.Contains("@"))
	        {
		        Debug.LogError("Merci de traduire : " + text);
	        }
	        
            return translation;
        }

        public static string TranslateText(CultureInfo culture, string text)
        {
            if(string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            var parsedKeys = text.Split('.');
            if(parsedKeys.Length != 2)
            {
                return text;
            }

            var translation = LanguageDictionary.GetDictionary(culture).Translate(parsedKeys[0], parsedKeys[1]);
            // The reshaping is still decided by the current dictionary's culture, not by the
            // culture passed in.
            translation = ConvertIfReverted(translation);
	        
	        if (ApplicationHelper.IsRunningInEditor && translation == text && !text.Contains("@"))
	        {
		        Debug.LogError("Merci de traduire : " + text);
	        }

            return translation;
        }

		public static void TranslateAll(Transform root)
		{
			// Passing true includes inactive children, so hidden views are translated too.
			foreach (var localizationComponent in root.GetComponentsInChildren<LocalizationComponent>(true))
			{
				localizationComponent.Translate(false);
			}
		}

	}
		
}
