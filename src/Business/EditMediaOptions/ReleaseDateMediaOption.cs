/*
 * Edit-media entry for the release date, which Aired holds as a DateTime tick count and which is
 * edited through a date field.
 */
using System;
using Assets.Scripts.Components.EditMedia;
using Renvetec.Api.Common;
using Assets.Scripts.Framework;
using UnityEngine;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class ReleaseDateMediaOption : AbstractMediaOption
    {
        public ReleaseDateMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.DateField;

        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/calendar";
        public override string Name => "EditMedia.Release";

        /// <summary>
        /// Formats the date with the short date pattern of the current language's culture; without
        /// Aired, it shows 1 January 1800 instead.
        /// </summary>
        public override object Value
        {
            get
            {
                var dateTime = new DateTime(1800, 1, 1);

                if (_media.Aired.HasValue)
                {
                    dateTime = new DateTime(_media.Aired.Value);
                }

                return dateTime.ToString("d", LanguageDictionary.Current.Culture);
            }
        }

        /// <summary>
        /// Needs a boxed long, taken as ticks to match how Value reads Aired; an int or any other
        /// type returns false and leaves the date unchanged.
        /// </summary>
        public override bool SetValue(object value)
        {
            try
            {
                if (!(value is long))
                {
                    return false;
                }

                _media.Aired = (long)value;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Setting value for Release Date failed => " + e.Message);
                return false;
            }
        }
    }
}
