/*
 * Builds a question popup from an array of answer models. Init creates one answer button per model
 * under AnswerContainer, sets the title and disclaimer, hooks the optional cancel action, and
 * chains the answers left to right for navigation. Start acts only after Init: it hides the back
 * button and focuses the first answer flagged DefaultSelected. Subclasses use Answers and
 * DefaultAnswer. WaitForClose lets a coroutine wait for destruction.
 */
using System.Collections;
using Assets.Prefabs.UI.Buttons;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Buttons;
using Assets.Scripts.Models.Popups;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Popups
{
	public class SimpleFlexibleQuestionPopupComponent : MonoBehaviour
	{
		public Text Title;

		public Text Disclaimer;

		public GameObject AnswerContainer;

		public GameObject AnswerPrefab;

		public Button BackButton;

		protected SimpleFlexibleAnswerComponent[] Answers;

		private bool _isDisposed;

		protected bool _isInit;

        public Selectable DefaultAnswer
        {
            get
            {
                // Returns null when there are no answers. Answers must already have been built by
                // Init.
                var result = Answers.FirstOrDefault();
                return result == null ? null : result.Button;
            }
        }

        private void Start()
		{
            // Init must have been called before Start runs, otherwise Start skips hiding the back
            // button and setting the focus.
            if (!_isInit) { return; }
			if (BackButton != null)
			{
				BackButton.gameObject.SetActive(false);
			}
            RefreshSelection();
		}

        private void RefreshSelection()
        {
            // Only the first answer flagged DefaultSelected gets focus. If none is flagged, the
            // view's selection is left as it is.
            foreach(var answer in Answers)
            {
                if (answer.Model.DefaultSelected)
                {
                    GetComponent<ViewComponent>().SelectedElement = answer.Button.gameObject;
                    break;
                }
            }
        }

        public void Init(SimpleFlexibleAnswerModel[] answers, string title, string disclaimer, UnityAction onCancel = null)
		{
			// ToArray makes every answer be instantiated now, in model order.
			Answers = answers.Select((SimpleFlexibleAnswerModel answer) => InstanciateAnswer(answer)).ToArray();
			Title.text = title;
			Disclaimer.text = disclaimer;
			if (onCancel != null)
			{
				// Both the view's cancel event and the back button call onCancel. When onCancel is
				// null, neither is wired.
				GetComponent<ViewComponent>().OnCancel.AddListener(onCancel);
				if (BackButton != null)
				{
					BackButton.onClick.AddListener(onCancel);
				}
			}
            SetNavigation();
            _isInit = true;
		}

		private void SetNavigation()
		{
			SimpleFlexibleAnswerComponent prevAnswer = null;
			// Each pass sets the new button's left link and rebuilds the previous button's
			// navigation to add a right link, keeping its left link. Example with A, B, C: A gets
			// right B; B gets left A and right C; C gets left B and no right link.
			foreach (var answer in Answers)
			{
				Button answerButton = answer.Button;
				// Up and down are never set here, so these buttons have no vertical links.
				answerButton.navigation = new Navigation
				{
					mode = Navigation.Mode.Explicit,
					selectOnLeft = (prevAnswer != null ? prevAnswer.Button : null)
				};
				if (prevAnswer != null)
				{
					Button prevAnswerButton = prevAnswer.Button;
					prevAnswerButton.navigation = new Navigation
					{
						mode = Navigation.Mode.Explicit,
						selectOnRight = answer.Button,
						selectOnLeft = prevAnswerButton.navigation.selectOnLeft
					};
				}
				prevAnswer = answer;
			}
		}

		private SimpleFlexibleAnswerComponent InstanciateAnswer(SimpleFlexibleAnswerModel answer)
		{
			var result = GUIHelper.Instanciate(AnswerPrefab, AnswerContainer).GetComponent<SimpleFlexibleAnswerComponent>();
            result.Init(answer, this);
            // A ButtonTimer is added only when the model carries a ButtonTimerModel.
            if (answer.ButtonTimerModel != null)
			{
				AddButtonTimer(result.gameObject, answer.ButtonTimerModel);
			}
            return result;
		}

		private void AddButtonTimer(GameObject target, ButtonTimerModel buttonTimerModel)
		{
			ButtonTimer buttonTimer = target.AddComponent<ButtonTimer>();
			buttonTimer.Init(buttonTimerModel);
		}

		public void DestroyThis()
		{
			Object.Destroy(base.gameObject);
		}

		private void OnDestroy()
		{
			_isDisposed = true;
		}

		public IEnumerator WaitForClose()
		{
			while (!_isDisposed)
			{
				yield return null;
			}
		}
	}
}
