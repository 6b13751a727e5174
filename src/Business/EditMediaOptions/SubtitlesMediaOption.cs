/*
 * Edit-media entry for subtitle languages, kept in TechnicalInfo as one comma-separated string.
 * Value splits that string without empty entries, and SetValue joins an array back together with
 * ", ".
 */
using System;
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using System.Linq;
using Renvetec.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class SubtitlesMediaOption : AbstractMediaOption
    {
        public SubtitlesMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.EditableListWithLanguagePicker;

        /// <summary>
        /// Begins with a single space, so a missing or empty list displays as " ". Inner spaces are
        /// removed from every entry before joining with ", " and cutting the trailing separator.
        /// For example, "en, de" becomes " en, de". Past 80 characters, the text is cut at 80, then
        /// to its last comma, and " [...]" is appended.
        /// </summary>
        public override string DisplayValue
        {
            get
            {
                var temp = " ";
                if (Value != null && ((string[])Value).Any())
                {
                    foreach (string lng in (string[])Value)
                    {
                        temp += lng.Replace(" ", string.Empty) + ", ";
                    }

                    temp = temp.Substring(0, temp.LastIndexOf(','));

                    if (temp.Length > 80)
                    {
                        temp = temp.Substring(0, 80);
                        temp = temp.Substring(0, temp.LastIndexOf(','));
                        temp += " [...]";
                    }
                }

                return temp;
            }
        }

        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/subtitle";
        public override string Name => LocalizationComponent.TranslateText("EditMedia.Subtitles");

        public override object Value => _media.TechnicalInfo.Subtitles?.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// A value that is not a string array fails the cast; the exception is caught and false is
        /// returned.
        /// </summary>
        public override bool SetValue(object value)
        {
            try
            {
                _media.TechnicalInfo.Subtitles = string.Join(", ", (string[])value);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
