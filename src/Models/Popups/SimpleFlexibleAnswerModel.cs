/*
 * One popup answer option: the answer text, a selection callback, a default-selection flag, an
 * optional countdown timer, and a DestroyOnSelect flag.
 */
using Assets.Scripts.Models.Buttons;
using UnityEngine.Events;

namespace Assets.Scripts.Models.Popups
{
    public class SimpleFlexibleAnswerModel
    {
        public SimpleFlexibleAnswerModel()
        {
            // DestroyOnSelect starts true, so a caller has to turn it off explicitly.
            DestroyOnSelect = true;
        }

        public string AnswerValue { get; set; }
        public UnityAction OnSelected { get; set; }
        public bool DefaultSelected { get; set; }
        public bool DestroyOnSelect { get; set; }
        public ButtonTimerModel ButtonTimerModel { get; set; }
    }
}
