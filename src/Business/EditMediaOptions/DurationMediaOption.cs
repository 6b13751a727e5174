/*
 * Edit-media entry for the runtime, read from TechnicalInfo.Runtime as a number of seconds and
 * shown as a duration field.
 */
using System;
using Assets.Scripts.Components.EditMedia;
using Renvetec.Api.Common;
using UnityEngine;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class DurationMediaOption : AbstractMediaOption
    {
        public DurationMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.DurationField;

        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/icones-barre-haut-vu3-96x96";
        public override string Name => "EditMedia.Duration";

        public override object Value
        {
            get
            {
                // Days are folded into hours and seconds are dropped; for example, 90061 seconds
                // (1 day, 1 hour, 1 minute, 1 second) shows as "25:01".
                TimeSpan durationAsTimespan = TimeSpan.FromSeconds(_media.TechnicalInfo.Runtime);
                string durationAsString = string.Format("{0}:{1:D2}", (durationAsTimespan.Hours + 24 * durationAsTimespan.Days), durationAsTimespan.Minutes);

                return durationAsString;
            }
        }

        /// <summary>
        /// Only a boxed int is accepted and stored as given; any other type, such as a long or a
        /// string, returns false and leaves the runtime unchanged.
        /// </summary>
        public override bool SetValue(object value)
        {
            try
            {
                if (!(value is int))
                {
                    return false;
                }

                _media.TechnicalInfo.Runtime = (int)value;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Setting value for Duration failed => " + e.Message);
                return false;
            }
        }
    }
}
