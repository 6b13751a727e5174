/*
 * Describes a technical logo by a friendly name, a display name, a sprite name and optional tags,
 * and matches a lookup name against them. One factory uses the friendly name as the display name,
 * and the other takes the friendly name from an AdditionalItemType member. With no tags given, the
 * params array is empty.
 */
using System;
using System.Linq;
using Assets.Scripts.Business;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.LoadMedia
{
    public class TechnicalLogo
    {
        public string FriendlyName;
        public string DisplayName;
        public string SpriteName;
        public string[] Tags;

        public static TechnicalLogo Create(string friendlyName, string sprite, params string[] tags)
        {
            return new TechnicalLogo()
            {
                FriendlyName = friendlyName, 
                DisplayName = friendlyName, 
                SpriteName = sprite, 
                Tags = tags,
            };
        }

        /// <summary>
        /// FriendlyName is the enum member's name, and DisplayName is given separately.
        /// </summary>
        public static TechnicalLogo Create(AdditionalItemType type, string displayName, string sprite, params string[] tags)
        {
            return new TechnicalLogo()
            {
                FriendlyName = type.ToString(), 
                DisplayName = displayName, 
                SpriteName = sprite, 
                Tags = tags,
            };
        }

        public override string ToString()
        {
            return FriendlyName;
        }

        public bool Match(string name)
        {
            // Tags are checked first, and null Tags are skipped. Only the stored values pass
            // through Converter.SplitAndCleanup, and name is compared as given, so it must already
            // be in that form to match.
            if (Tags != null && Tags.Any(tag => Converter.SplitAndCleanup(tag) == name))
                return true;
            if (Converter.SplitAndCleanup(FriendlyName) == name || Converter.SplitAndCleanup(SpriteName) == name)
                return true;

            return false;
        }
    }
}
