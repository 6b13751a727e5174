/*
 * Edit-media entry for the file container, shown as a Choices button fed by
 * MediaDictionary.ContainerList and displaying TechnicalInfo.Container as its value.
 */
using Assets.Scripts.Components.EditMedia;
using System.Collections.Generic;
using Renvetec.Api.Common;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class ContainerMediaOption : AbstractMediaOption, IChoicesMediaOption
    {
        public ContainerMediaOption(Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.Choices;
        public override bool IsVisible => true;
        public override string Logo => "ContextualViews/icons/96x96/container";
        public override string Name => "EditMedia.Container";
        public override object Value => _media.TechnicalInfo.Container;

        public Dictionary<string, TechnicalLogo> GetChoices()
        {
            return MediaDictionary.ContainerList;
        }

        /// <summary>
        /// Stores the value via 'as string', so any non-string value clears the container to null
        /// while still returning true; only an exception gives false.
        /// </summary>
        public override bool SetValue(object value)
        {
            try
            {
                _media.TechnicalInfo.Container = value as string;
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
