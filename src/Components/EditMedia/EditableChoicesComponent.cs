/*
 * Manages an editable, ordered list of text choices shown in an EditableChoicesScrollComponent,
 * and each EditableChoiceModel holds a reference back to this controller. Prepare clears the
 * scroll and refills it from a string array. Adding and editing go through callbacks the owner
 * registers with SetClickNewEditableChoice and SetClickEditChoice, and the owner passes the
 * results back through AddNewEditableChoice and UpdateEditableChoice. Reordering is a two-step
 * move mode, started and ended by index. Adding and updating both treat texts that differ only in
 * letter case as the same choice, and on destruction the final texts are raised through OnClose
 * before WaitForClose finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    public class EditableChoicesComponent: MonoBehaviour
    {
        /// <summary>
        /// Raised from OnDestroy with the choice texts in list order, or with null if the scroll
        /// has no model list.
        /// </summary>
        public event Action<string[]> OnClose;

        [SerializeField] private Text _titleText;
        [SerializeField] private Text _textInfo;

        [SerializeField] private GameObject _editableChoicePrefab;
        [SerializeField] private Transform _content;

        [SerializeField] private CustomButton _buttonPlus;
        [SerializeField] private Button _closeButton;

        [SerializeField] private EditableChoicesScrollComponent _scrollComponent;

        [SerializeField] private LayoutGridHandler _handler;


        /// <summary>
        /// True between StartMovingChoice and EndMovingChoice, and the plus button is not
        /// interactable during that time.
        /// </summary>
        private bool _movingMode;
        /// <summary>
        /// Index of the choice picked up by StartMovingChoice, which EndMovingChoice swaps with the
        /// destination index.
        /// </summary>
        private int _movingIndexOrigin;
        private int _movingIndexDestination;
        private int _subIndexEditableChoice;

        private Action _actionToTriggerOnButtonPlusClick;
        private Action<EditableChoiceModel> _actionToTriggerOnEditClick;

        private bool _isDisposed;
        private int _lastIndex;

        public void Start()
        {
            _closeButton.gameObject.SetActive(true); 
        }

        /// <summary>
        /// Each entry becomes one model. With trimWhiteSpace, every space character is removed, not
        /// only the ones at the ends, so "en US" becomes "enUS". A null or empty array leaves the
        /// scroll cleared, initialised and empty.
        /// </summary>
        public void Prepare(string title, string[] dataEntries, bool trimWhiteSpace = false)
        {
            _titleText.text = LocalizationComponent.TranslateText(title);
            _textInfo.text = string.Empty;
            // Clears the tip line whenever the plus button gains selection while it is
            // interactable, for example after move mode has ended.
            _buttonPlus.OnSelected += () =>
            {
                if(_buttonPlus.interactable)
                    this.SetTextInfo("");
            };
            _scrollComponent.Clear();
            _scrollComponent.Init(_editableChoicePrefab, this);

            var tab = new List<EditableChoiceModel>();
            if (dataEntries == null || !dataEntries.Any())
                return;
            
            foreach (var dataEntry in dataEntries)
            {
                tab.Add(new EditableChoiceModel
                {
                    ControllerComponent = this,
                    Text = trimWhiteSpace ? dataEntry.Replace(" ", string.Empty) : dataEntry,
                    Handler = _handler
                });
            }

            _scrollComponent.Add(tab.ToArray());
        }

        public void UpdateLastIndex(GameObject source)
        {
            // Stores one less than the source's sibling index, so sibling 3 gives 2.
            _lastIndex = source.transform.GetSiblingIndex() - 1;
        }

        public void SubElementIsSelected(int index)
        {
            _subIndexEditableChoice = index;
        }

        public int GetIndexSubElement()
        {
            return _subIndexEditableChoice;
        }

        public void SetTextInfo(string data)
        {
            _textInfo.text = data;
        }

        public void StartMovingChoice(int index)
        {

            // Shows the move tip and disables the plus button so nothing can be added mid-move,
            // then lets the scroll update its items for move mode.
            SetTextInfo(LocalizationComponent.TranslateText("EditMedia.MoveTip"));
            _buttonPlus.interactable = false;
            _movingIndexOrigin = index;
            _movingMode = true;

            _scrollComponent.UpdateMovingMode();
        }

        public void EndMovingChoice(int index)
        {
           _movingMode = false;
           _buttonPlus.interactable = true;
           // The flag is cleared on the origin model before the swap, because after Swap that
           // model sits at the destination index. For origin 1 and destination 4, the model at 1
           // is cleared and then the models at 1 and 4 trade places.
           _scrollComponent.GetModels()[_movingIndexOrigin].IsMoving = false;

            _scrollComponent.Swap(_movingIndexOrigin, index);
        }


        public void EditChoice(int index)
        {
            _actionToTriggerOnEditClick?.Invoke(_scrollComponent.GetModels()[index]);
        }

        public bool IsMovingMode()
        {
            return _movingMode;
        }

        public void NewEditableChoice()
        {
            _actionToTriggerOnButtonPlusClick?.Invoke();
        }
        
        public void SetClickNewEditableChoice(Action action)
        {
            _actionToTriggerOnButtonPlusClick = action;
        }

        public void SetClickEditChoice(Action<EditableChoiceModel> action)
        {
            _actionToTriggerOnEditClick = action;
        }

        public void AddNewEditableChoice(string text)
        {
            // The duplicate check ignores case, so adding "EN" while "en" exists selects the
            // existing entry instead of adding a new one.
            string lowerText = text.ToLowerInvariant();

            EditableChoiceModel match = _scrollComponent.GetModels().Find(model => model.Text.ToLowerInvariant() == lowerText);

            if (match != null)
            {
                _scrollComponent.SelectElementAtIndex(_scrollComponent.GetModels().IndexOf(match));
                return;
            }

            _scrollComponent.Add(new EditableChoiceModel
            {
                ControllerComponent = this,
                Text = text,
                Handler = _handler
            });
            // New entries are appended at the end, so selecting the last element focuses the one
            // just added.
            _scrollComponent.SelectLastElement();
        }

        void OnDestroy()
        {
            // OnClose reads the list before _isDisposed is set, so subscribers get the final texts
            // before a coroutine waiting in WaitForClose resumes.
            OnClose?.Invoke(GetChoicesAsDataEntries());
            _isDisposed = true;
        }

        public IEnumerator WaitForClose()
        {
            // Polls once per frame until OnDestroy has run.
            while (!_isDisposed)
            {
                yield return null; 
            }
        }

        public string[] GetChoicesAsDataEntries()
        {
            var output = new List<string>();
            var models = _scrollComponent.GetModels();
            if (models == null)
                return null;

            foreach (var model in models)
            {
                output.Add(model.Text);
            }
            return output.ToArray();   
        }

        public void UpdateEditableChoice(EditableChoiceModel model, string newText)
        {
            // This comparison is exact, so a case-only change such as "en" to "EN" carries on and
            // renames.
            if (model.Text == newText)
                return;
            string cleanNewText = newText.ToLowerInvariant();
            Predicate<EditableChoiceModel> predicate = k => k.Text.ToLowerInvariant() == cleanNewText;

            var foundModel = _scrollComponent.GetModels().Find(predicate);
            // If no other choice matches ignoring case, or only this model matches, it is renamed
            // in place. The selected index is captured before Refresh and restored after it.
            if (foundModel == null || foundModel == model)
            {
                model.Text = newText;
                int selectedIndex = _scrollComponent.IndexSelected;
                _scrollComponent.Refresh();
                _scrollComponent.SelectElementAtIndex(selectedIndex);
            }
            else
            {
                // Otherwise the edited choice merges into the existing one. With ["fr","en"],
                // renaming "fr" to "EN" removes "fr" and selects "en", which keeps its old text.
                _scrollComponent.Remove(model);
                _scrollComponent.SelectElementAtIndex(_scrollComponent.GetModels().IndexOf(foundModel));
            }
        }

        public void ExitScrollList()
        {
            // Moves UI focus out of the list onto the plus button.
            EventSystem.current.SetSelectedGameObject(_buttonPlus.gameObject);
        }
    }
}
