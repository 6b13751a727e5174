/*
 * Edit-media entry for the title as a single-line input. Value reads Title directly, and SetValue
 * writes it through an 'as string' cast, so a non-string value sets the title to null while still
 * returning true.
 */
using Assets.Scripts.Components.EditMedia;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class TitleMediaOption : AbstractMediaOption
    {
        public TitleMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.InputFieldSingleLine;

        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/edit-text";
        public override string Name => "EditMedia.Title";
        public override object Value => _media.Title;

        public override bool SetValue(object value)
        {
            try
            {
                _media.Title = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
