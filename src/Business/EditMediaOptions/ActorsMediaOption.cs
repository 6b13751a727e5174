/*
 * Exposes a media's actor names as an option edited through an editable list. Value hands out the
 * media's Actors array itself, SetValue replaces it, and DisplayValue turns the names into one
 * short comma-separated line for the small widget. IsVisible is true in every case.
 */
using System;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class ActorsMediaOption : AbstractMediaOption
    {

        public ActorsMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType
        {
            get
            {
                return EditMediaOptionButtonType.EditableList;
            }
        }

        public override string DisplayValue
        {
            get      
            {
                // This guard is needed because an empty array would leave the text empty,
                // LastIndexOf(',') would return -1 and Substring(0, -1) would throw.
                if(_media.Actors ==null || _media.Actors.Length == 0)
                {
                    return "";
                }

                string displayedText = "";
                foreach (string name in (this.Value as string[]))
                {
                    displayedText += name + ", ";
                }
                // Each name was followed by ", ", so cutting at the last comma drops the trailing
                // separator: ["Ann", "Bo"] gives "Ann, Bo, " and then "Ann, Bo".
                displayedText = displayedText.Substring(0, displayedText.LastIndexOf(','));
                if (displayedText.Length > 60)
                {
                    // Past 60 characters the text is cut at 60 and then back to the last comma, so
                    // no partial name comes before " [...]". A first name longer than 60
                    // characters has no comma there, so it keeps the bare cut.
                    displayedText = displayedText.Substring(0, 60);
                    var lastComma = displayedText.LastIndexOf(',');
                    if (lastComma >= 0)
                    {
                        displayedText = displayedText.Substring(0, lastComma);
                    }
                    displayedText += " [...]";
                }

                return displayedText;
            }
        }

        public override bool IsVisible
        {
            get
            {
                return true;
            }
        }

        public override string Logo
        {

            get
            {
                return "ContextualViews/icons/96x96/actor";
            }
        }

        public override string Name
        {
            get
            {
                return "EditMedia.Actors";
            }
        }

        public override object Value
        {
            get
            {
                return this._media.Actors;
            }
        }

        public override bool SetValue(object value)
        {
            try
            {
                this._media.Actors = value as string[];
                return true;
            }catch
            {
                return false;
            }
        }
    }
}
