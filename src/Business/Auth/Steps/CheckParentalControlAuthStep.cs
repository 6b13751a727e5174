/*
 * Auth step that decides whether the session starts under parental control. With no parental code
 * set, it turns the control off and succeeds at once. Otherwise it opens a PIN popup with a
 * child-connection answer that carries a 10-second button timer, a PIN entry, and a cancel path to
 * manual connect. The popup callbacks write the outcome into the shared context and a local flag.
 * After the popup closes, that flag decides whether parental control is activated.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Controllers;
using Assets.Scripts.Models.Buttons;
using Assets.Scripts.Models.Popups;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Business.Auth.Steps
{
    public class CheckParentalControlAuthStep : IAuthStep
    {
        /// <summary>
        /// DoWork sets this before starting the coroutine. The popup callbacks run later and write
        /// the step's result through it.
        /// </summary>
        private AuthSequenceContext _context;

        public IEnumerator DoWork(AuthSequenceContext context)
        {
            _context = context;
            yield return AuthSequence.Instance.StartCoroutine(CheckParentalControl());
        }

        public string GetMessage(AuthSequenceContext context)
        {
            return LocalizationComponent.TranslateText("AuthView.ParentalControl");
        }

        private IEnumerator CheckParentalControl()
        {
            if (string.IsNullOrEmpty(ZappitiBusiness.Instance.Settings.ParentalControlCode))
            {
                ZappitiBusiness.Instance.ActiveParentalControl(false);
                _context.CurrentConnectError = ConnectErrorEnum.None;
                yield break;
            }

            // If the popup fails to load, the step ends without setting CurrentConnectError, so it
            // keeps whatever value it already had.
            SimpleFlexiblePinCodeComponent pin = null;
            yield return AuthSequence.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexiblePinCodeComponent>("ContextualViews/PopupWindows/SimpleFlexiblePinCodeView", RootController.Instance.CurrentApplication.Canvas, result =>
            {
                pin = result;
            }));

            if (pin == null)
            {
                yield break;
            }

            // The flag starts true, so a close that leaves it untouched, such as the child answer,
            // ends with parental control active. Only the cancel and correct-PIN callbacks clear
            // it.
            bool activeParentalControl = true;
            pin.Init(new[]
            {
                new SimpleFlexibleAnswerModel
                {
                    AnswerValue = "ParentalControl.ConnectAsChild",
                    OnSelected = () =>
                        {
                            ZappitiBusiness.Instance.ActiveParentalControl(true);
                            _context.CurrentConnectError = ConnectErrorEnum.None;
                        },
                    DestroyOnSelect = true,
                    ButtonTimerModel = new ButtonTimerModel
                    {
                        TimerValue = 10f,
                        CancelOnAnyButtonPress = true,
                        CountDownLabel = LocalizationComponent.TranslateText("ParentalControl.ConnectAsChildTimer"),
                        CountDownTarget = pin.AutoConnectDisclaimer
                    }
                }
            },
                "ParentalControl.EnterPin",
                "ParentalControl.UnlockParentalControlDisclaimer",
                () =>
                {
                    // The cancel callback sends the sequence to manual connect and closes the
                    // popup without parental control.
                    _context.CurrentConnectError = ConnectErrorEnum.GoToManualConnect;
                    activeParentalControl = false;
                    pin.DestroyThis();
                },
                result =>
                {
                    // A wrong code keeps the popup open and resets it with an error message. Only
                    // a correct code unlocks and closes it.
                    if (ZappitiBusiness.Instance.CheckParentalCode(result))
                    {
                        activeParentalControl = false;
                        _context.CurrentConnectError = ConnectErrorEnum.None;
                        pin.DestroyThis();
                    }
                    else
                    {
                        pin.Reset("ParentalControl.WrongCode");
                    }
                }
            );

            // This waits on the root controller's coroutine for the popup to close, then applies
            // the flag. After the child answer, ActiveParentalControl(true) is called a second
            // time here with the same value.
            yield return RootController.Instance.StartCoroutine(pin.WaitForClose());
            ZappitiBusiness.Instance.ActiveParentalControl(activeParentalControl);
        }
    }
}
