/*
 * Detects text that contains Hebrew or Arabic characters and reorders it for display in UI that
 * lays text out left to right. Each word is reshaped by ArabicSupport.ArabicFixer and the word
 * order is then reversed. File names get the same treatment, with the extension held back and
 * appended unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Helpers
{
    internal class RightToLeftLanguageHelper
    {
        public bool IsRightToLeftLanguage(Text text)
        {
            if (text != null)
                return IsRightToLeftLanguage(text.text);
            return false;
        }

        public bool IsRightToLeftLanguage(string data)
        {
            if (String.IsNullOrWhiteSpace(data))
                return false;

            // The pattern matches text with no character in the Hebrew or Arabic ranges, so the
            // negation is true when even one such character appears among Latin text.
            return !(new System.Text.RegularExpressions.Regex("^[^\u0590-\u05FE\u0600-ۿﹰ-\ufeff]*$", System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled).IsMatch(data));
        }

        public string ConvertLineRightToLeft(string line)
        {
            if (String.IsNullOrWhiteSpace(line))
                return line;

            var result = "";
            // Words are split on single spaces; "A B C" becomes "C B A" after each word is
            // reshaped.
            var imgs = line.Split(' ');
            for (var w = 0; w < imgs.Length; w++)
                imgs[w] = ArabicSupport.ArabicFixer.Fix(imgs[w], false, false);
            Array.Reverse(imgs);

            result += String.Join(" ", imgs).Trim();

            return result.TrimEnd('\n');
        }

        private string ConvertFileName(string fileName, string extension = null)
        {
            if (String.IsNullOrEmpty(fileName))
                return null;

            var name = fileName;

            // The extension is removed by length alone, so it must be the literal suffix of
            // fileName and no longer than it.
            if (!String.IsNullOrEmpty(extension))
                name = fileName.Substring(0, fileName.Length - extension.Length);

            name = ConvertLineRightToLeft(name) + extension;

            return name;
        }

        public string ComputeRTLConversionForFileName(string line, string extension = null)
        {
            // Blank input yields null here, whereas ConvertLineRightToLeft hands blank input back
            // unchanged.
            if (String.IsNullOrWhiteSpace(line))
                return null;

            if (IsRightToLeftLanguage(line))
                return ConvertFileName(line, extension);

            return line;
        }
    }
}
