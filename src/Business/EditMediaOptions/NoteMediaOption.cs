/*
 * Edit-media entry for the rating stored in Rating100, shown as a percentage; for example, 85
 * displays as "85%".
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Business.EditMediaOptions
{
    internal class NoteMediaOption : AbstractMediaOption
    {
        public NoteMediaOption(Renvetec.Api.Common.Media media) : base(media)
        {
        }

        public override EditMediaOptionButtonType ButtonType => EditMediaOptionButtonType.NoteField;
        public override string Logo => "ContextualViews/icons/96x96/star";
        public override string Name => "EditMedia.Note";
        public override object Value => _media.Rating100;
        public override string DisplayValue => $"{_media.Rating100}%";
        public override bool IsVisible => true;

        /// <summary>
        /// Accepts only a boxed int, stored as given; any other type returns false and leaves the
        /// rating unchanged.
        /// </summary>
        public override bool SetValue(object value)
        {
            try
            {
                if (!(value is int))
                {
                    return false;
                }

                _media.Rating100 = (int)value;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError("Setting value for Note failed => " + e.Message);
                return false;
            }
        }
    }
}
