/*
 * A Selectable that switches between an inactive and an active state through enter and exit,
 * driven by releases of the Submit and Cancel buttons and by pointer releases. A static stack is
 * shared by all instances, and while a part is active it reacts only when it is at the top of that
 * stack, so nested parts are handled one at a time.
 */
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Components.NavigationHelpers;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Assets.Scripts.UI
{
    public class SelectablePartComponent : Selectable
    {
        /// <summary>
        /// Created by the first instance's Start; Stack.First() yields the most recently pushed
        /// element.
        /// </summary>
        public static Stack<SelectablePartComponent> ActiveSelectablesParts;

        public GameObject Target;

        public GameObject child;

        public bool isActive = false;
        
        

        // Use this for initialization
        private void Start()
        {
            if (ActiveSelectablesParts == null)
                ActiveSelectablesParts = new Stack<SelectablePartComponent>();

            if (Target == null)
            {
                Target = gameObject;
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (isActive)
            {
                exit();
            }
        }

        private void Update()
        {

            if (Input.GetButtonUp("Submit"))
            {
                GameObject topSelected = EventSystem.current.currentSelectedGameObject;

                // Submit counts when this object or child is the EventSystem's current selection.
                // An inactive part enters, and an active one exits only if it tops the stack.
                if (!isActive && (topSelected == gameObject || topSelected == child))
                {
                    enter();
                }
                else if (isActive && this == ActiveSelectablesParts.First())
                {
                    if (topSelected == gameObject || topSelected == child)
                    {
                        exit();
                    }
                }

            }

            if (Input.GetButtonUp("Cancel") && isActive && this == ActiveSelectablesParts.First())
            {
                exit();
            }

        }

        public void exit()
        {          
        }

        public void enter()
        {            
        }

        public void Refresh()
        {
            var val = this.isActive;
        }
    }
}
