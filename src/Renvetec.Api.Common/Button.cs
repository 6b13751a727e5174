/*
 * Carries one menu entry as plain settable properties, and FillFrom copies another entry into this
 * one field by field. Nullable members such as Aired, Duration and Rating100 keep null as a value
 * distinct from zero.
 */
using System;

namespace Renvetec.Api.Common
{
    /// <summary>
    /// One entry of a menu.
    /// </summary>
    public class Button
    {
        public Guid Id { get; set; }
        public ButtonType Type { get; set; }
        public CategoryType CategoryType { get; set; }
        public string Text { get; set; }
        public string Icon { get; set; }
        public string Background { get; set; }
        public string Episode { get; set; }
        /// <summary>
        /// Aired and the two LastTime values are long? while CreationDate is a plain long, so only
        /// the nullable ones can be absent.
        /// </summary>
        public long? Aired { get; set; }
        public long CreationDate { get; set; }
        public int? Duration { get; set; }
        public int? Rating100 { get; set; }
        public SeenState SeenState { get; set; }
        public AdditionalItemType AdditionalItem { get; set; }
        public string Container { get; set; }
        public string VideoDefinition { get; set; }
        /// <summary>
        /// On a new Button, IsDisabled and IsAllowedForChildren both start as false.
        /// </summary>
        public bool IsDisabled { get; set; }
        public bool IsAllowedForChildren { get; set; }
        public string YoutubeVideoId { get; set; }
        public string PersonalSoundtrackId { get; set; }
        public string DefaultSoundtrackId { get; set; }
        public long? LastTimeDefaultSoundtrackChecked { get; set; }
        public string AnimatedBackgroundId { get; set; }
        public bool IsAnimatedBackgroundEnabled { get; set; }
        public long? LastTimeAnimatedBackgroundChecked { get; set; }

        /// <summary>
        /// Takes every value of the other button, so a reused widget shows the new entry.
        /// </summary>
        public void FillFrom(Button button)
        {
            // The argument is read without a null check, so a null button throws
            // NullReferenceException. Nullable values, null included, pass across unchanged. Every
            // property must appear in this list: one added to the class but left out here keeps
            // its old value when a widget is refilled, so the widget shows data from the previous
            // entry.
            this.Id = button.Id;
            this.Type = button.Type;
            this.CategoryType = button.CategoryType;
            this.Text = button.Text;
            this.Icon = button.Icon;
            this.Background = button.Background;
            this.Episode = button.Episode;
            this.Aired = button.Aired;
            this.CreationDate = button.CreationDate;
            this.Duration = button.Duration;
            this.Rating100 = button.Rating100;
            this.SeenState = button.SeenState;
            this.AdditionalItem = button.AdditionalItem;
            this.Container = button.Container;
            this.VideoDefinition = button.VideoDefinition;
            this.IsDisabled = button.IsDisabled;
            this.IsAllowedForChildren = button.IsAllowedForChildren;
            this.YoutubeVideoId = button.YoutubeVideoId;
            this.PersonalSoundtrackId = button.PersonalSoundtrackId;
            this.DefaultSoundtrackId = button.DefaultSoundtrackId;
            this.LastTimeDefaultSoundtrackChecked = button.LastTimeDefaultSoundtrackChecked;
            this.AnimatedBackgroundId = button.AnimatedBackgroundId;
            this.IsAnimatedBackgroundEnabled = button.IsAnimatedBackgroundEnabled;
            this.LastTimeAnimatedBackgroundChecked = button.LastTimeAnimatedBackgroundChecked;
        }
    }
}
