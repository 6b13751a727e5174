/*
 * Popup for editing a duration as hours and minutes. InitDuration loads a number of seconds into
 * the two input fields. Every edit to either field rebuilds a combined string in SetDuration, made
 * of the hours followed by two minute digits, and CorrectInputFields writes it back with minutes
 * capped at 59. Save parses both fields again and raises OnSave with the total in seconds.
 * WaitForClose lets a coroutine wait until the object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    public class DurationPopupComponent : MonoBehaviour
    {

        [SerializeField]
        private InputField _durationHour;
        [SerializeField]
        private InputField _durationMinute;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Button _saveButton;

        [SerializeField]
        private GameObject _cancelContainer;
        [SerializeField]
        private Image _timer;
        [SerializeField]
        private GameObject _timerContainer;

        [SerializeField]
        private Text _numbersHint;
        [SerializeField]
        private NumbersFocusSelectable _numbersFocusSelectable;

        public event Action<int> OnSave;
        private string _duration;

        private bool _isDisposed = false;

        private void Start()
        {
            _cancelContainer.SetActive(true);
            _durationMinute.interactable = true;
            _durationHour.interactable = true;

            _timerContainer.SetActive(false);


            _numbersHint.gameObject.SetActive(false);
            _numbersFocusSelectable.gameObject.SetActive(false);

            EventSystem.current.SetSelectedGameObject(null);

            // Each edit normalises both fields; typing 75 into minutes is rebuilt through Math.Min
            // as 59 and written back as "59".
            _durationMinute.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<string>(a =>
            {
                SetDuration();
                CorrectInputFields();
            }));

            _durationHour.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<string>(a =>
            {
                SetDuration();
                CorrectInputFields();
            }));
        }

        public void InitDuration(int durationInSeconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(durationInSeconds);

            // Days are folded into hours so durations over a day show in full: 90000 seconds is 1
            // day 1 hour, shown as hours "25" and minutes "00". Leftover seconds are dropped.
            _durationHour.text = (time.Hours + time.Days * 24).ToString();
            _durationMinute.text = string.Format("{0:D2}",time.Minutes);
        }

        private void Update()
        {

        }

        public void Save()
        {
            int outval;
            if (!int.TryParse(_durationHour.text, out outval))
                outval = 0;
            int outminute;
            if (!int.TryParse(_durationMinute.text, out outminute))
                outminute = 0;

            // Unparsable fields count as 0 and minutes above 59 are capped. For example, hours 2
            // and minutes 75 give 2*3600 + 59*60 = 10740 seconds.
            var result = (int)((outval * 60) * 60 + Math.Min(outminute, 59) * 60);

            OnSave?.Invoke(result);
        }

        public bool VerifyInput(string input)
        {
            int length;
            return int.TryParse(input, out length);
        }

        private void SetDuration()
        {
            int min;
            int.TryParse(_durationMinute.text, out min);
            int hour;
            int.TryParse(_durationHour.text, out hour);

            // Minutes are always two digits, so the last two characters are the minutes and the
            // rest the hours, which CorrectInputFields relies on; hour 3 and minute 7 give "307".
            // Unparsable text yields 0, so an empty hours field becomes "0".
            _duration = hour.ToString("0") + Math.Min(min, 59).ToString("00");
        }

        private void CorrectInputFields()
        {
            _durationMinute.text = _duration.Substring(_duration.Length - 2);
            _durationHour.text = _duration.Substring(0, _duration.Length - 2);
        }

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        /// <summary>
        /// Yields once per frame until OnDestroy sets _isDisposed.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }
    }
}
