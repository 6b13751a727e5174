/*
 * Lets the user pick a media's edition type from a fixed list of choices, and hides the option for
 * MovieFolder media. GetChoices keys each choice by a translation key of the form "EditMedia.<enum
 * name>", and SetValue parses such a key back into the enum. A chosen key therefore round-trips:
 * "EditMedia.SpecialEdition" sets AdditionalItemType.SpecialEdition. DisplayValue shows the
 * translated text for the current value and falls back to the name held in MediaDictionary.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.EditMedia;
using System;
using System.Collections.Generic;
using System.Linq;
using Renvetec.Api.Common;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Business.EditMediaOptions
{
    class AdditionalItemOption : AbstractMediaOption, IChoicesMediaOption
    {

        public AdditionalItemOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType
        {
            get
            {
                return EditMediaOptionButtonType.AdditionnalItems;
            }
        }

        public override bool IsVisible
        {
            get
            {
                if (_media.Type == MediaType.MovieFolder)
                {
                    return false;
                }
                return true;
            }
        }

        public override string Logo
        {
            get
            {
                return "ContextualViews/icons/96x96/top-movie-cover";
            }
        }

        public override string Name
        {
            get
            {
                return "EditMedia.AdditionalItem";
            }
        }

        public override object Value
        {
            get
            {
                return this._media.AdditionalItem;
            }
        }

        public override string DisplayValue
        {
            get
            {
                var trad = "EditMedia." + this._media.AdditionalItem.ToString();
                string result = LocalizationComponent.TranslateText(trad);
                // When TranslateText hands back the key unchanged, the code takes it that no
                // translation exists. The MediaDictionary indexer then throws if the enum name has
                // no entry there.
                if (result.Equals(trad))
                {
                    result = MediaDictionary.AdditionalItemTypeList[this._media.AdditionalItem.ToString()].DisplayName;
                }
                return result;
            }
        }

        public Dictionary<string,TechnicalLogo> GetChoices()
        {
            Dictionary<string, TechnicalLogo> returnList = new Dictionary<string, TechnicalLogo>();
            // Only these three edition types are offered, each under its own distinct key, so
            // Dictionary.Add does not meet a repeated key.
            returnList.Add("EditMedia." + AdditionalItemType.CencoredEdition.ToString(), MediaDictionary.AdditionalItemTypeList[AdditionalItemType.CencoredEdition.ToString()]);
            returnList.Add("EditMedia." + AdditionalItemType.ExtendedEdition.ToString(), MediaDictionary.AdditionalItemTypeList[AdditionalItemType.ExtendedEdition.ToString()]);
            returnList.Add("EditMedia." + AdditionalItemType.SpecialEdition.ToString(), MediaDictionary.AdditionalItemTypeList[AdditionalItemType.SpecialEdition.ToString()]);

            return returnList;
        }

        public override bool SetValue(object value)
        {
            try
            {
                AdditionalItemType type;
                // Only the text after the last '.' is parsed, so both a full key and a bare enum
                // name are accepted. A null value throws inside the try and returns false before
                // the media is touched.
                bool success = Enum.TryParse((value as string).Split('.').LastOrDefault(),out type);
                // If the parse fails, TryParse leaves type at the enum's default, which is
                // assigned here before false is returned.
                this._media.AdditionalItem = type;
                return success;
            }catch
            {
                return false;
            }
        }

        /// <summary>
        /// Puts the given prefix before every name of the enum, so "EditMedia." turns each member
        /// name into a key shaped like those GetChoices uses.
        /// </summary>
        private string[] ConvertEnumToTraductableText(Type enumType , string ToAddBefore)
        {
            var array = Enum.GetNames(enumType);

            if (array != null)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = ToAddBefore + array[i];
                }
            }

            return array;
        }
    }
}
