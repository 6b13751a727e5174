/*
 * Edit-media entry for the video codec: a Choices button listing MediaDictionary.CodecVideoList,
 * whose current value is read from TechnicalInfo.VideoCodec.
 */
using Assets.Scripts.Components.EditMedia;
using System.Collections.Generic;
using Renvetec.Api.Common;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class CodecVideoMediaOption : AbstractMediaOption, IChoicesMediaOption
    {
        public CodecVideoMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.Choices;
        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/codec-video";
        public override string Name => "EditMedia.CodecVideo";
        public override object Value => _media.TechnicalInfo.VideoCodec;

        public Dictionary<string, TechnicalLogo> GetChoices()
        {
            return MediaDictionary.CodecVideoList;
        }

        /// <summary>
        /// A non-string value passes the 'as string' cast as null and is stored with a true result;
        /// false is returned only when the assignment throws.
        /// </summary>
        public override bool SetValue(object value)
        {
            try
            {
                _media.TechnicalInfo.VideoCodec = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
