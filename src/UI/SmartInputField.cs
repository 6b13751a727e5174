using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class SmartInputField : InputField
    {
        /* 
         *This class brings a fix to the double onValueChanged event fire when the Enter key is pressed.
         *Normal behaviour is to call OnSubmit then OnDeselect, wich calls OnChanged once to much 
         *This class waits till the enter key is released and then call OnSubmit, so OnDeselect can only be called after by
         *Unity internals
         */
        public override void OnSelect(BaseEventData eventData)
        {
            // Selection and submission are delayed until Submit is released, so the same key press
            // is not also handled by the newly focused field.
            StartCoroutine(WaitForReleaseCoroutine(base.OnSelect, eventData));
        }

        public override void OnSubmit(BaseEventData eventData)
        {            
            StartCoroutine(WaitForReleaseCoroutine(base.OnSubmit, eventData));
        }

        public IEnumerator WaitForReleaseCoroutine(System.Action<BaseEventData> eventMethod, BaseEventData eventData)
        {
            while (Input.GetButton("Submit"))
                yield return null;

            eventMethod(eventData);
        }
    }
}
