/*
 * Edit-media entry for the directors, edited as a list. Value exposes the raw array, and SetValue
 * replaces it through an 'as string[]' cast, so a value of any other type sets the list to null.
 */
using System;
using Assets.Scripts.Components.EditMedia;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class DirectorsMediaOption : AbstractMediaOption
    {
        public DirectorsMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.EditableList;

        /// <summary>
        /// Joins the names with ", " and cuts the trailing separator; a null or empty array gives
        /// "". Text longer than 60 characters is cut at 60, then back to the last comma if there is
        /// one, and " [...]" is added. So with 70 characters of names, only the names ending before
        /// position 60 remain. A single long name with no comma is cut mid-name.
        /// </summary>
        public override string DisplayValue
        {
            get
            {
                if (_media.Directors == null || _media.Directors.Length == 0)
                {
                    return "";
                }

                var directorsAsString = "";
                foreach (string director in _media.Directors)
                {
                    directorsAsString += director + ", ";
                }
                directorsAsString = directorsAsString.Substring(0, directorsAsString.LastIndexOf(','));

                if (directorsAsString.Length > 60)
                {
                    directorsAsString = directorsAsString.Substring(0, 60);
                    var lastComma = directorsAsString.LastIndexOf(',');
                    if (lastComma >= 0)
                    {
                        directorsAsString = directorsAsString.Substring(0, lastComma);
                    }
                    directorsAsString += " [...]";
                }

                return directorsAsString;
            }
        }

        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/director";
        public override string Name => "EditMedia.Directors";
        public override object Value => _media.Directors;

        public override bool SetValue(object value)
        {
            try
            {
                _media.Directors = value as string[];
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
