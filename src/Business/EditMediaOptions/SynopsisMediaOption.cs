/*
 * Edit-media entry for the synopsis, edited in a synopsis field; SetValue stores the full text,
 * while Value only gives a shortened preview of it.
 */
using Assets.Scripts.Components.EditMedia;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class SynopsisMediaOption : AbstractMediaOption
    {
        public SynopsisMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.SynopsisField;

        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/synopsis";
        public override string Name => "EditMedia.Synopsis";

        /// <summary>
        /// Returns "" for a null media, or for a null, empty or whitespace synopsis. A text longer
        /// than 60 characters is cut at exactly 60, possibly mid-word, and " [...]" is added, so a
        /// 100-character synopsis becomes 66 characters.
        /// </summary>
        public override object Value
        {
            get
            {
                var synopsis = _media?.Synopsis;
                if (string.IsNullOrWhiteSpace(synopsis))
                {
                    return "";
                }

                if (synopsis.Length > 60)
                {
                    synopsis = synopsis.Substring(0, 60);
                    synopsis += " [...]";
                }

                return synopsis;
            }
        }

        public override bool SetValue(object value)
        {
            try
            {
                _media.Synopsis = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
