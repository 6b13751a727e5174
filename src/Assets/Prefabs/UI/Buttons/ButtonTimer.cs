/*
 * Clicks a Button automatically after a countdown and shows the remaining seconds on a label. Init
 * copies settings from a ButtonTimerModel and must run before Unity calls Start, which otherwise
 * throws, and which stamps the start time. Each Update recomputes the remaining time from that
 * stamp, redraws the label through UpdateTimer and invokes onClick once the value reaches zero. A
 * key press can instead cancel by forcing the value to zero, after which Update returns at once,
 * so the click fires at most once.
 */
using System;
using Assets.Scripts.Models.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Prefabs.UI.Buttons
{
    [RequireComponent(typeof(Button))]
    public class ButtonTimer : MonoBehaviour
    {
        public Text CountDownText; //Element to update on screen
        /// <summary>
        /// Seconds; a value of zero or below makes Update return at once, so the button is never
        /// clicked.
        /// </summary>
        public float Timer = 0; //Should be superior to 0
        public bool CancelOnAnyPress = true;

        private float _startTime;
        private float _curr;
        private Button _targetButton;
        private string _initialText;
        private string _countdownText;
        private bool _isInit;

        void Start()
        {
            if(!_isInit)
                throw new Exception("NOT INITED ERROR");

            _startTime = Time.time;
            _curr = Timer;
            _targetButton = GetComponent<Button>();
            // Init always overwrites CountDownText, so this lookup runs only when the model gave
            // no target; only then is the starting text kept for restoring, otherwise the label is
            // hidden at the end.
            if (CountDownText == null)
            {
                CountDownText = _targetButton.GetComponentInChildren<Text>();
                _initialText = CountDownText.text;
            }

        }

        public void Init(ButtonTimerModel buttonTimerModel)
        {
            Timer = buttonTimerModel.TimerValue;
            CancelOnAnyPress = buttonTimerModel.CancelOnAnyButtonPress;
            _countdownText = buttonTimerModel.CountDownLabel;
            CountDownText = buttonTimerModel.CountDownTarget;

            _isInit = true;

        }

        void Update()
        {
            if (_curr <= 0)
                return;
            // Derived from the start stamp rather than decremented each frame, so frame-time
            // jitter does not accumulate.
            _curr = Timer - (Time.time - _startTime);
            UpdateTimer();
            if (_curr <= 0)
            {
                TimerEnd();
            }
            // Checked after the end test, so a key pressed on the frame the timer expires does not
            // stop the click.
            if (CancelOnAnyPress && Input.anyKeyDown)
            {
                CancelTimer();
            }

        }

        private void CancelTimer()
        {
            _curr = 0;
            UpdateTimer();
        }

        private void UpdateTimer()
        {
            if (CountDownText != null)
            {
                if(_curr > 0)
                {
                    // CountDownLabel is a format string whose {0} gets the rounded seconds: Timer
                    // 5 with 1.3 s elapsed gives 3.7, shown as 4.
                    CountDownText.text = String.Format(_countdownText, _curr.ToString("0")); ;
                    CountDownText.gameObject.SetActive(true);
                } else
                {
                    if(string.IsNullOrEmpty(_initialText))
                    {
                        CountDownText.gameObject.SetActive(false);
                    }
                    else
                    {
                        CountDownText.text = _initialText;
                    }
                }
               
            }

        }

        private void TimerEnd()
        {
            if (_targetButton.onClick != null)
                _targetButton.onClick.Invoke();
        }

        public float TimerState
        {
            get { return _curr; }
        }

    }
}
