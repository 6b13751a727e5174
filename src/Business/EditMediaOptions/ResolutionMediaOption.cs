/*
 * Edit-media entry for the video definition: a Choices button listing
 * MediaDictionary.ResolutionList, whose current value comes from TechnicalInfo.VideoDefinition.
 */
using Assets.Scripts.Components.EditMedia;
using System.Collections.Generic;
using Renvetec.Api.Common;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class ResolutionMediaOption : AbstractMediaOption, IChoicesMediaOption
    {
        public ResolutionMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.Choices;
        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/icones-barre-haut-overscan-96x96";
        public override string Name => "EditMedia.Resolution";
        public override object Value => _media.TechnicalInfo.VideoDefinition;

        public Dictionary<string, TechnicalLogo> GetChoices()
        {
            return MediaDictionary.ResolutionList;
        }

        /// <summary>
        /// Goes through 'as string', so a value of another type is written as null and reported as
        /// success; false means the assignment threw.
        /// </summary>
        public override bool SetValue(object value)
        {
            try
            {
                _media.TechnicalInfo.VideoDefinition = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
