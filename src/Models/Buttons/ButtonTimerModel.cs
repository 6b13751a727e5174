/*
 * Holds a button countdown's duration, its cancel-on-any-press flag, and the label and Text it is
 * shown in.
 */
using UnityEngine.UI;

namespace Assets.Scripts.Models.Buttons
{
    public class ButtonTimerModel
    {
        public float TimerValue { get; set; }
        public bool CancelOnAnyButtonPress { get; set; }
        public string CountDownLabel { get; set; }
        public Text CountDownTarget { get; set; }
    }
}
