/*
 * Lets the user move one category button, CategorySource, to a new position in the current menu
 * with the keyboard, paging across the menu's pages of 18 buttons. Start disables the surrounding
 * navigation and menu input, records each button's index in the menu as its position in
 * _allButtons, snapshots those positions and decorates the visible page. Each move rewrites
 * positions in _allButtons, reorders the page's transforms and refreshes the arrow hints. Crossing
 * a page edge pushes the positions into the menu and reloads it. Submit sends only the changed
 * positions to the server, Cancel just closes, and OnDestroy undoes the decoration and re-enables
 * what Start disabled.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = Renvetec.Api.Common.Button;

namespace Assets.Scripts.Components.Popups
{
    public class CategoryPlacerComponent : MonoBehaviour
    {
        /// <summary>
        /// Number of menu positions per page; positions and sibling indexes are converted with an
        /// offset of 18 times the page index.
        /// </summary>
        public const int ELEMENTS_PER_PAGE = 18;

        public const float ZOOM_FACTOR = 1.1f;
        /// <summary>
        /// Sibling index of the first slot on a page. The conversions add and subtract 2 to match
        /// it, and a move below it goes to the previous page.
        /// </summary>
        public const int MINIMAL_SIBLING = 2;

        /// <summary>
        /// Overlay whose color starts at StartColor and is blended toward EndColor every frame in
        /// Update.
        /// </summary>
        public Image Fondu;
        public Button CategorySource;

        public Color StartColor = Color.black;
        public Color EndColor = new Color(0, 0, 0, 0);

        /// <summary>
        /// Maps each menu button id to its zero-based position in the whole menu, across all pages.
        /// Moves edit this map, and it is pushed back into the menu whenever the page changes.
        /// </summary>
        private Dictionary<Guid, int> _allButtons;
        /// <summary>
        /// Positions as they were right after Start; ValidateChanges compares against them so only
        /// moved buttons are sent.
        /// </summary>
        private Dictionary<Guid, int> _startButtons;

        /// <summary>
        /// Highlight prefab instance parented to the category's button; PreparePage creates it, and
        /// it is destroyed on every page reload and on close.
        /// </summary>
        private GameObject _selector;
        private Transform _targetCategory;

        /// <summary>
        /// Position of CategorySource in _allButtons; SetNewBasePosition keeps the field and the
        /// dictionary entry equal.
        /// </summary>
        private int _categoryBasePosition;
        /// <summary>
        /// Highest sibling index the category can reach on this page without changing page: 2 plus
        /// the number of buttons counted on the page.
        /// </summary>
        private int _maximalSiblingIndex;
        /// <summary>
        /// Sibling index of the category's transform after the last reorder; the arrow handlers
        /// compute their destinations from it.
        /// </summary>
        private int _currentSiblingIndex;

        private int _indexPage;
        private int _pageCount;
        private bool _isDisposed;
        /// <summary>
        /// True while a page reload runs; Update skips input then, so no move starts against a
        /// half-refreshed page.
        /// </summary>
        private bool _loadingMenu;

#region Mono

        /// <summary>
        /// Order matters: GlobalPrepare must fill _allButtons and the page index before the
        /// snapshot is copied and before PreparePage looks up the current page.
        /// </summary>
        void Start()
        {
            Fondu.color = StartColor;
            _loadingMenu = false;
            _isDisposed = false;
            _indexPage = 0;

            _allButtons = new Dictionary<Guid, int>();

            SetActiveComponents(false);
            GlobalPrepare();
            CopyActualButtonsAsStartButtons();
            PreparePage();
        }

        void Update()
        {
            if (EventSystem.current != null)
            {
                // Clearing the selection every frame means no UI element stays selected while this
                // component reads the keys itself.
                EventSystem.current.SetSelectedGameObject(null);
            }

            // Exponential ease: each frame closes a share of the remaining gap equal to 8 times
            // the frame time, about 13% at 60 fps, so the overlay fades quickly but never lands
            // exactly on EndColor.
            Fondu.color = Color.Lerp(Fondu.color, EndColor, Time.deltaTime * 8.0f);

            if (!_loadingMenu) HandleInputs();
        }

#endregion

#region Private Methods

        /// <summary>
        /// Counts the page's buttons whose position is above page*18 and at most page*18+18 (19 to
        /// 36 on page 1) and adds that count to 2. If the page is not found, the value stays at 2.
        /// </summary>
        private void CalculateMaximumSiblingIndex()
        {
            _maximalSiblingIndex = MINIMAL_SIBLING;

            var allButtonsIds = new List<Guid>();
            foreach (KeyValuePair<Guid, int> pair in _allButtons)
            {
                if (pair.Value > (_indexPage * ELEMENTS_PER_PAGE) && pair.Value <= ((_indexPage * ELEMENTS_PER_PAGE) + ELEMENTS_PER_PAGE))
                {
                    allButtonsIds.Add(pair.Key);
                }
            }

            Page actualPage = GetCurrentPage();
            if (actualPage == null)
            {
                Debug.LogError("Failed to retrieve page");
                return;
            }

            foreach (ActorButtonComponent component in actualPage.ActorButtons)
            {
                if (component.Button != null && allButtonsIds.Contains(component.Button.Id))
                {
                    _maximalSiblingIndex++;
                }
            }
        }

        /// <summary>
        /// Copies the values into a new dictionary, so later edits to _allButtons leave the
        /// snapshot unchanged.
        /// </summary>
        private void CopyActualButtonsAsStartButtons()
        {
            _startButtons = new Dictionary<Guid, int>();
            foreach (KeyValuePair<Guid, int> pair in _allButtons)
            {
                _startButtons.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Applies _allButtons to the page's transforms, then reads the category's real sibling
        /// index back. This keeps _currentSiblingIndex in step with the hierarchy, and it needs
        /// _targetCategory set by PreparePage.
        /// </summary>
        private void UpdateSiblingIndexes()
        {
            Page page = GetCurrentPage();
            if (page == null) return;

            foreach (ActorButtonComponent component in page.ActorButtons)
            {
                if (component.Button == null) continue;

                component.transform.SetSiblingIndex(GetSiblingIndexFromBasePosition(component.Button.Id));

                if (component.Button.Id == CategorySource.Id) _currentSiblingIndex = _targetCategory.GetSiblingIndex();
            }
        }

        /// <summary>
        /// Maps a menu position to a sibling index on the current page as position - 18*page + 2;
        /// for example, position 20 on page 1 gives 4. An unknown id is logged and gives -1.
        /// </summary>
        private int GetSiblingIndexFromBasePosition(Guid id)
        {
            if (!_allButtons.ContainsKey(id))
            {
                Debug.LogError("Failed to retrieve Button (" + id + ") position");
                return -1;
            }

            return (_allButtons[id] - ELEMENTS_PER_PAGE * _indexPage) + 2;
        }

        /// <summary>
        /// Inverse mapping, 18*page + sibling - 2: sibling 4 on page 1 gives 20. Siblings below 2
        /// or past the page give positions on the neighbouring pages, and the arrow handlers rely
        /// on that.
        /// </summary>
        private int GetBasePositionFromSiblingIndex(int value)
        {
            return (ELEMENTS_PER_PAGE * _indexPage) + (value - 2);
        }

        /// <summary>
        /// One key per frame, in priority order. Cancel closes without saving, Submit saves, left
        /// and right move one slot, and up and down move six slots. After each move the page is
        /// reordered and the arrows refreshed.
        /// </summary>
        private void HandleInputs()
        {
            if (Input.GetButtonDown("Cancel"))
            {
                Destroy(gameObject);
                return;
            }

            if (Input.GetButtonDown("Submit"))
            {
                ValidateChanges();
                return;
            }

            if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                TheCategoryWantsToGoRight();
                UpdateSiblingIndexes();
                UpdateArrowsVisualisers();
                return;
            }

            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                TheCategoryWantsToGoLeft();
                UpdateSiblingIndexes();
                UpdateArrowsVisualisers();
                return;
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                TheCategoryWantsToGoLeft(6);
                UpdateSiblingIndexes();
                UpdateArrowsVisualisers();
                return;
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                TheCategoryWantsToGoRight(6);
                UpdateSiblingIndexes();
                UpdateArrowsVisualisers();
                return;
            }
        }

        public void ValidateChanges()
        {
            // Re-applies the category's current position before the diff, so the snapshot
            // comparison sees the final state.
            SetNewBasePosition(_categoryBasePosition);

            var movings = new List<MoveCategory>();
            foreach (KeyValuePair<Guid, int> pair in _allButtons)
            {
                // Only ids present in the snapshot whose position changed are sent; untouched
                // buttons are left out.
                if (_startButtons.ContainsKey(pair.Key) && _startButtons[pair.Key] != pair.Value)
                {
                    movings.Add(new MoveCategory { Id = pair.Key, Position = pair.Value });
                }
            }
            StartCoroutine(ValidateProcess(movings.ToArray()));
        }

        private IEnumerator ValidateProcess(MoveCategory[] list)
        {
            MoveCategoryResult moveCategoriesResults = null;

            // Waits for the server call; the callback stores the result, which picks the
            // notification. The popup closes either way.
            yield return StartCoroutine(ZappitiClient.MoveCategories(list, (result) => { moveCategoriesResults = result; }));

            if (moveCategoriesResults.ErrorCode == ErrorCode.Success)
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Category.MovesCompleted"), NotificationType.Information);
            }
            else
            {
                NotifierHelper.Show(LocalizationComponent.TranslateText("Category.FailedToMove"), NotificationType.Error);
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// When the destination passes the last slot, the category moves to the mapped position on
        /// the next page and the page reloads; on the last page the key does nothing. Example: on
        /// page 0 with a maximum of 19, sibling 20 maps to position 18, which is sibling 2 on page
        /// 1.
        /// </summary>
        private void TheCategoryWantsToGoRight(int value = 1)
        {
            int destination = (_currentSiblingIndex + value);
            if (destination > _maximalSiblingIndex)
            {
                if (_indexPage < (_pageCount - 1))
                {
                    // The position must be computed before _indexPage changes, because the
                    // conversion uses the current page.
                    SetNewBasePosition(GetBasePositionFromSiblingIndex(destination));

                    _indexPage++;
                    StartCoroutine(InjectDataAndReloadMenus());
                }
            }
            else
            {
                SetNewBasePosition(GetBasePositionFromSiblingIndex(destination));
            }
        }

        /// <summary>
        /// Mirror of the right move: below sibling 2 the category goes to the previous page unless
        /// it is already on the first page. Example: up (6) from sibling 4 on page 1 gives -2, so
        /// the position is 18 + (-2 - 2) = 14 on page 0.
        /// </summary>
        private void TheCategoryWantsToGoLeft(int value = 1)
        {
            int destination = (_currentSiblingIndex - value);
            if (destination < MINIMAL_SIBLING)
            {
                if (_indexPage > 0)
                {
                    SetNewBasePosition(GetBasePositionFromSiblingIndex(destination));

                    _indexPage--;
                    StartCoroutine(InjectDataAndReloadMenus());
                }
            }
            else
            {
                SetNewBasePosition(GetBasePositionFromSiblingIndex(destination));
            }
        }

        private IEnumerator InjectDataAndReloadMenus()
        {
            // Input stays blocked for the whole reload. Old decorations are removed first, the
            // menu is rebuilt from _allButtons so the category appears on its new page, and
            // PreparePage runs only after the refresh has finished.
            _loadingMenu = true;

            PurgeWiggleWiggle();
            ZappitiController.Instance.LastMenuComponent.UpdateMenuFromData(_allButtons);
            yield return StartCoroutine(ZappitiController.Instance.LastMenuComponent.GetComponent<PageMenuComponent>().ForceRefreshNextPage(_indexPage));
            PreparePage();

            _loadingMenu = false;
        }

        /// <summary>
        /// Clamps to the last position, then shifts each other button between the old and new
        /// positions one step toward the old one, and finally stores the destination for the
        /// category. Example: moving from 3 to 5 sends 4 to 3 and 5 to 4.
        /// </summary>
        private void SetNewBasePosition(int destination)
        {
            if (destination >= _allButtons.Count) destination = (_allButtons.Count - 1);

            if (_categoryBasePosition < destination)
            {
                // Ascending order means a button just moved to i - 1 is never matched again at a
                // later i; a descending loop could find it twice.
                for (int i = _categoryBasePosition; i <= destination; i++)
                {
                    MoveBasePosition(i, i - 1);
                }
            }
            else
            {
                // Descending here for the same reason when moving toward the start.
                for (int i = _categoryBasePosition; i >= destination; i--)
                {
                    MoveBasePosition(i, i + 1);
                }
            }

            _allButtons[CategorySource.Id] = _categoryBasePosition = destination;
        }

        /// <summary>
        /// Moves only the first non-category button found at oldValue, so positions are expected to
        /// be unique.
        /// </summary>
        private void MoveBasePosition(int oldValue, int newValue)
        {
            foreach (KeyValuePair<Guid, int> pair in _allButtons)
            {
                if (pair.Value == oldValue && pair.Key != CategorySource.Id)
                {
                    _allButtons[pair.Key] = newValue;
                    return;
                }
            }
        }

        /// <summary>
        /// Shows all four arrows, then hides those that would do nothing. On the first page, left
        /// is hidden at sibling 2 and up within siblings 2 to 7. On the last page, right is hidden
        /// at the maximum and down within the last six slots. A single page can hide all four.
        /// </summary>
        private void UpdateArrowsVisualisers()
        {
            if (_selector == null) return;

            var visualisers = _selector.GetComponent<CategoryPlacerButtonTargetEffect>();
            var arrowsAll = new GameObject[] { visualisers.LeftArrow, visualisers.UpArrow, visualisers.DownArrow, visualisers.RightArrow };
            foreach (GameObject arrowObject in arrowsAll)
            {
                arrowObject.GetComponent<Image>().enabled = true;
            }

            if (_indexPage == 0)
            {
                if (_currentSiblingIndex == MINIMAL_SIBLING) _selector.GetComponent<CategoryPlacerButtonTargetEffect>().LeftArrow.GetComponent<Image>().enabled = false;
                if (_currentSiblingIndex <= (MINIMAL_SIBLING + 5)) _selector.GetComponent<CategoryPlacerButtonTargetEffect>().UpArrow.GetComponent<Image>().enabled = false;
            }

            if (_indexPage == (_pageCount - 1))
            {
                if (_currentSiblingIndex == _maximalSiblingIndex) _selector.GetComponent<CategoryPlacerButtonTargetEffect>().RightArrow.GetComponent<Image>().enabled = false;
                if (_currentSiblingIndex >= (_maximalSiblingIndex - 5)) _selector.GetComponent<CategoryPlacerButtonTargetEffect>().DownArrow.GetComponent<Image>().enabled = false;
            }
        }

        /// <summary>
        /// Called with false in Start and true in OnDestroy, so navigation, menu and top bar stay
        /// inert only while the popup exists.
        /// </summary>
        private void SetActiveComponents(bool activate)
        {
            RootController.Instance.GetComponent<NavigationController>().enabled = activate;
            RootController.Instance.enabled = activate;

            if (RootController.Instance.MenuBar != null)
            {
                RootController.Instance.MenuBar.enabled = activate;
            }

            if (StandaloneTopBarComponent.Instance != null)
            {
                StandaloneTopBarComponent.Instance.gameObject.SetActive(activate);
            }

            ZappitiController.Instance.LastMenuComponent.GetComponent<EventTrigger>().enabled = activate;
        }

        private void GlobalPrepare()
        {
            _indexPage = ZappitiController.Instance.LastMenuComponent.GetComponent<PageMenuComponent>().GetCurrentPageIndex();
            PrepareAllButtons();
            // Ceiling division: 37 buttons give (37 + 17) / 18 = 3 pages.
            _pageCount = (_allButtons.Count + ELEMENTS_PER_PAGE - 1) / ELEMENTS_PER_PAGE;
        }

        /// <summary>
        /// Only buttons whose Picture child is active are touched. The category gets the highlight
        /// prefab and becomes _targetCategory, the others get a CategoryPlacerButtonEffect, and all
        /// of them have their UI Button disabled so clicks do nothing during placement.
        /// </summary>
        private void PreparePage()
        {
            CalculateMaximumSiblingIndex();

            Page actualPage = GetCurrentPage();
            foreach (ActorButtonComponent component in actualPage.ActorButtons)
            {
                if (component.Button != null && component.transform.Find("Picture").gameObject.activeSelf)
                {
                    if (component.Button.Id != CategorySource.Id)
                    {
                        component.gameObject.AddComponent<CategoryPlacerButtonEffect>();
                    }
                    else
                    {
                        _targetCategory = component.transform;
                        _selector = Instantiate(Resources.Load("Prefabs/Buttons/CategoryButtonTargetEffect"), component.transform) as GameObject;
                        _selector.transform.localPosition = Vector3.zero;
                        _selector.transform.localScale = Vector3.one;
                    }

                    component.gameObject.GetComponent<UnityEngine.UI.Button>().enabled = false;
                }
            }

            UpdateSiblingIndexes();
            UpdateArrowsVisualisers();
        }

        /// <summary>
        /// Returns the last page whose index matches, or null when none does.
        /// </summary>
        private Page GetCurrentPage()
        {
            Page result = null;
            List<Page> pages = ZappitiController.Instance.LastMenuComponent.GetAllPages();
            foreach (Page page in pages)
            {
                if (page.PageIndex == _indexPage) result = page;
            }

            return result;
        }

        /// <summary>
        /// Positions are indexes in the menu's button array, so the first button is position 0.
        /// </summary>
        private void PrepareAllButtons()
        {
            Button[] buttons = ZappitiController.Instance.LastMenuComponent.Menu.Buttons;
            for (int i = 0; i < buttons.Length; i++)
            {
                AddThisButtonToDictionnary(i, buttons[i].Id);
                if (buttons[i].Id == CategorySource.Id) _categoryBasePosition = i;
            }
        }

        /// <summary>
        /// Undoes PreparePage on every page: destroys the highlight, re-enables each UI Button and
        /// ends placement on any button effect.
        /// </summary>
        private void PurgeWiggleWiggle()
        {
            if (_selector != null) Destroy(_selector);

            List<Page> pages = ZappitiController.Instance.LastMenuComponent.GetAllPages();
            foreach (Page page in pages)
            {
                foreach (ActorButtonComponent component in page.ActorButtons)
                {
                    Component button = component;
                    button.gameObject.GetComponent<UnityEngine.UI.Button>().enabled = true;

                    CategoryPlacerButtonEffect effect = button.GetComponent<CategoryPlacerButtonEffect>();
                    if (effect == null) continue;

                    effect.PlacementTerminated();
                }
            }
        }

        private void AddThisButtonToDictionnary(int index, Guid target)
        {
            // A repeated id keeps the later index instead of throwing.
            if (_allButtons.ContainsKey(target))
            {
                _allButtons[target] = index;
                return;
            }
           
            _allButtons.Add(target, index);
        }

        /// <summary>
        /// Lets a caller coroutine yield until the popup is destroyed, checking once per frame.
        /// </summary>
        public IEnumerator WaitForClose()
        {
            while (!_isDisposed)
            {
                yield return null;
            }
        }

        void OnDestroy()
        {
            PurgeWiggleWiggle();
            SetActiveComponents(true);
            _isDisposed = true;
        }

#endregion
    }
}
