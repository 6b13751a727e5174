/*
 * Builds each media editor popup on a bare GameObject and fills its private input-field slots with
 * real InputFields holding the typed text. It then calls Save and captures the value passed to
 * OnSave. The theories pin how durations, ratings and dates are derived from that text.
 */
using System;
using System.Reflection;
using Assets.Scripts.Components.EditMedia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// What the media editor's number popups save from what was typed: a duration in seconds, a
    /// rating within 0 to 100, a date made valid.
    /// </summary>
    [Collection("Engine")]
    public class EditPopupRulesTests
    {
        /// <summary>
        /// Worked cases: 1 h with 75 min caps the minutes at 59, giving 3600 + 3540 = 7140. x is no
        /// number, so the hours are 0 and 5 min gives 300. 26 h 03 min gives 93600 + 180 = 93780,
        /// so the hours are not capped.
        /// </summary>
        [Theory]
        [InlineData("1", "75", 7140)]
        [InlineData("x", "5", 300)]
        [InlineData("26", "03", 93780)]
        public void DurationIsHoursAndMinutesCappedAt59InSecondsAndWhatIsNoNumberIsZero(string hours, string minutes, int saved)
        {
            Assert.Equal(saved, Saved<DurationPopupComponent, int>(p => p.Save(), (p, save) => p.OnSave += save, ("_durationHour", hours), ("_durationMinute", minutes)));
        }

        [Theory]
        [InlineData("250", 100)]
        [InlineData("abc", 0)]
        [InlineData("42", 42)]
        public void RatingIsCappedAt100AndWhatIsNoNumberIsZero(string typed, int saved)
        {
            Assert.Equal(saved, Saved<NotePopupComponent, int>(p => p.Save(), (p, save) => p.OnSave += save, ("_noteInputField", typed)));
        }

        /// <summary>
        /// 31/02/2021 becomes 28 February. Day 0, month 13 and year 1700 become 1 December 1800,
        /// and a five-digit year is held at 9999. The saved long is read as DateTime ticks.
        /// </summary>
        [Theory]
        [InlineData("31", "02", "2021", 2021, 2, 28)]
        [InlineData("0", "13", "1700", 1800, 12, 1)]
        [InlineData("14", "09", "2012", 2012, 9, 14)]
        [InlineData("31", "12", "12345", 9999, 12, 31)]
        public void DateIsMadeValidFromYear1800(string day, string month, string year, int y, int m, int d)
        {
            long saved = Saved<DatePopupComponent, long>(p => p.Save(), (p, save) => p.OnSave += save, ("_leftInputField", day), ("_middleInputField", month), ("_rightInputField", year));
            Assert.Equal(new DateTime(y, m, d), new DateTime(saved));
        }

        /// <summary>
        /// The value that the popup saves with its fields holding those texts.
        /// </summary>
        private static TValue Saved<TPopup, TValue>(Action<TPopup> save, Action<TPopup, Action<TValue>> listen, params (string Field, string Text)[] fields)
            where TPopup : Component
        {
            // The popup's fields are private, so each named field is found by reflection and set
            // to an InputField parented under the popup; the whole tree is destroyed in finally.
            var go = new GameObject("Popup");
            try
            {
                TPopup popup = go.AddComponent<TPopup>();
                foreach ((string field, string text) in fields)
                {
                    var input = new GameObject(field).AddComponent<InputField>();
                    input.transform.SetParent(go.transform, false);
                    input.text = text;
                    typeof(TPopup).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(popup, input);
                }

                // saved keeps its default if OnSave is never raised, so a popup that does not save
                // shows up as 0 or as tick 0.
                TValue saved = default;
                listen(popup, value => saved = value);
                save(popup);
                return saved;
            }
            finally
            {
                Object.DestroyImmediate(go);
            }
        }
    }
}
