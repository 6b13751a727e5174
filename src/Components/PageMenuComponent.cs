/*
 * Shows a menu's buttons as a grid split into pages, and moves between pages with an animation.
 * InitMenu reads the theme settings, starts the background, then InstanciateButtonsCoroutine picks
 * a starting page and calls ShowPage. ShowPage works out which button to select, fills the hidden
 * Page object through InstanciatePage, and swaps it with the visible one. With more than one page,
 * two Page objects are built and then refilled in turn: one is shown while the other holds the
 * page predicted from the navigation direction. Poster downloads are queued as enumerators and
 * started from Update while no page is animating. Keys, remote page buttons, drag and scroll all
 * go through ShowPage, which ignores calls while another one is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.PageDisplayer;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Button = Renvetec.Api.Common.Button;
using NotificationType = Assets.Scripts.Business.NotificationType;
using ImageHelpers = Assets.Scripts.Helpers.ImageHelpers;

namespace Assets.Scripts.Components
{
    public class PageMenuComponent : MenuComponent
    {
        /// <summary>
        /// Slot in _pages of the page on screen (0 or 1), or -1 before the first ShowPage and after
        /// PrepareMenuForReInstanciate.
        /// </summary>
        private int _currVisible = -1;

        /// <summary>
        /// How many buttons does the page menu have in each row hather in reality
        /// </summary>
        private int _realColumncount;

        /// <summary>
        /// How many buttons does the page menu have in each column hather in reality
        /// </summary>
        private int _realRowcount;

        /// <summary>
        /// Zero-based page number within CurrentOrdering, not a slot in _pages.
        /// </summary>
        private int _currentPage;

        /// <summary>
        /// Kept so that InstanciateButtonsCoroutine can stop a ShowPage that is still running
        /// before it starts a new one.
        /// </summary>
        private Coroutine _showPageCoroutine;

        /// <summary>
        /// Page objects created by InstanciateEmptyPage; once two exist, InstanciatePage refills
        /// them with ReLoadPage instead of creating more.
        /// </summary>
        private List<Page> _pages;

        /// <summary>
        /// This variable indicated whether or not we display this menu page.
        /// </summary>
        public bool IsActive = true;

        /// <summary>
        /// Page counter display; it is shown only when there is more than one page.
        /// </summary>
        public PageDisplayerComponent PageDisplayer;

        /// <summary>
        /// Set for the whole run of ShowPage. ShowPage and every navigation method return at once
        /// while it is true.
        /// </summary>
        private bool _isShowingPage;

        /// <summary>
        /// Recomputed on each ShowPage as the ceiling of the button count divided by
        /// ColCount*RowCount, e.g. 25 buttons in a 4x3 grid give 3 pages.
        /// </summary>
        private int _totalPage;

        /// <summary>
        /// Poster-loading enumerators waiting to run. Update pops them, so the most recently pushed
        /// one starts first.
        /// </summary>
        private Stack<IEnumerator> _currentDownloadsAsked;

        /// <summary>
        /// Number of PlayEnumerator coroutines in progress; Update starts a new one only while this
        /// is below four, and PlayEnumerator decrements it when it ends.
        /// </summary>
        private int _runningDownRequest;

        /// <summary>
        /// Direction of the last page change, set in ShowPage; InstanciatePage uses it to choose
        /// which neighbour page to preload.
        /// </summary>
        private CurrentNavigationBehaviour _currentNavigationBehaviour = CurrentNavigationBehaviour.Undecided;

        /// <summary>
        /// This value is set to -1 when invalid and as such indicate the index of the page that we preloaded. We use this property
        /// to determine wether or not we should reload the page.
        /// </summary>
        private int _preloadedPage = -1;

        /// <summary>
        /// Given the main camera in InitMenu so the canvas renders with it.
        /// </summary>
        public Canvas canvas;

        /// <summary>
        /// Instantiated once per Page object; its root must carry a Page component.
        /// </summary>
        public GameObject ContainerPrefab;

        /// <summary>
        /// True only for the Games menu; ApplyBackgroundCoroutine then sets OverlayImage on the
        /// overlay manager instead of clearing it.
        /// </summary>
        private bool _synoDegrad;

        /// <summary>
        /// The slot that is not on screen. -1 maps to 0, so the first page shown goes into slot 0
        /// and later swaps alternate 1, 0, 1.
        /// </summary>
        private int CurrNotVisible
        {
            get { return _currVisible == 0 ? 1 : 0; }
        }

        private void Start()
        {
            // InitMenu yields while buttons are built, so it must run as a coroutine.
            StartCoroutine(InitMenu());
        }

        protected override IEnumerator InitMenu()
        {
            // Evaluated before anything else so that ApplyBackgroundCoroutine, started below,
            // knows whether to show the overlay.
            _synoDegrad = Menu.Code == MenuCode.Games;

            View.OnPlay.AddListener(OnPlayPressedControl);

            // IsReady stays false while the pages are built; Reload does nothing until it becomes
            // true again.
            this.IsReady = false;
            this.canvas.worldCamera = RootController.Instance.MainCamera;
            // Created before the first yield so that Update, which runs after Start, finds the
            // stack already in place.
            this._currentDownloadsAsked = new Stack<IEnumerator>();
            this.IsEmpty.SetActive(false);
            this._pages = new List<Page>();
            this.PageDisplayer.gameObject.SetActive(false);

            // When no theme settings match this menu, GetMenuSettings has already logged it and
            // called OnFadeIn, so InitMenu simply stops.
            GetMenuSettings();
            if (this._menuSettings == null)
                yield break;
            // Runs alongside button creation; it is not waited on.
            StartCoroutine(ApplyBackgroundCoroutine());

            // A menu without a Buttons array is marked ready at once and shows the empty indicator
            // with no active stages.
            if (Menu.Buttons == null)
            {
                this.IsReady = true;
                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(null);
                this.IsEmpty.SetActive(true);
                yield break;
            }

            yield return StartCoroutine(InstanciateButtonsCoroutine());

            this.IsReady = true;
        }

        /// <summary>
        /// Sets the page number first, then rebuilds. Because the rebuild runs with _isReload set,
        /// ShowPage clamps this number to the last existing page.
        /// </summary>
        public IEnumerator ForceRefreshNextPage(int indexPage)
        {
            _currentPage = indexPage;

            yield return StartCoroutine(ReInstanciateButtons());
            // ReInstanciateButtons starts the rebuild without waiting for it;
            // InstanciateButtonsCoroutine clears _isReload only when it is done, so this wait
            // covers the rebuild.
            yield return new WaitWhile(() => _isReload);
        }

        private void GetMenuSettings()
        {
            if (Menu == null)
            {
                OnFadeIn();
            }

            if (ZappitiBusiness.Instance.ThemeSettings != null)
            {
                // SingleOrDefault gives null when no entry matches and throws when several entries
                // share the menu code.
                this._menuSettings =
                    ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(
                        k => k.MenuCode == Menu.Code);
            }

            // A matching entry without page settings gets a default PageMenuSettings, so later
            // reads of ColCount, RowCount and Margin have an object to read.
            if (this._menuSettings != null && this._menuSettings.PageMenuSettings == null)
            {
                this._menuSettings.PageMenuSettings = new PageMenuSettings();
            }

            if (this._menuSettings == null)
            {
                Debug.LogError("Unable to find ThemeSetting for Menu.Code = '" + Menu.Code + "'");
                OnFadeIn();
            }
        }

        // Update is called once per frame
        private void Update()
        {
            // We check whether there is an element to display
            // Otherwise (when We previously launched a coroutine to display an element, but it has not been displayed yet), we keep waiting 
            if (_currentDownloadsAsked.Count > 0
                && _runningDownRequest < 4
                && MenuReady())
            {
                // At most one queued download starts per frame, and only while fewer than four are
                // running and no page is animating.
                StartCoroutine(PlayEnumerator(this._currentDownloadsAsked.Pop()));
                _runningDownRequest++;
                // Checked after the pop, so it also fires when the queue becomes empty. For
                // example, with 13 queued, the first pop leaves 12 and unloads unused assets, and
                // the last pop leaves 0 and unloads again.
                if (_currentDownloadsAsked.Count % 12 == 0)
                {
                    RootController.Instance.UnloadUnusedAssets();
                }
            }

            // Page keys are read every frame, whether or not downloads are pending.
            DetectDigitPress();
        }

        private void DetectDigitPress()
        {
            // Page keys do nothing with a single page or when another view has navigation focus.
            if (_totalPage <= 1 || !NavigationController.Instance.HasFocus(View))
            {
                return;
            }

            if (Input.GetKeyDown(KeyCode.V))
            {
                // V and B keep the selected slot (samePosition), capped to the button count on the
                // target page.
                GoToNextPage(true);
                return;
            }

            if (Input.GetKeyDown(KeyCode.B))
            {
                GoToPreviousPage(true);
                return;
            }

            CheckPercentKey();
        }

        private void CheckPercentKey()
        {
            // GetPercentValue returns -1 when no digit was released, and GoToPercent then returns
            // without effect.
            var value = GetPercentValue();
            GoToPercent(value);
        }

        private int GetPercentValue()
        {
            // Each digit key maps to ten times its value as a percentage. The checks run in order,
            // so if several digits are released in the same frame, the lowest digit wins.
            if (Input.GetButtonUp(InputEnum.key_0.ToString()))
            {
                return 0;
            }

            if (Input.GetButtonUp(InputEnum.key_1.ToString()))
            {
                return 10;
            }

            if (Input.GetButtonUp(InputEnum.key_2.ToString()))
            {
                return 20;
            }

            if (Input.GetButtonUp(InputEnum.key_3.ToString()))
            {
                return 30;
            }

            if (Input.GetButtonUp(InputEnum.key_4.ToString()))
            {
                return 40;
            }

            if (Input.GetButtonUp(InputEnum.key_5.ToString()))
            {
                return 50;
            }

            if (Input.GetButtonUp(InputEnum.key_6.ToString()))
            {
                return 60;
            }

            if (Input.GetButtonUp(InputEnum.key_7.ToString()))
            {
                return 70;
            }

            if (Input.GetButtonUp(InputEnum.key_8.ToString()))
            {
                return 80;
            }

            if (Input.GetButtonUp(InputEnum.key_9.ToString()))
            {
                return 90;
            }

            return -1;
        }

        private void GoToPercent(int porcentTarget)
        {
            if (porcentTarget == -1)
            {
                return;
            }

            // Integer arithmetic rounds down. For example, key 3 with 7 pages gives 30*7/100 = 2,
            // the third page. Since the percentage is at most 90, the target is always below
            // _totalPage.
            var target = porcentTarget * _totalPage / 100;
            // Nothing happens if the target is already on screen, the view lacks focus, or a page
            // change is running; the direction follows whether the target is ahead of or behind
            // the current page.
            if (target >= 0 && (target != _currentPage && NavigationController.Instance.HasFocus(this.View)) && !_isShowingPage)
            {
                _showPageCoroutine = StartCoroutine(ShowPage(target, target > _currentPage ? AnimationDirection.OnDown : AnimationDirection.OnUp, true));
                // The message shows the percentage that was pressed, not the page number.
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.GotoPage"), porcentTarget), NotificationType.Information);
            }
        }

        /// <summary>
        /// This function is used to run a coroutine returning IEnumerator
        /// </summary>
        /// <returns>The enumerator.</returns>
        /// <param name="methodToCoroutine">Method to coroutine.</param>
        private IEnumerator PlayEnumerator(IEnumerator methodToCoroutine)
        {
            // isEnded is used to know if the call of our method to coroutine was successful. 
            // Theoritically, if not, then we stop the coroutine.
            using (new LoadingItem())
            {
                // Steps the wrapped enumerator by hand instead of handing it to StartCoroutine.
                // Current is never inspected, so the enumerator advances at most one step per
                // frame, and only in frames where no page is animating.
                var isEnded = methodToCoroutine.MoveNext();
                while (isEnded)
                {
                    if (MenuReady())
                    {
                        isEnded = methodToCoroutine.MoveNext();
                    }

                    yield return null;
                }

                // Frees a slot so that Update can start the next queued download.
                this._runningDownRequest--;
            }
        }

        /// <summary>
        /// Centres the page and sizes its GridLayoutGroup to fit the buttons of one page, while
        /// storing the real grid size in _realColumncount and _realRowcount.
        /// </summary>
        private void ApplyThemeSettings(Page page)
        {
            // Center the page
            RectTransform rTrans = page.gameObject.transform as RectTransform;
            // Anchors and pivot at the centre with a zero offset keep the page centred on its
            // parent, whatever the prefab had.
            rTrans.anchorMin = new Vector2(.5F, .5F);
            rTrans.anchorMax = new Vector2(.5F, .5F);
            rTrans.pivot = new Vector2(.5F, .5F);
            rTrans.anchoredPosition = new Vector2();

            // Caps the count at one page. For example, 5 buttons in a 4x3 grid give 4 real columns
            // and ceil(5/4) = 2 real rows, while 3 buttons give 3 columns and 1 row. With more
            // buttons than fit on one page, the real size equals the wanted size.
            var buttonsCount = Math.Min(Menu.Buttons.Length, _menuSettings.PageMenuSettings.ColCount * (_menuSettings.PageMenuSettings.RowCount));
            var wantedColumncount = this._menuSettings.PageMenuSettings.ColCount;
            var wantedRowcount = this._menuSettings.PageMenuSettings.RowCount;
            _realColumncount = Math.Min(buttonsCount, wantedColumncount);
            _realRowcount = Mathf.CeilToInt((float)buttonsCount / wantedColumncount);

            if (_realColumncount < wantedColumncount)
            {
                wantedColumncount = _realColumncount;
            }

            if (_realRowcount < wantedRowcount)
            {
                wantedRowcount = _realRowcount;
            }

            page.GridLayoutGroup.cellSize = new Vector2(_menuSettings.ButtonWidth, _menuSettings.ButtonHeight);
            // Spacing is chosen so that the distance from one cell to the next equals the zoomed
            // size plus both margins. For example, width 200, ZoomUnselected 1.1 and margins 10
            // and 10 give a spacing of 220 + 20 - 200 = 40, so cells start 240 apart.
            page.GridLayoutGroup.spacing = new Vector2(
                (_menuSettings.ButtonWidth * _menuSettings.ZoomUnselected)
                + _menuSettings.PageMenuSettings.Margin.Left + _menuSettings.PageMenuSettings.Margin.Right - _menuSettings.ButtonWidth,
                (_menuSettings.ButtonHeight * _menuSettings.ZoomUnselected)
                + _menuSettings.PageMenuSettings.Margin.Top + _menuSettings.PageMenuSettings.Margin.Bottom - _menuSettings.ButtonHeight);

            // Fixing the constraint count to the real column count makes a short single-page menu
            // only as wide as its buttons.
            page.GridLayoutGroup.constraintCount = wantedColumncount;
            // Only "Bottom" changes the layout here, by setting bottom padding. ElementsToSkip
            // adds the matching filler slots on page 0.
            switch (_menuSettings.PageMenuSettings.VerticalAlignment)
            {
                case "Center":
                    break;
                case "Bottom":
                    page.GridLayoutGroup.padding.bottom = (int)_menuSettings.PageMenuSettings.Padding.Bottom;
                    break;
                default:
                    break;
            }
        }

        public IEnumerator ApplyBackgroundCoroutine()
        {
            // Runs on each call, so the overlay is either set or cleared every time this menu
            // fades in.
            ZappitiController.Instance.OverlayManager.SetImage(_synoDegrad ? OverlayImage.name : null, _synoDegrad ? OverlayImage : null);
            // A background already loaded by an earlier call is reused without lookup. It is
            // applied only when this menu is ZappitiController's LastMenuComponent.
            if (BackgroundTexture != null)
            {
                if (ZappitiController.Instance.LastMenuComponent == this)
                {
                    ZappitiController.Instance.BackgroundManager.SetImage(BackgroundTexture.name, BackgroundTexture);
                }
                OnFadeIn();
                yield break;
            }

            string background = GetBackgroundVariation(this._menuSettings.Background);
            // A background set on the menu itself overrides the theme's background variation.
            if (!string.IsNullOrEmpty(Menu.Background))
            {
                background = Menu.Background;
            }
            // Looked up in the shared sprite buffer first, keyed by name and 1920x1080 size; a
            // download is started only on a miss.
            Sprite backgroundSprite = ZappitiController.Instance.GetSpriteFromBuffer(background, 1920, 1080);
            if (backgroundSprite == null)
            {
                yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(background,
                PictureTypeEnum.Background,
                1920,
                1080,
                result =>
                    {
                        // The callback writes the captured local, so after the yield the local
                        // holds the downloaded sprite or is still null.
                        backgroundSprite = result;
                    },
                true));
            }

            if (backgroundSprite != null)
            {
                // Stored in the buffer and on this component so that later calls skip the
                // download.
                ZappitiController.Instance.AddSpriteToBuffer(background, backgroundSprite, 1920, 1080);

                this.BackgroundTexture = backgroundSprite;
                if (ZappitiController.Instance.LastMenuComponent == this)
                {
                    ZappitiController.Instance.BackgroundManager.SetImage(background, backgroundSprite);
                }
            }

            // Both paths end with OnFadeIn, whether or not a background sprite was found.
            OnFadeIn();
        }

        private IEnumerator InstanciateButtonsCoroutine(bool reload = false)
        {
            // A ShowPage that was interrupted would leave _isShowingPage set, and every later
            // ShowPage would then exit at once; stopping it also resets the flag.
            if (_isShowingPage && _showPageCoroutine != null)
            {
                StopCoroutine(_showPageCoroutine);
                _isShowingPage = false;
            }

            // Unlike InitMenu, this path also returns to the previous menu, because the buttons
            // disappeared after the menu had been shown.
            if (Menu.Buttons == null)
            {
                this.IsReady = true;

                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(null);
                this.IsEmpty.SetActive(true);
                ZappitiController.Instance.GoToPreviousMenu();
                yield break;
            }

            // CurrentOrdering is read only after SortButtons has run, and every page slice below
            // is taken from it.
            SortButtons();

            var buttons = CurrentOrdering.Any();

            // An ordering with no buttons shows the empty indicator and clears the active stages.
            this.IsEmpty.SetActive(!buttons);

            if (!buttons)
            {
                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(null);
                yield break;
            }

            // A reload keeps _currentPage; ShowPage clamps it when the list has shrunk. With
            // _isReload set, the page swaps without animation.
            if (reload)
            {
                //We want to reload the last page we visited. Usually because we changed : the sorted or the ordering
                yield return _showPageCoroutine = StartCoroutine(ShowPage(_currentPage,
                    _isReload ? AnimationDirection.None : AnimationDirection.OnDown,
                    false));
            }
            else
            {
                //We don't want to visit the next page
                //This functions is either called from OnFadeinCompleted()
                //Or from SortUpdate
                var selectedItemIndex = CurrentOrdering.FindIndex(k => (k.Type == ButtonType.Play
                    || k.Type == ButtonType.Folder)
                    && (k.SeenState != SeenState.Seen));
                // When every Play and Folder button has been seen, or none exist, the first button
                // is used.
                if (selectedItemIndex < 0)
                {
                    selectedItemIndex = 0;
                }

                //Used to calcul the re-position of the index since it indicates absolute position
                var itemsPerPage = _menuSettings.PageMenuSettings.ColCount * _menuSettings.PageMenuSettings.RowCount;
                // Converts the absolute index into a page number. For example, the first unseen
                // button at index 17 in a 4x3 grid gives page 17/12 = 1 and slot 17%12 = 5.
                _currentPage = selectedItemIndex / itemsPerPage;

                yield return _showPageCoroutine = StartCoroutine(ShowPage(_currentPage,
                    _isReload ? AnimationDirection.None : AnimationDirection.OnDown,
                    false));

                // Runs after ShowPage has finished, when _currVisible already points to the slot
                // just shown, so the slot from the example above is stored on that page.
                _pages[this._currVisible].ButtonIndexToSelect = selectedItemIndex % itemsPerPage;
            }

            // Clearing the flag here ends the wait in ForceRefreshNextPage; SetActiveMenus is then
            // called without a menu index.
            if (_isReload)
            {
                _isReload = false;
                ZappitiController.Instance.SetActiveMenus();
            }
        }

        public IEnumerator ShowPage(int page, AnimationDirection direction, bool samePosition = false)
        {
            // Overlapping calls are dropped rather than queued.
            if (_isShowingPage)
            {
                yield break;
            }

            this._isShowingPage = true;

            // Proceeds when fewer than two Page objects exist or the visible page reports
            // IsLoaded. Otherwise the call does nothing but clear _isShowingPage at the end. With
            // fewer than two pages, the IsLoaded check is never evaluated.
            if (this._pages.Count < 2 || this._pages[_currVisible].IsLoaded)
            {
                // Recomputed here so that sorting or a changed button list is reflected in the
                // page count.
                this._totalPage = (int)Math.Ceiling((double)this.CurrentOrdering.Count() / (this._menuSettings.PageMenuSettings.ColCount * this._menuSettings.PageMenuSettings.RowCount));

                int previousIndex = 0;
                int newIndex = 0;

                if (this._isReload)
                {
                    // During a reload, the requested page is replaced by the current one clamped
                    // to the last page. For example, a list shrinking from 5 pages to 3 while page
                    // 4 is shown moves to page 2.
                    page = Math.Min(_currentPage, _totalPage - 1);
                }

                using (new LoadingItem())
                {
                    //Calculs to determine where we will jump in the next page
                    if (this._pages.Count >= 1)
                    {
                        // Highest slot index that holds a button on the target page. For the last
                        // page it comes from the remainder: 30 buttons in a 4x3 grid leave 6, so
                        // slot 5. A non-negative result is forced by Math.Max.
                        var maxButtonNumberInNeighbourPage = 0;

                        if (page != _totalPage - 1)
                        {
                            maxButtonNumberInNeighbourPage = Math.Max(_realColumncount * _realRowcount - 1, 0);
                        }
                        else
                        {
                            maxButtonNumberInNeighbourPage = Math.Max(CurrentOrdering.Count % (_realColumncount * _realRowcount) - 1, 0);
                        }

                        // Only keyboard or remote selection is carried over; in mouse mode
                        // previousIndex stays 0.
                        if (!RootController.Instance.IsMouseEnabled)
                        {
                            previousIndex = _pages[this._currVisible].ActorButtons.IndexOf(ActorButtonComponent.Selected);
                        }

                        if (samePosition)
                        {
                            // Keeps the same slot, capped to the last button on the target page.
                            newIndex = Mathf.Min(previousIndex, maxButtonNumberInNeighbourPage);
                        }
                        else
                        {
                            switch (direction)
                            {
                                case AnimationDirection.OnUp:
                                    // Moving up lands in the same column on the bottom row. For
                                    // example, slot 2 in a 4x3 grid gives 2 + 4*2 = 10.
                                    newIndex = previousIndex + (_realColumncount * (_realRowcount - 1));
                                    break;

                                case AnimationDirection.OnDown:
                                    if (page != _totalPage - 1)
                                    {
                                        // Moving down goes to the next row and wraps to the top of
                                        // the new page. For example, slot 9 in a 4x3 grid gives
                                        // (9+4)%12 = 1.
                                        newIndex = (previousIndex + _realColumncount) % (_realColumncount * _realRowcount);
                                    }
                                    else
                                    {
                                        // On the last page, the wrapped slot is capped to the last
                                        // button, because that page may be partly filled.
                                        newIndex = Mathf.Min((previousIndex + _realColumncount) % (_realColumncount * _realRowcount), maxButtonNumberInNeighbourPage);
                                    }
                                    break;

                                case AnimationDirection.OnLeft:
                                    // Arriving from the right edge of the previous page selects
                                    // its last slot; arriving from the left edge of the next page
                                    // selects slot 0.
                                    newIndex = _realColumncount * _realRowcount - 1;
                                    break;

                                case AnimationDirection.OnRight:
                                    newIndex = 0;
                                    break;

                                case AnimationDirection.None:
                                    //Keep the index the same (selected button)
                                    newIndex = previousIndex;
                                    break;
                            }
                        }
                    }

                    // Checked after the slot arithmetic, which has no effect on its own; an
                    // out-of-range page leaves _currentPage and the visible page untouched.
                    if (page < 0 || page >= _totalPage)
                    {
                        this._isShowingPage = false;
                        yield break;
                    }

                    // Compared with the old page before it is overwritten; showing the same page
                    // again counts as going down.
                    this._currentNavigationBehaviour = page >= this._currentPage
                        ? CurrentNavigationBehaviour.GoingDown
                        : CurrentNavigationBehaviour.GoingUp;
                    this._currentPage = page;

                    // Focus is taken away while the hidden page is refilled, so navigation cannot
                    // act on half-filled buttons.
                    NavigationController.Instance.TryToSetMenuFocus(null);
                    NavigationController.Instance.TryToGetFocus = false;
                    InstanciatePage(page, CurrNotVisible);

                    if (this._totalPage > 1)
                    {
                        // The display is one-based: page 0 of 3 shows 1/3.
                        this.PageDisplayer.SetTexts(page + 1, _totalPage);
                        this.PageDisplayer.transform.SetAsLastSibling();
                        this.PageDisplayer.gameObject.SetActive(true);
                    }
                    else
                    {
                        this.PageDisplayer.gameObject.SetActive(false);
                    }

                    if (ZappitiController.Instance.LastMenuComponent == this)
                    {
                        // Waits for the stage to be ready only when this menu is
                        // ZappitiController's LastMenuComponent.
                        yield return StartCoroutine(_pages[CurrNotVisible].Stage.WaitStageToBeReady());
                    }

                    // The old page fades out only once a page has been shown and both slots exist;
                    // on the first call there is nothing to fade out.
                    if (this._pages.Count > 1 && _currVisible != -1)
                    {
                        this._pages[_currVisible].FadeOut(direction);
                    }

                    this._pages[CurrNotVisible].FadeIn(direction);

                    // The swap happens after both fades start, so CurrNotVisible above still meant
                    // the incoming slot.
                    this._currVisible = CurrNotVisible;

                    // Makes sure the new slot exists before storing the computed slot on it and
                    // moving the view's selection to that button.
                    if (_pages.Count >= _currVisible + 1)
                    {
                        this._pages[_currVisible].ButtonIndexToSelect = newIndex;
                        //Selecting the new button
                        View.SelectedElement = this._pages[_currVisible].ActorButtons[newIndex].gameObject;
                    }

                }
            }

            if (_container != null)
            {
                // Keeps the container drawn above the pages that were just moved to the end of the
                // sibling list.
                this._container.transform.SetAsLastSibling();
            }

            // Cleared on every path that reaches the end, including when nothing was shown because
            // the visible page was not loaded.
            this._isShowingPage = false;
        }

        private IEnumerator WaitPageIdle(Page page)
        {
            if (page == null)
            {
                yield break;
            }

            // Polls once per frame until each actor button on the page is Idle.
            while (page.ActorButtons.Any(k => k.State != ActorButtonState.Idle))
            {
                yield return null;
            }
        }

        private void UpdateBufferRemoveStrategy()
        {
            // Maps the navigation direction to the sprite buffer's removal order: FIFO when going
            // down, LIFO when going up, and random removal while undecided.
            switch (_currentNavigationBehaviour)
            {
                case CurrentNavigationBehaviour.GoingDown:
                    ZappitiController.Instance.SetSpriteBufferStrategy(ImageHelpers.SpriteBufferRemoveStrategy.FIFO);
                    break;

                case CurrentNavigationBehaviour.GoingUp:
                    ZappitiController.Instance.SetSpriteBufferStrategy(ImageHelpers.SpriteBufferRemoveStrategy.LIFO);
                    break;
                default:
                    ZappitiController.Instance.SetSpriteBufferStrategy(ImageHelpers.SpriteBufferRemoveStrategy.RandomRemove);
                    break;
            }
        }

        /// <summary>
        /// Finds the model button showing a button with the same Id on each Page object. The inner
        /// break stops at the first match per page, so the same button on both pages is updated on
        /// each.
        /// </summary>
        public override void RefreshButton(Button button)
        {
            foreach (var page in _pages)
            {
                if (page == null)
                {
                    continue;
                }

                foreach (ModelButtonComponent modelButtonComponent in page.ModelButtons)
                {
                    if (modelButtonComponent.Button != null && modelButtonComponent.Button.Id == button.Id)
                    {
                        // Compared before FillFrom copies the new values over the old ones.
                        var needTextureUpdate = modelButtonComponent.Button.Icon != button.Icon;
                        modelButtonComponent.Button.FillFrom(button);
                        if (needTextureUpdate)
                        {
                            var sprite = ZappitiController.Instance.GetSpriteFromBuffer(modelButtonComponent.Button.Icon, _menuSettings.TextureWidth, _menuSettings.TextureHeight);
                            modelButtonComponent.SetTexture(sprite);
                            if (sprite == null)
                            {
                                // Tagged with the current page number, so LoadPoster applies the
                                // result only if that page is still current or preloaded when the
                                // download ends.
                                _currentDownloadsAsked.Push(LoadPoster(modelButtonComponent, _currentPage));
                            }
                        }

                        modelButtonComponent.Refresh();
                        break;
                    }
                }
            }
        }

        public override void RefreshPage()
        {
            ReInstanciate();
        }

        public override void RefreshButtonLayout()
        {
            // Only the page on screen gets the new layout; the preloaded page is laid out again
            // when ReLoadPage refills it.
            this.ApplyThemeSettings(_pages[_currVisible]);
        }

        public override void OnContextualSelect(ActorButtonComponent actorButtonComponent)
        {

        }

        public override StageComponent[] GetMenuStages()
        {
            // One stage per Page object, in slot order.
            return _pages.Select(page => page.Stage).ToArray();
        }

        private void InstanciatePage(int pageIndex, int targetPage)
        {
            Page pageToDisplay = null;
            Page neighbourPage = null;
            // With both Page objects in place, the target slot is refilled for display and the
            // page now visible becomes the neighbour to preload.
            if (_pages.Count == 2)
            {
                pageToDisplay = _pages[targetPage];
                neighbourPage = _pages[_currVisible];
            }

            var anticipatedPageIndex = -1;
            switch (_currentNavigationBehaviour)
            {
                case CurrentNavigationBehaviour.GoingUp:
                    // Going up preloads the page before; at page 0 it preloads page 1 instead.
                    anticipatedPageIndex = pageIndex - 1;
                    anticipatedPageIndex = anticipatedPageIndex < 0 ? 1 : anticipatedPageIndex;
                    break;

                case CurrentNavigationBehaviour.GoingDown:
                    anticipatedPageIndex = pageIndex + 1;
                    // Going down preloads the page after; on the last page it preloads the one
                    // before, e.g. page 3 of 0..4 when page 4 is shown. With a single page this
                    // gives -1. An Undecided direction also leaves -1.
                    anticipatedPageIndex = anticipatedPageIndex >= _totalPage ? _totalPage - 2 : anticipatedPageIndex;
                    break;

                case CurrentNavigationBehaviour.Undecided:
                default:
                    break;
            }

            // The first call creates the Page objects. ShowPage sets the direction before calling
            // here, so the first page normally goes down: showing page 0 of 3 also builds page 1
            // as the preloaded one.
            if (pageToDisplay == null) //Not instanciated yet
            {
                this.InstanciateEmptyPage(pageIndex);
                // InstanciateEmptyPage adds to the end of _pages, so the last entry is the page
                // just built.
                pageToDisplay = _pages.LastOrDefault();

                if (this._totalPage > 1)
                {
                    this._preloadedPage = anticipatedPageIndex;
                    this.InstanciateEmptyPage(anticipatedPageIndex);
                }
            }
            else
            {
                // The target object is refilled unless it already holds this page from preloading,
                // or a reload forces new data.
                if (this._preloadedPage != pageIndex || this._isReload)
                {
                    this.ReLoadPage(pageIndex, pageToDisplay);
                }

                // Refills the other object with the predicted page and marks it Preloading, so
                // StageReadyToRender reports false for it.
                if (anticipatedPageIndex >= 0 && anticipatedPageIndex < this._totalPage && !this._isReload)
                {
                    this._preloadedPage = anticipatedPageIndex;
                    // We preload the page we predicted in this._anticipatedPageIndex
                    // So if we change the anticipatedPage then we erase the preloaded page with new datas

                    // Sometimes, in the end, we won't need to anticipatedPage (if we get on previous one), and this is why
                    //              we keep the reference. It can even happen when there are only two pages,
                    //              so returning between page0 and page1.

                    this.ReLoadPage(anticipatedPageIndex, neighbourPage);
                    neighbourPage.State = PageState.Preloading;
                }
                else
                {
                    // No valid prediction, so the next ShowPage will not treat any page as
                    // preloaded.
                    this._preloadedPage = -1;
                }
            }

            // Runs on both branches, so the displayed page always gets its buttons activated and
            // its stage redrawn.
            this.PreparePageToBeDisplayed(pageToDisplay, pageIndex);
            RootController.Instance.UnloadUnusedAssets();
        }

        private void PreparePageToBeDisplayed(Page pageToDisplay, int pageIndex)
        {
            // Counts the buttons that belong to this page. For example, 30 buttons at 12 per page
            // give 6 on page 2, so actor buttons 0 to 5 are shown and the rest hidden.
            var buttonsInThisPage = CurrentOrdering.Skip(pageIndex * _menuSettings.PageMenuSettings.ColCount * _menuSettings.PageMenuSettings.RowCount).Take(this._menuSettings.PageMenuSettings.ColCount * this._menuSettings.PageMenuSettings.RowCount).Count();
            if (ZappitiController.Instance.LastMenuComponent == this)
            {
                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(GetMenuStages());
            }
            for (int i = 0; i < pageToDisplay.ActorButtons.Count; i++)
            {
                pageToDisplay.ActorButtons[i].SetActive(i < buttonsInThisPage);
            }

            // Marking the stage dirty makes it render the page's new content.
            pageToDisplay.Stage.SetDirty(true);
        }

        private void InstanciateEmptyPage(int pageIndex)
        {
            // Each Page object is created under the menu's container from ContainerPrefab.
            Page pageToDisplay = GUIHelper.Instanciate(ContainerPrefab, this._container).GetComponent<Page>();
            pageToDisplay.gameObject.name = "_pages" + pageIndex;
            SetPageNavigation(pageIndex, pageToDisplay);

            this.ApplyThemeSettings(pageToDisplay);

            // Sliced with the real grid size; with more than one page this equals
            // ColCount*RowCount, as ApplyThemeSettings shows.
            var buttonsInThisPage = CurrentOrdering.Skip(pageIndex * _realColumncount * _realRowcount).Take(this._realColumncount * this._realRowcount).ToArray();

            // Total number of buttons in the whole ordering, not only those on this page.
            pageToDisplay.TotalButtonsOnPages = CurrentOrdering.Count();
            pageToDisplay.Stage = GUIHelper.Instanciate(StagePrefab, ZappitiController.Instance.StageDirector.StageContainer).GetComponent<StageComponent>();
            // The stage lives under the StageDirector's container, not under the page. Its
            // callback lets it ask whether this page may render, through StageReadyToRender.
            pageToDisplay.Stage.Init(this._menuSettings, () => StageReadyToRender(pageToDisplay));
            pageToDisplay.Stage.name = $"Stage_page_{pageIndex}_id_{Menu.Id}";
            // Model buttons are created before actor buttons, and the stage then gets the actor
            // buttons as an array in page order.
            InstanciateModelButtonInStage(buttonsInThisPage, pageToDisplay, pageIndex);
            InstanciateActorButtonPage(buttonsInThisPage, pageToDisplay, pageIndex);
            pageToDisplay.Stage.ActorButtons = pageToDisplay.ActorButtons.ToArray();

            pageToDisplay.transform.SetAsLastSibling();
            this.PageDisplayer.transform.SetAsLastSibling();

            pageToDisplay.PageIndex = pageIndex;
            // Added last, which InstanciatePage relies on when it takes the last entry.
            this._pages.Add(pageToDisplay);
        }

        private bool MenuReady()
        {
            foreach (var page in this._pages)
            {
                // A single animating page blocks downloads, PlayEnumerator steps and page
                // navigation.
                if (page.State == PageState.Animating)
                {
                    return false;
                }
            }

            return true;
        }

        private bool StageReadyToRender(Page page)
        {
            // Both animating and preloading pages are kept from rendering.
            return page.State != PageState.Animating
                && page.State != PageState.Preloading;
        }

        /// <summary>
        /// This method instanciates for each data in the array a ModelButton
        /// The ModelButton is the 3D representation of the image they will be added to
        ///     the UI.StageComponent to be displayed
        /// </summary>
        /// <param name="buttonsInThisPage">
        ///     The buttons for the current page we're loading
        /// </param>
        /// <param name="page">The page we are talking about</param>
        private void InstanciateModelButtonInStage(Button[] buttonsInThisPage, Page page, int pageIndex)
        {
            // Model buttons are created as children of the page's stage object, one per button in
            // the slice.
            bool hasButtons = false;
            GameObject top = page.Stage.gameObject;
            GameObject buttonPrefab = GUIHelper.GetThemedPrefab(_menuSettings.ButtonPrefabName);
            Stack<IEnumerator> stackCallsAsync = new Stack<IEnumerator>();

            foreach (var element in buttonsInThisPage)
            {
                if (buttonPrefab == null)
                {
                    Debug.LogError("Missing prefab: " + _menuSettings.ButtonPrefabName + "Button");
                }

                GameObject newObject = GUIHelper.Instanciate(buttonPrefab, top);
                newObject.name = _menuSettings.ButtonPrefabName + "_" + element.Id;
                hasButtons = true;

                ModelButtonComponent modelButtonComponent = newObject.GetComponent<ModelButtonComponent>();
                modelButtonComponent.Button = element;
                modelButtonComponent.MenuSettings = _menuSettings;
                modelButtonComponent.Name = element.Text;
                modelButtonComponent.ParentStage = page.Stage;
                modelButtonComponent.Init();

                if (modelButtonComponent.Button.Icon != null)
                {
                    // downloading the poster
                    var sprite = ZappitiController.Instance.GetSpriteFromBuffer(modelButtonComponent.Button.Icon, this._menuSettings.TextureWidth, this._menuSettings.TextureHeight);
                    modelButtonComponent.SetTexture(sprite);
                    if (sprite == null)
                    {
                        // Icons under "component/Themes/" load at once as their own coroutines,
                        // outside the queue and its limit of four; other posters are queued.
                        if (modelButtonComponent.Button.Icon.StartsWith("component/Themes/"))
                        {
                            StartCoroutine(LoadPoster(modelButtonComponent, pageIndex));
                        }
                        else
                        {
                            stackCallsAsync.Push(LoadPoster(modelButtonComponent, pageIndex));
                        }
                    }
                }
                else
                {
                    modelButtonComponent.SetTexture(null);
                }

                modelButtonComponent.Refresh();
                page.ModelButtons.Add(modelButtonComponent);
            }

            // Page 0 of a multi-page menu is always full. Other pages are padded with hidden model
            // buttons up to ColCount*RowCount, so the same object can later be refilled with a
            // full page. For example, 6 buttons on a 12-slot page add 6 hidden ones.
            if (pageIndex != 0 && this._totalPage > 1)
            {
                if (page.ModelButtons.Count < this._menuSettings.PageMenuSettings.ColCount * this._menuSettings.PageMenuSettings.RowCount)
                {
                    var buttonMissing = (this._menuSettings.PageMenuSettings.ColCount * this._menuSettings.PageMenuSettings.RowCount) - page.ModelButtons.Count;
                    for (int i = 0; i < buttonMissing; i++)
                    {
                        ModelButtonComponent newModelButton = GUIHelper.Instanciate(buttonPrefab, top).GetComponent<ModelButtonComponent>();
                        newModelButton.ParentStage = page.Stage;
                        page.ModelButtons.Add(newModelButton);
                        newModelButton.MenuSettings = this._menuSettings;
                        newModelButton.SetActive(false, false);
                    }
                }
            }

            // Moving the items through a second stack reverses their order, so the poster of the
            // page's first button ends on top of the queue and starts first.
            while (stackCallsAsync.Count > 0)
            {
                _currentDownloadsAsked.Push(stackCallsAsync.Pop());
            }

            // The empty indicator reflects only whether this slice had buttons.
            this.IsEmpty.SetActive(!hasButtons);
        }

        private void InstanciateActorButtonPage(Button[] buttonsInThisPage, Page page, int pageIndex)
        {
            bool hasButtons = false;
            GameObject container = page.gameObject;
            // Non-zero only on page 0 with bottom alignment, where filler children are created
            // first so that the buttons sit on the bottom rows.
            int skip = ElementsToSkip(buttonsInThisPage.Length, pageIndex);

            page.UsedInPage = 0;

            var actorButtonPrefab = GUIHelper.GetThemedPrefab("ActorButton");

            for (int i = 0; i < skip; i++)
            {
                GUIHelper.Instanciate(container);
            }

            for (int i = 0; i < buttonsInThisPage.Length; i++)
            {
                var element = buttonsInThisPage[i];

                if (actorButtonPrefab == null)
                {
                    Debug.LogError("Missing prefab: " + _menuSettings.ButtonPrefabName + "Button");
                }

                GameObject newObject = GUIHelper.Instanciate(actorButtonPrefab, container);
                newObject.name = _menuSettings.ButtonPrefabName + "_" + element.Id;

                hasButtons = true;

                ActorButtonComponent actorButtonComponent = newObject.GetComponent<ActorButtonComponent>();
                actorButtonComponent.Button = element;
                actorButtonComponent.MenuSettings = _menuSettings;
                actorButtonComponent.ParentMenu = this;
                actorButtonComponent.Init();
                // Position i in the page slice selects this button's region in the stage's
                // ButtonAtlas.
                actorButtonComponent.SetTexture(page.Stage.ButtonAtlas, StageDirectorComponent.GetUVRectFromIndex(i, _menuSettings));
                actorButtonComponent.Refresh();

                page.ActorButtons.Add(actorButtonComponent);
                // Counts only real buttons, not the filler children or the hidden padding added
                // below.
                page.UsedInPage++;
            }

            // Same padding as for the model buttons: hidden actor buttons fill the page up to
            // ColCount*RowCount, so that ReloadActorButtons later has an object for each slot.
            if (pageIndex != 0 && this._totalPage > 1)
            {
                if (page.ActorButtons.Count < this._menuSettings.PageMenuSettings.ColCount * this._menuSettings.PageMenuSettings.RowCount)
                {
                    var buttonMissing = (this._menuSettings.PageMenuSettings.ColCount * this._menuSettings.PageMenuSettings.RowCount) - page.ActorButtons.Count;
                    for (int i = 0; i < buttonMissing; i++)
                    {
                        ActorButtonComponent actorButtonComponent = GUIHelper.Instanciate(actorButtonPrefab, container).GetComponent<ActorButtonComponent>();
                        page.ActorButtons.Add(actorButtonComponent);
                        actorButtonComponent.MenuSettings = this._menuSettings;
                        actorButtonComponent.ParentMenu = this;
                        actorButtonComponent.SetTexture(page.Stage.ButtonAtlas, StageDirectorComponent.GetUVRectFromIndex(i, _menuSettings));
                        actorButtonComponent.SetActive(false, false);
                    }
                }
            }

            IsEmpty.SetActive(!hasButtons);
        }

        /// <summary>
        /// Reuses an existing Page object for another page number. It sets navigation, names and
        /// layout, then refills model and actor buttons in place instead of creating new ones.
        /// </summary>
        private void ReLoadPage(int pageIndex, Page page)
        {
            SetPageNavigation(pageIndex, page);
            page.gameObject.name = "_pages" + pageIndex;
            page.Stage.name = $"Stage_page_{pageIndex}_id_{Menu.Id}";

            this.ApplyThemeSettings(page);

            // Sliced with ColCount*RowCount, which equals the real grid size whenever there is
            // more than one page.
            var buttonsInThisPage = CurrentOrdering.Skip(pageIndex * _menuSettings.PageMenuSettings.ColCount * _menuSettings.PageMenuSettings.RowCount).Take(this._menuSettings.PageMenuSettings.ColCount * this._menuSettings.PageMenuSettings.RowCount).ToArray();

            page.TotalButtonsOnPages = CurrentOrdering.Count();

            this.ReloadModelButtons(page, buttonsInThisPage, pageIndex);
            this.ReloadActorButtons(page, buttonsInThisPage);
            page.transform.SetAsLastSibling();
            this.PageDisplayer.transform.SetAsLastSibling();
            page.PageIndex = pageIndex;
        }

        private void ReloadActorButtons(Page page, Button[] buttonsInThisPage)
        {
            bool hasButtons = false;
            var modelButtonIndex = 0;
            Stack<IEnumerator> stackCallsAsync = new Stack<IEnumerator>();
            for (int i = 0; i < buttonsInThisPage.Length; i++)
            {
                var element = buttonsInThisPage[i];

                // Actor buttons are reassigned in slice order; the loop does not hide extra
                // buttons, which PreparePageToBeDisplayed does from the page's button count.
                page.ActorButtons[modelButtonIndex].gameObject.name = "Button_" + element.Id;
                hasButtons = true;

                if (page.ActorButtons.Count <= modelButtonIndex)
                {
                    continue;
                }

                ActorButtonComponent actorButtonComponent = page.ActorButtons[modelButtonIndex];
                actorButtonComponent.Button = element;
                actorButtonComponent.MenuSettings = _menuSettings;
                actorButtonComponent.Init();
                // Same atlas region rule as at creation: position i in the slice.
                actorButtonComponent.SetTexture(page.Stage.ButtonAtlas, StageDirectorComponent.GetUVRectFromIndex(i, _menuSettings));
                actorButtonComponent.Refresh();

                modelButtonIndex++;
            }

            while (stackCallsAsync.Count > 0)
            {
                _currentDownloadsAsked.Push(stackCallsAsync.Pop());
            }

            // Records how many slots now hold real buttons.
            page.UsedInPage = buttonsInThisPage.Length;
            IsEmpty.SetActive(!hasButtons);
        }

        private void ReloadModelButtons(Page page, Button[] buttonsInThisPage, int pageIndex)
        {
            int modelButtonIndex = 0;
            Stack<IEnumerator> stackCallsAsync = new Stack<IEnumerator>();

            foreach (Button element in buttonsInThisPage)
            {
                // Model buttons are reassigned in slice order, so the index of an entry in the
                // slice and its model button stay aligned.
                page.ModelButtons[modelButtonIndex].gameObject.name = "Button_" + element.Id;

                ModelButtonComponent modelButtonComponent = null;
                if (page.ModelButtons.Count > modelButtonIndex)
                {
                    modelButtonComponent = page.ModelButtons[modelButtonIndex];
                }

                if (modelButtonComponent != null)
                {
                    modelButtonComponent.Button = element;
                    modelButtonComponent.MenuSettings = _menuSettings;
                    modelButtonComponent.Name = element.Text;
                    modelButtonComponent.Init();

                    if (modelButtonComponent.Button.Icon != null)
                    {
                        // The buffer is checked first; a miss queues a download tagged with this
                        // page number.
                        Sprite sprite = ZappitiController.Instance.GetSpriteFromBuffer(modelButtonComponent.Button.Icon, this._menuSettings.TextureWidth, this._menuSettings.TextureHeight);
                        modelButtonComponent.SetTexture(sprite);
                        if (sprite == null)
                        {
                            stackCallsAsync.Push(LoadPoster(modelButtonComponent, pageIndex));
                        }
                    }
                    else
                    {
                        modelButtonComponent.SetTexture(null);
                    }

                    // Padding buttons created hidden at construction are made visible again once
                    // they receive real data.
                    if (!modelButtonComponent.IsActive)
                    {
                        modelButtonComponent.SetActive(true, false);
                    }

                    modelButtonComponent.Refresh();
                }

                modelButtonIndex++;
            }

            // Same reversal as at creation, so the first button's poster is popped first.
            while (stackCallsAsync.Count > 0)
            {
                _currentDownloadsAsked.Push(stackCallsAsync.Pop());
            }

            page.UsedInPage = buttonsInThisPage.Length;

            // Slots beyond the slice are hidden, e.g. after moving from a full page to a last page
            // with fewer buttons.
            if (page.ModelButtons.Count > buttonsInThisPage.Length)
            {
                for (int i = buttonsInThisPage.Length; i < page.ModelButtons.Count; i++)
                {
                    page.ModelButtons[i].SetActive(false, false);
                }
            }
        }

        private void SetPageNavigation(int pageIndex, Page page)
        {
            // The previous and next page buttons are made selectable only when such a page exists,
            // based on _totalPage at the time of the call.
            if (pageIndex == 0)
            {
                page.PageMinus.Selectable = null;
            }
            else
            {
                page.PageMinus.Selectable = page.PageMinus.GetComponent<Selectable>();
                page.PageMinus.OnSelected = GoToPreviousPageRemote;
            }

            if (pageIndex == this._totalPage - 1)
            {
                page.PagePlus.Selectable = null;
            }
            else
            {
                page.PagePlus.Selectable = page.PagePlus.GetComponent<Selectable>();
                page.PagePlus.OnSelected = GoToNextPageRemote;
            }
        }

        #region Coroutines

        /// <summary>
        /// Downloads the poster at the theme's texture size. When the download ends, the result is
        /// applied only if the page it was requested for is still current or preloaded.
        /// </summary>
        public IEnumerator LoadPoster(ModelButtonComponent buttonComponent, int targetPage)
        {
            if (buttonComponent.Button.Icon != null)
            {
                yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(buttonComponent.Button.Icon,
                    PictureTypeEnum.Poster,
                    this._menuSettings.TextureWidth,
                    this._menuSettings.TextureHeight,
                    result =>
                    {
                        if (result != null)
                        {
                            // Checked when the download ends, not when it was requested, because
                            // the user may have moved on in the meantime.
                            if (targetPage == this._currentPage || targetPage == this._preloadedPage)
                            {
                                ZappitiController.Instance.AddSpriteToBuffer(buttonComponent.Button.Icon, result, this._menuSettings.TextureWidth, this._menuSettings.TextureHeight);
                                buttonComponent.SetTexture(result);
                                buttonComponent.Refresh();
                            }
                            else
                            {
                                // A poster for a page that is no longer held is destroyed rather
                                // than put in the buffer.
                                Destroy(result);
                            }
                        }
                    },
                    false));
            }
        }

        public override IEnumerator ReInstanciateButtons()
        {
            // Each stage is destroyed one after another, waiting for each before the page's
            // GameObject is destroyed.
            foreach (Page page in this._pages)
            {
                if (page.Stage != null)
                {
                    yield return StartCoroutine(ZappitiController.Instance.StageDirector.DestroyStage(page.Stage));
                }

                Destroy(page.gameObject);
            }
            _pages.Clear();

            this.StopCoroutine("PlayEnumerator"); //stop every load 
            // Resetting the slot and the preload marker makes the next ShowPage build new Page
            // objects from slot 0.
            this.PrepareMenuForReInstanciate();

            // Reload returns the rebuild coroutine without waiting for it; callers that need to
            // wait check _isReload, as ForceRefreshNextPage does.
            this.Reload();
        }

        /// <summary>
        /// Triggered when the menu is in the focus, but the server requets to reload the page
        /// </summary>
        public override void Reload()
        {
            // Ignored while the menu is still being built for the first time.
            if (!IsReady)
            {
                return;
            }

            this._isReload = true;
            StartCoroutine(InstanciateButtonsCoroutine(true));
        }
        #endregion

        private void PrepareMenuForReInstanciate()
        {
            _currVisible = -1;
            _preloadedPage = -1;
        }

        #region Fade

        /// <summary>
        /// This method is called when exiting this menu page
        /// </summary>
        public override void FadeOut()
        {
            // Read by OnFadeInCompleted, so a menu that is leaving does not make itself the active
            // menu.
            this._isUnloading = true;

            foreach (ActorButtonComponent actorButtonComponent in GetComponentsInChildren<ActorButtonComponent>())
            {
                actorButtonComponent.FadeOut();
            }

            this.PageDisplayer.gameObject.SetActive(false);
        }

        /// <summary>
        /// This method is called when fading in this menu page
        /// </summary>
        public override void FadeIn()
        {
            // The background is applied again on each fade-in, because another menu may have
            // replaced it.
            StartCoroutine(ApplyBackgroundCoroutine());
            this._isUnloading = false;
            // Before any page has been shown, only the background is applied.
            if (this._pages == null || this._pages.Count < this._currVisible || this._currVisible < 0)
            {
                return;
            }

            // The visible page's stage is redrawn, this menu's stages become the active ones, and
            // sorting is initialised for this menu before the buttons fade in.
            this._pages[_currVisible].Stage.SetDirty(true);
            ZappitiController.Instance.StageDirector.SetCurrentActiveStages(GetMenuStages());
            ZappitiController.Instance.InitSort(this.gameObject.name, this);

            foreach (ActorButtonComponent actorButtonComponent in GetComponentsInChildren<ActorButtonComponent>())
            {
                actorButtonComponent.FadeIn();
            }

            if (this._totalPage > 1)
            {
                this.PageDisplayer.gameObject.SetActive(true);
            }
        }
        #endregion

        public override void SetActive(bool value)
        {
            foreach (Page page in this._pages)
            {
                // Every Page object is switched, including the preloaded one.
                page.SetActive(value);
            }

            //Specific case: we have cleared the list, so the menu is empty
            if (value)
            {
                // An ordering that is null or empty shows the empty indicator when the menu is
                // activated.
                IsEmpty.SetActive(this.CurrentOrdering == null || !this.CurrentOrdering.Any());
            }

            IsActive = value;
        }

        public override void OnFadeInCompleted()
        {
            if (ZappitiController.Instance.LastMenuComponent == this)
            {
                // The camera rotation is reset only when this menu is ZappitiController's
                // LastMenuComponent.
                RootController.Instance.MainCamera.transform.eulerAngles = new Vector3(0, 0, 0);
            }

            if (!_isUnloading)
            {
                ZappitiController.Instance.SetActiveMenus(MenuIndex);
            }
        }

        public void GoToNextPage(bool samePosition = false)
        {
            // Moving past the last page is rejected by ShowPage's range check.
            if (_isShowingPage || !MenuReady())
            {
                return;
            }

            _showPageCoroutine = StartCoroutine(ShowPage(_currentPage + 1, AnimationDirection.OnDown, samePosition));
        }

        public void GoToPreviousPage(bool samePosition = false)
        {
            if (_isShowingPage || !MenuReady())
            {
                return;
            }

            _showPageCoroutine = StartCoroutine(ShowPage(_currentPage - 1, AnimationDirection.OnUp, samePosition));
        }

        public void GoToPreviousPageRemote()
        {
            if (_isShowingPage || !MenuReady())
            {
                return;
            }

            // A non-zero horizontal axis means the page button was reached from the side, so the
            // last slot of the previous page is selected; otherwise the selection moves up in the
            // same column.
            if (!Mathf.Approximately(Input.GetAxis("Horizontal"), 0))
            {
                _showPageCoroutine =
                    StartCoroutine(ShowPage(_currentPage - 1, AnimationDirection.OnLeft));
            }
            else
            {
                _showPageCoroutine =
                    StartCoroutine(ShowPage(_currentPage - 1, AnimationDirection.OnUp));
            }
        }

        public void GoToNextPageRemote()
        {
            if (_isShowingPage || !MenuReady())
            {
                return;
            }

            // Reached from the side, the next page opens on its first slot; otherwise the
            // selection moves down in the same column.
            if (!Mathf.Approximately(Input.GetAxis("Horizontal"), 0))
            {
                _showPageCoroutine =
                    StartCoroutine(ShowPage(_currentPage + 1, AnimationDirection.OnRight));
            }
            else
            {
                _showPageCoroutine =
                    StartCoroutine(ShowPage(_currentPage + 1, AnimationDirection.OnDown));
            }
        }

        public int GetCurrentPageIndex()
        {
            return this._currentPage;
        }

        #region Touch Screen Events

        public void OnDrop(BaseEventData data)
        {
            PointerEventData pointerData = data as PointerEventData;
            // Unity screen y grows upward, so a drop above the press point goes to the next page
            // and any other drop goes to the previous one.
            if (pointerData.pressPosition.y - pointerData.position.y < 0)
            {
                GoToNextPage();
            }
            else
            {
                GoToPreviousPage();
            }
        }

        public void OnScroll(BaseEventData data)
        {
            var pointerData = data as PointerEventData;
            // Scrolling does nothing while a CategoryPlacerTouchComponent instance exists.
            if (CategoryPlacerTouchComponent.Instance != null)
            {
                return;
            }

            // Scrolling down, a negative delta, goes to the next page; any other delta goes to the
            // previous one.
            if (pointerData.scrollDelta.y < 0)
            {
                GoToNextPage();
            }
            else
            {
                GoToPreviousPage();
            }
        }

        #endregion

        private int ElementsToSkip(int nbbuttonsInThisPage, int pageIndex)
        {
            // Only page 0 with bottom alignment gets filler slots: the empty rows times the real
            // column count. For example, 5 buttons, 4 real columns and RowCount 3 give (3 - 2) * 4
            // = 4.
            if ("Bottom".Equals(_menuSettings.PageMenuSettings.VerticalAlignment) && pageIndex == 0)
            {
                int RowsWithButtons = (int)Math.Ceiling((decimal)nbbuttonsInThisPage / _realColumncount);
                return (_menuSettings.PageMenuSettings.RowCount - RowsWithButtons) * _realColumncount;
            }
            return 0;
        }

        public override List<Page> GetAllPages()
        {
            // Returns the list itself, so callers see later changes to it.
            return this._pages;
        }

        public override IEnumerator UpdateMenu()
        {
            MenuResult menuResult = null;
            // Asks for this menu again by Id, passing the current parental control state, and
            // keeps the result from the callback.
            yield return StartCoroutine(ZappitiClient.GetMenu(this.Menu.Id, MenuType, ZappitiBusiness.Instance.IsParentalControlActive, result => { menuResult = result; }));

            // The menu is replaced by the fetched one before the reload is requested, so the
            // rebuild uses the new buttons.
            this.Menu = menuResult.Menu;
            AskToReloadMenu();
        }
    }
}
