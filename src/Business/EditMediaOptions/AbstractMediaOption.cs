using System;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    /// <summary>
    /// Represents an option for a media
    /// </summary>
    public abstract class AbstractMediaOption
    {
        /// <summary>
        /// The media being edited; subclasses read it and write to it directly.
        /// </summary>
        protected Media _media;

        /// <summary>
        /// Type of the button linked to this option
        /// </summary>
        public abstract EditMediaOptionButtonType ButtonType { get; }
        /// <summary>
        /// Name of the option (will be translated)
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Current value of the option
        /// </summary>
        public abstract object Value { get; }
        /// <summary>
        /// Set the value on the media
        /// </summary>
        /// <param name="value"></param>
        /// <returns>True if update succeeded </returns>
        public abstract bool SetValue(object value);
        /// <summary>
        /// Logo of the action (on button)
        /// </summary>
        public abstract string Logo { get; }
        /// <summary>
        /// The field should be visible in EditMedia network screen
        /// </summary>
        public abstract bool IsVisible { get; }


        /// <summary>
        /// The media is stored, not copied, so SetValue changes the instance the caller passed in.
        /// </summary>
        public AbstractMediaOption(Media media)
        {
            this._media = media;
        }

        /// <summary>
        /// Limit for displaying in the small widget
        /// </summary>
        public virtual string DisplayValue
        {
            // The default works only when Value is a string; other types give null, so non-string
            // options override this.
            get
            {
                return this.Value as string;
            }
        }
    }
}
