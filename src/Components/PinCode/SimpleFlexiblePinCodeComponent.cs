/*
 * Runs a two-step parental PIN setup inside a flexible question popup. Init builds the base popup,
 * wires a four-slot PIN control and the on-screen keypad, and links gamepad navigation between the
 * keypad, the PIN control and the answer buttons. When OnCodeComplete is the completion callback,
 * the first code is kept in _previousCode, and ReInit switches the text and the PIN callback to
 * the confirmation step. A matching second entry stores the code through the business singleton
 * and closes the popup. A mismatch shows an error and returns to the first step.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.PinCode
{
	public class SimpleFlexiblePinCodeComponent : SimpleFlexibleQuestionPopupComponent
	{
		public PinCodeComponent PinPanel;

        public DigitalPinKeyboardComponent DigitalPinKeyboard;

        public GameObject DigitalPanel;

        public Text AutoConnectDisclaimer;

        private ViewComponent _viewComponent;

        private string _previousCode;

		private void Start()
		{
		}

        public void Init(SimpleFlexibleAnswerModel[] answers, string title, string disclaimer, UnityEngine.Events.UnityAction onCancel,
			            UnityEngine.Events.UnityAction<string> onCodeComplete)
        {
            Init(answers, title, disclaimer, onCancel);
            _isInit = false;
            _viewComponent = GetComponent<ViewComponent>();
            // The fixed length of four matches the Length check in OnCodeComplete.
            PinPanel.Init(4, _viewComponent, onCodeComplete);
            // The base Init already linked the answers left and right. This call replaces those
            // links with a vertical chain placed beside the keypad.
            SetNavigation();
            EnableDigitalKeyboard(true);
            // GetComponentsInChildren also returns a fitter on AnswerContainer itself. Fitters on
            // the answer buttons just created are removed too, at the end of the frame.
            foreach(var contSizeFitLayout in AnswerContainer.GetComponentsInChildren<ContentSizeFitter>())
            {
                Destroy(contSizeFitLayout);
            }
            _isInit = true;
        }

        private void ReInit(string title, string disclaimer, UnityEngine.Events.UnityAction<string> onCodeComplete)
        {
			// Unlike the base Init, this text goes through LocalizationComponent, so title and
			// disclaimer here are translation keys. The PIN slots are not cleared here, so callers
			// reset them first.
			Title.text = LocalizationComponent.TranslateText(title);
            Disclaimer.text = LocalizationComponent.TranslateText(disclaimer);
            PinPanel.UpdateOnComplete(onCodeComplete);
        }

		private void EnableDigitalKeyboard(bool enable)
		{

            if (!enable)
            {
                DigitalPanel.SetActive(false);
                return;
            }
            // Routes keypad presses into the PIN control. This must happen before the keypad's
            // Start copies OnKeyPress into its keys.
            DigitalPinKeyboard.OnKeyPress = PinPanel.ReceiveDigitalPress;
			DigitalPanel.SetActive(true);
		}

		private void InitNavPadToFirstAnswerButton(Selectable selectable)
		{
			var digitalKeyNav = new NavigationHelper();
			// Only these four keypad entries get a right-hand link to the answer. The indices need
			// DigitalKeys to hold at least ten entries.
			digitalKeyNav.AddNavigation(DigitalPinKeyboard.DigitalKeys[2].Button, NavDirection.RIGHT, selectable);
			digitalKeyNav.AddNavigation(DigitalPinKeyboard.DigitalKeys[5].Button, NavDirection.RIGHT, selectable);
			digitalKeyNav.AddNavigation(DigitalPinKeyboard.DigitalKeys[8].Button, NavDirection.RIGHT, selectable);
			digitalKeyNav.AddNavigation(DigitalPinKeyboard.DigitalKeys[9].Button, NavDirection.RIGHT, selectable);
		}

		private new void SetNavigation()
        {
            // With no answers there is no target below the PIN control, so navigation is left
            // unchanged.
            if(DefaultAnswer == null) { return; }

            PinPanel.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnLeft = DigitalPinKeyboard.DigitalKeys[2].Button,
                selectOnDown = DefaultAnswer
            };
            
            InitNavPadToFirstAnswerButton(DefaultAnswer);

            // The answers form a vertical chain. The first answer's up link goes to keypad entry
            // 2, every answer's left link goes to entry 9, and the last answer has no down link.
            for (var i = 0; i < Answers.Length; i++)
            {
                var answerButton = Answers[i].Button;
                answerButton.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = i > 0 ? Answers[i - 1].Button : DigitalPinKeyboard.DigitalKeys[2].Button,
                    selectOnLeft = DigitalPinKeyboard.DigitalKeys[9].Button,
                    selectOnDown = i < Answers.Length - 1 ? Answers[i + 1].Button : null,
                };
            }
        }
        
		public void Reset(string message)
		{
            PinPanel.PinReset();
            // A null or empty message shows nothing. The callers here pass translation keys to
            // NotifierHelper.
            if (!string.IsNullOrEmpty(message))
            {
                NotifierHelper.Show(message, NotificationType.Error);
            }

		}

        public void OnCodeComplete(string result)
        {
            _previousCode = result;
            // _previousCode is stored even for a short result. A short result leaves the typed
            // digits in place, but with four slots the PIN control always delivers four
            // characters.
            if(result.Length < 4)
            {
                return;
            }
            PinPanel.PinReset();
            // Switches to the confirmation step: the slots are cleared first, and the next
            // completed code goes to OnConfirmationCompleted.
            ReInit("ParentalControl.ConfirmParentalCode", "ParentalControl.ConfirmParentalCodeDisclaimer", OnConfirmationCompleted);
        }

        private void OnConfirmationCompleted(string result)
        {
            // Example: entering 1234 and then 1234 saves the code. Entering 1234 and then 1243
            // shows the mismatch error, clears the slots and restarts at the first step.
            if (result == _previousCode)
            {
                
                ZappitiBusiness.Instance.SetParentalCode(result);
                // Destroy is deferred to the end of the frame, so the success notification below
                // still runs.
                DestroyThis();
                NotifierHelper.Show("ParentalControl.SetupSuccess", NotificationType.Information);
            }
            else
            {
                Reset("ParentalControl.CodeDifferentThatPrevious");
                ReInit("ParentalControl.SetupParentalCode", "ParentalControl.SetupParentalCodeDisclaimer", OnCodeComplete);
            }
            
        }

    }
}
