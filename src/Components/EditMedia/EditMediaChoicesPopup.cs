/*
 * Popup listing one button per dictionary key under a title; the dictionary values are not read.
 * Fill clones the template for each entry, links the buttons vertically with explicit navigation
 * and focuses the first one. Clicking any button raises OnChoice with its key and destroys the
 * popup. WaitForClose lets a coroutine wait for that destruction.
 */
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Components.LoadMedia;

namespace Assets.Scripts.Components.EditMedia
{
    internal class EditMediaChoicesPopup : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;

        [SerializeField]
        private GameObject _template;

        [SerializeField]
        private Transform _content;

        private int _index;

        private List<GameObject> _options;

        private bool _isDisposed;

        public event Action<string> OnChoice;

        public void Fill(string title, Dictionary<string, TechnicalLogo> data)
        {
            _titleText.text = title;
            _index = 0;
            _options = new List<GameObject>();
            int i = 0;
            var count = data.Count;
            foreach (var dat in data)
            {
                // Clones are parented under _content and activated explicitly below; the template
                // itself is not changed.
                var option = Instantiate(_template, _content);
                option.GetComponent<CustomButton>().SetText(dat.Key);
                // The lambda captures the foreach variable, which is a fresh variable on each
                // iteration, so every button reports its own key.
                option.GetComponent<CustomButton>().OnClick += (k) =>
                {
                    OnChoice?.Invoke(dat.Key);
                    Destroy(this.gameObject);
                };
                option.SetActive(true);
                // Each new button points up to the previous one. Its down link is only added when
                // the next button arrives, so the last button has no down target.
                option.GetComponent<CustomButton>().navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnLeft = null,
                    selectOnRight = null,
                    selectOnDown = null,
                    selectOnUp = i > 0 ? _options[i - 1].GetComponent<CustomButton>() : null
                };
                // Inside the loop i is always below count, so this runs for every button after the
                // first. It rewrites the previous button's navigation, keeping its up link and
                // adding a down link to the new button.
                if (i > 0 && i < count)
                {
                    var prev = _options[i - 1].GetComponent<CustomButton>();
                    prev.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnLeft = null,
                        selectOnRight = null,
                        selectOnUp = prev.navigation.selectOnUp,
                        selectOnDown = option.GetComponent<CustomButton>()
                    };
                }
                _options.Add(option);
                i++;
            }
            // Focuses _options[_index], which is 0 after Fill; an empty dictionary leaves _options
            // empty and this indexing throws.
            Select();
        }

        private void EditMediaChoicesPopup_OnSelectDown()
        {
            _index++;
            // Clamping keeps the focus on the last option when moving past it.
            _index = Mathf.Clamp(_index, 0, _options.Count - 1);
            Select();
        }

        private void EditMediaChoicesPopup_OnSelectUp()
        {
            _index--;
            _index = Mathf.Clamp(_index, 0, _options.Count - 1);
            Select();
        }

        private void Select()
        {
            NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), _options[_index]);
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
