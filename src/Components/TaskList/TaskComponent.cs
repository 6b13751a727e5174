/*
 * Drives one row of the task list. Refresh copies a TaskItemModel into the labels and the optional
 * button and sets a target fraction, and Update eases the shown fraction toward that target each
 * frame. When the model has no positive maximum, the bar becomes a 50-wide block that bounces
 * across the width captured in Start, and no percentage is shown. Start must have captured that
 * width before Update relies on it.
 */
using UnityEngine;
using System;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Models;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Renvetec.Api.Common.Results;
using Assets.Scripts.Business;
using Assets.Scripts.Controllers.Applications;
using Renvetec.Api.Common;
using Assets.Scripts.Components.NavigationHelpers;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.TaskList
{
    public class TaskComponent : MonoBehaviour
    {        
        /// <summary>
        /// Set by the list before Refresh is called; Update treats a null model like an unbounded
        /// task, because the null-conditional comparison is false.
        /// </summary>
        public TaskItemModel itemModel;

        public Text TaskName;
        public RectTransform Fill;
        public Text Porcent;
        public Text InfoText;
        public Button TaskButton;

        private float _taskProgress;
        private float _taskProgressTarget;
        /// <summary>
        /// Full-bar width, taken from Fill's size in Start; each frame, the displayed width is
        /// computed as a fraction of it.
        /// </summary>
        private float _referenceWidth;
        
        // Use this for initialization
        void Start()
        {
            if (Fill == null)
            {
                Debug.LogError(gameObject.name + " is missing FILL");
                return;
            }

            _taskProgress = 0f;
            // This is read before any Update runs, because Update overwrites Fill's width every
            // frame and a later read would get a shrunk width.
            _referenceWidth = Fill.sizeDelta.x;
        }

        // Update is called once per frame
        void Update()
        {
            // If the value max is not null
            if (itemModel?.ValueMax > 0)
            {
                // compute fill width
                _taskProgress = Mathf.Lerp(_taskProgress, _taskProgressTarget, Time.deltaTime * 8);
                // The width is the reference width times the eased fraction, so a 400-wide track
                // at 0.25 gives 100. The position is reset because the unbounded branch moves the
                // bar.
                Fill.sizeDelta = new Vector2(_referenceWidth * _taskProgress, Fill.sizeDelta.y);
                Fill.anchoredPosition = Vector2.zero;
                // Ceiling rounds up, so 0.251 shows as 26% and any nonzero progress shows at least
                // 1%.
                Porcent.text = Math.Ceiling(_taskProgress * 100).ToString("0") + "%"; 
            }
            else
            {
                // infinite progress bar
                Fill.sizeDelta = new Vector2(50, Fill.sizeDelta.y);
                // PingPong sweeps x between 0 and the reference width minus 50 at 100 units per
                // second, which keeps the 50-wide block inside the track.
                Fill.anchoredPosition = new Vector2(Mathf.PingPong(Time.time * 100, _referenceWidth - 50), 0);
                Porcent.text = String.Empty;
            }
        }

        /// <summary>
        /// Must be called after itemModel is set, because the model is used here without a null
        /// check.
        /// </summary>
        public void Refresh()
        {
            // Set state information
            TaskName.text = LocalizationComponent.TranslateText("Task." + itemModel.Id);
            if (itemModel.Canceled)
                InfoText.text = LocalizationComponent.TranslateText("Task.IsStopping");
            else
                InfoText.text = itemModel.Info ?? String.Empty;

            // The button is hidden when the model has no button, so a pooled row that once held
            // a button does not keep showing it.
            if (itemModel.UiElement?.Type == UiElementTypes.Button)
            {
                TaskButton.gameObject.SetActive(true);
                TaskButton.GetComponentInChildren<Text>().text = itemModel.UiElement.Caption;
                // Replacing the whole event drops the listeners left by earlier Refresh calls on a
                // reused row, so a click runs only one action.
                TaskButton.onClick = new Button.ButtonClickedEvent();
                TaskButton.onClick.AddListener(() =>
                {
                    // The lambda reads the itemModel field at click time, not the model that was
                    // current when Refresh ran.
                    itemModel.UiElement.OnClickAction();
                });
            }
            else
                TaskButton.gameObject.SetActive(false);
            
            // For example, 30 of 120 gives a target of 0.25, which Update then eases toward.
            if (itemModel.ValueMax > 0)
            {
                // Set bar width
                _taskProgressTarget = (float) itemModel.ValueActuel / itemModel.ValueMax;
            }
            else
            {
                // infinite progress bar
                _taskProgressTarget = 1f;
            }
        }
    }           
}
