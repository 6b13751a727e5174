/*
 * Runs a popup for entering a numeric note from 0 to 100. InitNote fills the field, every edit is
 * clamped into that range, and Save raises OnSave with the parsed value. Callers can yield on
 * WaitForClose, which ends once the popup's object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;
using Assets.Scripts.Controllers;

using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Components.EditMedia
{
    public class NotePopupComponent : MonoBehaviour
    {
        #region Variables 

        [SerializeField] private InputField _noteInputField;
        [SerializeField] private Button _cancelButton;
        [SerializeField] private Button _saveButton;
        [SerializeField] private GameObject _cancelContainer;
        [SerializeField] private Image _timer;
        [SerializeField] private GameObject _timerContainer;
        [SerializeField] private Text _numbersHint;
        [SerializeField] private NumbersFocusSelectable _numbersFocusSelectable;
        private string _note;
        private bool _isDisposed;

        public event Action<int> OnSave; 
        #endregion

        #region Methode

        private void Start()
        {
            _noteInputField.interactable = true;
            _cancelContainer.SetActive(true);
            _timerContainer.gameObject.SetActive(false);
            _numbersHint.gameObject.SetActive(false);
            _numbersFocusSelectable.gameObject.SetActive(false);

            // Clears the event system's current selection.
            EventSystem.current.SetSelectedGameObject(null);

            // Each edit is rewritten by VerrifyNote. The rewrite fires this listener again, but
            // the second pass leaves an in-range value unchanged.
            _noteInputField.onValueChanged.AddListener(a => VerrifyNote());
        }

        public void InitNote(int note)
        {
            _note = note.ToString();
            _noteInputField.text = _note;
        }

        private void VerrifyNote()
        {
            int res;
            // Negative values are made positive and then capped: "-150" becomes "100", while "42"
            // stays "42". Text that is not an integer, including an empty field, becomes "0".
            if (Int32.TryParse(_noteInputField.text, out res))
                _noteInputField.text = Math.Min(Math.Abs(res), 100).ToString();
            else
            {
                _noteInputField.text = "0";
            }
        }

        private void Update()
        {

        }

        public bool VerifyInput(string input)
        {
            bool isNumeric = Int32.TryParse(input, out var res);
            return isNumeric;
        }

        public void Save()
        {
            // Unparsable text counts as 0, and the value sent is capped at 100.
            if(!Int32.TryParse(_noteInputField.text, out int result))
            {
                result = 0;
            }
            OnSave?.Invoke(Math.Min(result, 100));
        }


        #endregion

        private void OnDestroy()
        {
            _isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
                yield return null;
        }
    }
}
