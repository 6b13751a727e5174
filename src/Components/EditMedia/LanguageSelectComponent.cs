/*
 * Builds a two-level language picker: a header row of letter-group tabs and a six-column grid of
 * language-code buttons taken from a LanguageSelectAsset. Clicking a tab rebuilds the grid with
 * the languages whose codes start with that group's letters, leaving out codes passed to Prepare.
 * Selecting a grid button shows its name, and clicking it raises OnLanguageSelected with the
 * upper-cased code and then destroys this GameObject, which ends WaitForClose. Entrance triggers
 * above and below the header route focus into the tabs or the grid. The tabs wrap around from end
 * to start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Helpers;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    class LanguageSelectComponent : MonoBehaviour
    {
        /// <summary>
        /// Raised with the clicked language's code in upper case, just before this component's
        /// GameObject is destroyed.
        /// </summary>
        public event Action<string> OnLanguageSelected;

        [SerializeField] private TriggerSelectableComponent _entranceHeader;
        [SerializeField] private TriggerSelectableComponent _entranceLanguages;
        [SerializeField] private LanguageSelectAsset _languages;

        [SerializeField] private GameObject _letterButtonTemplate;
        [SerializeField] private GameObject _languageButtonTemplate;
        [SerializeField] private Transform _headerMenu;
        [SerializeField] private LayoutGridHandler _languageMenu;

        [SerializeField] private Text _selectedLanguageText;

        [SerializeField] private Button _closeButton;

        private List<GameObject> _headerMenuElements;
        private List<GameObject> _languageMenuElements;
        private CustomTabButton _lastLetterButtonComp;
        private bool _isDisposed;
        private GridLayoutGroup _gridLayout;

        private NavigationHelper _navigationHelper = new NavigationHelper();
        /// <summary>
        /// Each group is one header tab, and a language appears under it when its Code starts with
        /// one of the group's letters. StartsWith is case-sensitive here, so only codes beginning
        /// with these lower-case letters are listed. Codes starting with any other character appear
        /// under no tab.
        /// </summary>
        private string[][] _languagesGroups = new string[][]
        {
            new[]{"a", "b"},
            new[]{"c", "d", "e"},
            new[]{"f", "g", "h"},
            new[]{"i", "j"},
            new[]{"k", "l"},
            new[]{"m", "n", "o"},
            new[]{"p", "q", "r"},
            new[]{"s"},
            new[]{"t", "u"},
            new[]{"v", "w", "x", "y", "z"},
        };
        /// <summary>
        /// Grid width. GetRow and GetColumnNumber use it to split a running element index into a
        /// row and a column.
        /// </summary>
        private int _columnCount = 6;
        /// <summary>
        /// Codes set through Prepare that are left out of the grid, compared ignoring case.
        /// </summary>
        private string[] _hiddenLanguages;

        /// <summary>
        /// Builds the header and shows the first group, then hooks up the entrance triggers and
        /// finally focuses the header entrance.
        /// </summary>
        private void Start()
        {
            _gridLayout = _languageMenu.GetComponent<GridLayoutGroup>();
            _selectedLanguageText.text = "";
            CreateHeaderLetterContent();
            ShowLanguagesCodesFromLetterGroup(0);
            _entranceLanguages.OnSelected += SelectFirstLanguageElement;

            _entranceHeader.OnSelected += SelectCurrentLetterElementInHeader;
            EventSystem.current.SetSelectedGameObject(_entranceHeader.gameObject);
        }

        private void SelectCurrentLetterElementInHeader()
        {
            // Returns focus to the last clicked tab, or falls back to the first tab if none has
            // been clicked yet.
            if (_lastLetterButtonComp != null)
            {
                EventSystem.current.SetSelectedGameObject(_lastLetterButtonComp.gameObject);
                return;
            }

            if (_headerMenuElements == null || !_headerMenuElements.Any()) 
                return;

            EventSystem.current.SetSelectedGameObject(_headerMenuElements.First()?.gameObject);
        }

        private void SelectFirstLanguageElement()
        {
            // When the grid is empty, because a group has no languages or all of them are hidden,
            // focus goes to the header instead.
            if (_languageMenuElements == null || !_languageMenuElements.Any())
            {
                SelectCurrentLetterElementInHeader();
                return;
            }
            EventSystem.current.SetSelectedGameObject(_languageMenuElements.First());
        }

        private void CreateHeaderLetterContent()
        {
            _headerMenuElements = new List<GameObject>();
            for (var i = 0; i < _languagesGroups.Length; i++)
            {
                // The tab label is the group's letters joined and upper-cased, so {"c","d","e"}
                // becomes "CDE".
                var letters = string.Join(string.Empty ,_languagesGroups[i]).ToUpperInvariant();
                GameObject newElement = Instantiate(_letterButtonTemplate, _headerMenu);
                var letterButtonComp = newElement.GetComponent<CustomTabButton>();
                letterButtonComp.SetText(letters);
                letterButtonComp.SetIndex(i);

                // Clears the name label, marks this tab selected and unmarks the previous one,
                // remembers this tab, then rebuilds the grid for its index k.
                letterButtonComp.OnClick += (k) =>
                {
                    _selectedLanguageText.text = "";
                    letterButtonComp.SetTabSelection(true);
                    if(_lastLetterButtonComp != null && _lastLetterButtonComp != letterButtonComp)
                        _lastLetterButtonComp.SetTabSelection(false);
                    _lastLetterButtonComp = letterButtonComp;

                    ShowLanguagesCodesFromLetterGroup(k);
                };

                var navigation = letterButtonComp.navigation;
                // Mode None turns off Unity's own navigation for this button. The neighbours are
                // still stored in the struct, and the reverse link from the previous tab
                // rightwards to this one is registered with _navigationHelper.
                navigation.mode = Navigation.Mode.None;
                // Down from any tab leads to the language entrance.
                navigation.selectOnDown = _entranceLanguages.Selectable;
                if (i > 0)
                {
                    var previous = _headerMenuElements.Last().GetComponent<Selectable>();
                    navigation.selectOnLeft = previous;
                    _navigationHelper.AddNavigation(previous, NavDirection.RIGHT, letterButtonComp);
                }

                letterButtonComp.navigation = navigation;
                newElement.SetActive(true);
                
                _headerMenuElements.Add(newElement);
            }

            // The first and last tabs can only be linked after all tabs exist.
            LoopEndToBegin();
        }

        private void ShowLanguagesCodesFromLetterGroup(int index)
        {
            // A rebuild first destroys the previous group's buttons.
            if (_languageMenuElements == null)
                _languageMenuElements = new List<GameObject>();
            foreach (var gameObject in _languageMenuElements)
                Destroy(gameObject);
            _languageMenuElements.Clear();

            var letterGroup = _languagesGroups[index];
           
            var elements = new List<LanguageSelect>();
            foreach (var letter in letterGroup)
            {
                // Languages are collected letter by letter in group order, so in group "c","d","e"
                // every c code comes before any d code, each kept in asset order.
                elements.AddRange(_languages.Languages.Where(k => k.Code.StartsWith(letter)).ToList());
            }

            // Counts only the buttons actually created, so hidden languages leave no gaps in the
            // grid.
            var numberElement = 0;
            foreach (var languageSelect in elements)
            {
                if(_hiddenLanguages != null && _hiddenLanguages.Any(k => languageSelect.Code.ToUpperInvariant() == k.ToUpperInvariant()))
                    continue;
                
                var language = Instantiate(_languageButtonTemplate, _languageMenu.gameObject.transform); 
                var languageButton = language.GetComponent<CustomButton>();
                
                var layoutElement = language.GetComponent<LayoutGridElement>();
                
                // The eighth shown button (numberElement 7) lands at column 1, row 1.
                layoutElement.RelativePosition.x = GetColumnNumber(numberElement);
                layoutElement.RelativePosition.y = GetRow(numberElement);
                
                layoutElement.Handler = _languageMenu;
                layoutElement.RegisterToHandler();

                languageButton.SetText(languageSelect.Code.ToUpperInvariant());
                languageButton.OnSelected += () => { _selectedLanguageText.text = languageSelect.Name; };
                
                languageButton.OnClick += (k) =>
                {
                    OnLanguageSelected?.Invoke(languageSelect.Code.ToUpperInvariant());
                    // gameObject here is the component's own object, because the loop variable of
                    // that name is out of scope, so picking a language closes the whole picker.
                    Destroy(gameObject);
                };

                var navigation = languageButton.navigation;
                navigation.mode = Navigation.Mode.None;
                
                Selectable previous = null;
                // The first row goes up to the header entrance. Other rows go up to the button
                // directly above, at numberElement minus 6, so 7 leads to 1.
                if (GetRow(numberElement) == 0)
                {
                    navigation.selectOnUp = _entranceHeader.Selectable;
                }
                else
                {
                    previous= _languageMenuElements[numberElement - _columnCount].GetComponent<Selectable>();
                    navigation.selectOnUp = previous;
                    _navigationHelper.AddNavigation(previous, NavDirection.DOWN, languageButton);
                }

                if (GetColumnNumber(numberElement) == 0)
                {
                    navigation.selectOnLeft = null;
                } 
                // Column 5 is the last one when _columnCount is 6.
                if (GetColumnNumber(numberElement) == 5)
                {
                    navigation.selectOnRight = null;
                }

                // When the column is not 0, the last button added sits just left of this one in
                // the same row.
                if (GetColumnNumber(numberElement) != 0)
                {
                    var previousKey = _languageMenuElements.Last().GetComponent<Selectable>();
                    navigation.selectOnLeft = previousKey;

                    _navigationHelper.AddNavigation(previousKey, NavDirection.RIGHT, languageButton);
                }

                languageButton.navigation = navigation;

                language.SetActive(true);

                _languageMenuElements.Add(language);
                numberElement++;
            }

            // Runs after every button of the group has registered with the grid handler.
            _languageMenu.RecalculateElements();
        }

        void OnDestroy()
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

        private int GetRow(int index)
        {
            return index / _columnCount;
        }

        int GetColumnNumber(int index)
        {
            return index % _columnCount;
        }

        /// <summary>
        /// Wraps the header horizontally: left from the first tab goes to the last, and right from
        /// the last goes to the first. These two tabs switch to Explicit mode and keep their
        /// existing down link and their other horizontal neighbour.
        /// </summary>
        void LoopEndToBegin()
        {
            var first = _headerMenuElements.First().GetComponent<Selectable>();
            var last = _headerMenuElements.Last().GetComponent<Selectable>();
            first.navigation = new Navigation
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = null,
                selectOnDown =  first.navigation.selectOnDown,
                selectOnLeft = last,
                selectOnRight = first.navigation.selectOnRight
            };

            last.navigation = new Navigation()
            {
                mode = Navigation.Mode.Explicit,
                selectOnUp = null,
                selectOnDown = last.navigation.selectOnDown,
                selectOnLeft = last.navigation.selectOnLeft,
                selectOnRight = first
            };

            
        }

        /// <summary>
        /// The hidden list is read each time the grid is rebuilt, so it must be set before Start
        /// runs to affect the first group shown.
        /// </summary>
        public void Prepare(string[] v)
        {
            _hiddenLanguages = v;
        }
    }
}
