/*
 * Edit-media entry for the video aspect ratio, shown as a Choices button over
 * MediaDictionary.RatioList, with TechnicalInfo.VideoAspectRatio as the current value.
 */
using Assets.Scripts.Components.EditMedia;
using System.Collections.Generic;
using Renvetec.Api.Common;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class RatioMediaOption : AbstractMediaOption, IChoicesMediaOption
    {
        public RatioMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.Choices;
        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/ratio";
        public override string Name => "EditMedia.Ratio";
        public override object Value => _media.TechnicalInfo.VideoAspectRatio;

        public Dictionary<string, TechnicalLogo> GetChoices()
        {
            return MediaDictionary.RatioList;
        }

        /// <summary>
        /// The 'as string' cast stores null for any non-string value and still returns true; false
        /// results only from an exception during the assignment.
        /// </summary>
        public override bool SetValue(object value)
        {
            try
            {
                _media.TechnicalInfo.VideoAspectRatio = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
