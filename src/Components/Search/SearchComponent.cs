/*
 * Wraps the search InputField. Update asks the top bar to run a search when the field holds the
 * navigation selection, Return is pressed and the text is not empty.
 */
using System;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Search
{
    public class SearchComponent : MonoBehaviour
    {
        public InputField SearchInput;

        // Use this for initialization
        void Start()
        {
        }

        void Update()
        {
            if (IsUserTypingOnSearchField() && Input.GetKeyDown(KeyCode.Return))
            {
                if (!string.IsNullOrEmpty(SearchInput.text))
                {
                    StandaloneTopBarComponent.Instance.OnSearch();
                }
            }
        }

        public string value
        {
            get
            {
                // With no InputField assigned, value yields an empty string instead of failing.
                if (SearchInput != null)
                    return SearchInput.text;
                return String.Empty;
            }
        }

        /// <summary>
        /// Focus is judged by the navigation controller's current selection, not by the
        /// InputField's own focus state.
        /// </summary>
        public bool IsUserTypingOnSearchField()
        {
            return NavigationController.Instance.CurrentSelected == SearchInput.gameObject;
        }
    }
}
