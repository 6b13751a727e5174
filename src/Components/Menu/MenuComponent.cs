/*
 * Provides the shared base for menu views: subclasses supply page building, button refresh and
 * stage lookup through the abstract members, while this base keeps the visible button ordering,
 * defers refreshes and picks which themed prefab to instantiate. Awake subscribes to two
 * observables. Refresh requests that arrive while another view is active are queued in
 * ButtonsToRefresh or flagged in _needToRefreshMenu, and they are applied when the
 * previous-menu-focused event names this menu. SortButtons builds CurrentOrdering from
 * Menu.Buttons, and GetMedias and GetButton read that list, so a sort must come before them.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components.Menu
{
    /// <summary>
    /// The abstract members are the hooks each layout variant implements; the concrete code below
    /// calls RefreshButton, RefreshPage and GetMenuStages without knowing which layout it runs in.
    /// </summary>
    public abstract class MenuComponent : AbstractMenuComponent
    {
        public GameObject StagePrefab;
        /// <summary>
        /// Optional indicator object; GoBackIfEmptyCoroutine hides the last menu's indicator before
        /// navigating back, and checks it for null first.
        /// </summary>
        public GameObject IsEmpty;
        public GameObject _container;
        public ViewComponent View;
        public MenuType MenuType;

        public abstract List<Page> GetAllPages();
        protected abstract IEnumerator InitMenu();
        public abstract IEnumerator ReInstanciateButtons();
        public abstract void Reload();
        public abstract void SetActive(bool value);
        public abstract void RefreshButton(Button btn);
        public abstract void RefreshPage();
        public abstract void RefreshButtonLayout();
        public abstract void OnContextualSelect(ActorButtonComponent actorButtonComponent);
        public abstract StageComponent[] GetMenuStages();
        public abstract IEnumerator UpdateMenu();

        /// <summary>
        /// Sorted and filtered copy of Menu.Buttons, rebuilt by SortButtons; until the first sort
        /// it is null, and GetButton then finds nothing.
        /// </summary>
        public List<Button> CurrentOrdering;
        protected bool _isUnloading;
        protected bool _isReload;
        protected MenuSettings _menuSettings;

        public Renvetec.Api.Common.Menu Menu { get; set; }
        public MenuSettings MenuSettings
        {
            get => _menuSettings;
            set => _menuSettings = value;
        }
        /// <summary>
        /// Only the default theme background path gets a variant. When the main-menu variation
        /// setting equals the New enum name and the theme's asset package is not Aurora, "New" is
        /// appended, so ".../background" becomes ".../backgroundNew"; any other path comes back
        /// unchanged.
        /// </summary>
        public string GetBackgroundVariation(string background)
        {
            if (background == "component/Themes/Background/background")
            {
                if (ZappitiBusiness.Instance.Settings.MainMenuVariation == MainMenuVariation.New.ToString() && ZappitiBusiness.Instance.ThemeSettings.AssetsPackageName != "Aurora")
                {
                    return background + "New";
                }
            }
            return background;
        }
        public int MenuIndex;
        public string SortMethod;
        /// <summary>
        /// Polls once per frame until no stage reports IsMajorDirty. The stage array is fetched
        /// once, so stages created later are not checked. It always yields at least one frame, even
        /// when every stage is already clean, and unlike WaitReady it has no timeout.
        /// </summary>
        public IEnumerator WaitStageReady()
        {
            var stages = GetMenuStages();
            bool ready = false;
            while (!ready)
            {
                ready = true;
                foreach (var stage in stages)
                {
                    if (stage.IsMajorDirty())
                    {
                        ready = false;
                        break;
                    }
                }
                yield return null;
            }
        }
        public void ReInstanciate()
        {
            this.StartCoroutine(this.ReInstanciateButtons());
        }

        public bool IsCurrentViewThisMenu() =>
            NavigationController.Instance.CurrentActiveView == View;

        /// <summary>
        /// Falls back to the ViewComponent on the same object when none was assigned, because
        /// IsCurrentViewThisMenu compares against View; both subscriptions are removed in
        /// OnDestroy.
        /// </summary>
        private void Awake()
        {
            if (View == null) View = GetComponent<ViewComponent>();
            MenuObservable.Instance.OnPreviousMenuFocused += CheckIfMenuMustRefresh;
            RefreshButtonObservable.Instance.OnTopCoverChanged += AskRefreshButton;

        }

        public List<Button> ButtonsToRefresh = new List<Button>();
        /// <summary>
        /// Refreshes the button at once when this menu's view is active; otherwise queues it,
        /// skipping duplicates, so RefreshButtonsIfRequired can handle it when the menu regains
        /// focus.
        /// </summary>
        private void AskRefreshButton(Button button)
        {
            if (IsCurrentViewThisMenu())
            {
                RefreshButton(button);
            }
            else
            {
                if (!ButtonsToRefresh.Contains(button))
                {
                    ButtonsToRefresh.Add(button);
                }
            }
        }

        /// <summary>
        /// Every menu receives each previous-menu-focused event, so events for other menus are
        /// ignored. A pending full page refresh takes precedence; the queued buttons are refreshed
        /// only when no page refresh ran, and otherwise the queue is left as it is.
        /// </summary>
        private void CheckIfMenuMustRefresh(MenuComponent menuComponent)
        {
            if (menuComponent != this) return;

            if (!RefreshMenuIfRequired())
            {
                RefreshButtonsIfRequired();
            }
        }
        private bool _needToRefreshMenu;

        /// <summary>
        /// The flag is set first so that, when the view is not active, the refresh happens later
        /// through CheckIfMenuMustRefresh; when the view is active, the flag is consumed right
        /// away.
        /// </summary>
        public virtual void AskToReloadMenu()
        {
            _needToRefreshMenu = true;

            if (IsCurrentViewThisMenu())
            {
                RefreshMenuIfRequired();
            }
        }

        private void RefreshButtonsIfRequired()
        {
            foreach (var button in ButtonsToRefresh)
            {
                RefreshButton(button);
            }
            ButtonsToRefresh.Clear();
        }

        /// <summary>
        /// Clears the flag before calling RefreshPage, so each request triggers at most one page
        /// refresh; the return value tells the caller whether a refresh ran.
        /// </summary>
        private bool RefreshMenuIfRequired()
        {
            if (!_needToRefreshMenu) return false;

            _needToRefreshMenu = false;
            RefreshPage();
            return true;
        }

        /// <summary>
        /// A null or unknown SortMethod falls to the default branch and keeps the stored
        /// Menu.Buttons order, the same as ByPosition.
        /// </summary>
        public void SortButtons()
        {
			bool value;
            CurrentOrdering = null;
            switch (SortMethod)
            {
                case "ByRatingASC":
                    CurrentOrdering = Menu.Buttons.OrderBy(m => m.Rating100).ToList();
                    break;
                case "ByRatingDESC":
                    CurrentOrdering = Menu.Buttons.OrderByDescending(m => m.Rating100).ToList();
                    break;
                case "ByDurationASC":
                    CurrentOrdering = Menu.Buttons.OrderBy(m => m.Duration).ToList();
                    break;
                case "ByDurationDESC":
                    CurrentOrdering = Menu.Buttons.OrderByDescending(m => m.Duration).ToList();
                    break;
                case "ByAiredASC":
                    CurrentOrdering = Menu.Buttons.OrderBy(m => m.Aired).ToList();
                    break;
                case "ByAiredDESC":
                    CurrentOrdering = Menu.Buttons.OrderByDescending(m => m.Aired).ToList();
                    break;
                case "ByNameDESC":
                    // Name sorting uses the translated, lowercased text only when the first button
                    // is a Category; otherwise the stored order is kept, reversed for the
                    // descending case.
                    if (IsFirstButtonOfThisType(ButtonType.Category))
                        CurrentOrdering = Menu.Buttons.OrderByDescending(m => LocalizationComponent.TranslateText(m.Text.ToString()).ToLowerInvariant()).ToList();
                    else
                        CurrentOrdering = Menu.Buttons.Reverse().ToList();
                    break;
                case "ByNameASC":
                    if (IsFirstButtonOfThisType(ButtonType.Category))
                        CurrentOrdering = Menu.Buttons.OrderBy(m => LocalizationComponent.TranslateText(m.Text.ToString()).ToLowerInvariant()).ToList();
                    else
                        CurrentOrdering = Menu.Buttons.ToList();
                    break;
                case "ByAddDateDESC":
                    CurrentOrdering = Menu.Buttons.OrderByDescending(m => m.CreationDate).ToList();
                    break;
                case "ByAddDateASC":
                    CurrentOrdering = Menu.Buttons.OrderBy(m => m.CreationDate).ToList();
                    break;
                case "ByPosition":
                default:
                    CurrentOrdering = Menu.Buttons.ToList();
                    break;
            }

            // A button is kept when its SeenState name has no entry in the filters dictionary or
            // its entry is true; only a state mapped to false removes its buttons.
            var filters = ZappitiController.Instance.Filters;
            CurrentOrdering = CurrentOrdering.Where(btn => !filters.TryGetValue(btn.SeenState.ToString(), out value) || value).ToList();
        }

        /// <summary>
        /// Reorders Menu.Buttons ascending by the number each button Id maps to in sources. Every
        /// button Id must be a key in sources, or the dictionary indexer throws
        /// KeyNotFoundException. CurrentOrdering is not rebuilt here.
        /// </summary>
        public void UpdateMenuFromData(Dictionary<Guid, int> sources)
        {
            Menu.Buttons = Menu.Buttons.OrderBy(k => sources[k.Id]).ToArray();
        }

        /// <summary>
        /// Builds a new menu object for the same Menu data under the controller's menus container
        /// and lets the controller swap it in as the current menu.
        /// </summary>
        public void RefreshMenuLayout()
        {
            var newMenu = InstanciateMenu(Menu, ZappitiController.Instance.MenusContainer);
            ZappitiController.Instance.ReplaceCurrentMenu(newMenu);
        }

        /// <summary>
        /// Finds the theme's settings entry whose MenuCode matches menu.Code; SingleOrDefault
        /// throws if more than one entry matches. Perspective maps to the PerspectiveMenu prefab,
        /// Page to Menu and Scroll to ScrollMenu, and any other layout returns null. The object is
        /// named "Menu_" plus the layout plus the Id, and only its Menu property is set; it is
        /// neither sorted nor initialized here.
        /// </summary>
        public static MenuComponent InstanciateMenu(Renvetec.Api.Common.Menu menu, GameObject parent)
        {
            MenuSettings settings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == menu.Code);
            GameObject menuGo = null;
            if (settings.MenuLayoutType == "Perspective")
            {
                menuGo = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab("PerspectiveMenu"), parent);
            }
            else if (settings.MenuLayoutType == "Page")
            {
                menuGo = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab("Menu"), parent);
            }
            else if(settings.MenuLayoutType == "Scroll")
            {
                menuGo = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab("ScrollMenu"), parent);
            }

            if (menuGo != null)
            {
                MenuComponent current = menuGo.GetComponent<MenuComponent>();
                menuGo.name = "Menu_" + settings.MenuLayoutType + menu.Id;
                Debug.Log(menuGo.name);
                current.Menu = menu;
                return current;
            }
            return null;
        }

        /// <summary>
        /// Unsubscribes first so a destroyed menu stops receiving events. It then destroys the
        /// child canvases and each non-null stage object from GetMenuStages, and a null stage array
        /// ends the method early.
        /// </summary>
        private void OnDestroy()
        {
            MenuObservable.Instance.OnPreviousMenuFocused -= CheckIfMenuMustRefresh;
            RefreshButtonObservable.Instance.OnTopCoverChanged -= AskRefreshButton;
            Canvas[] childs = GetComponentsInChildren<Canvas>();
            StageComponent[] stages;
            // destroy childs
            foreach (var child in childs)
            {
                foreach (Transform c in child.transform) { Destroy(c); }
                Destroy(child);
            }
            // destroy stagecomponents
            stages = GetMenuStages();
            if (stages == null) return;

            foreach (var stage in stages)
            {
                if (stage != null)
                {
                    Destroy(stage.gameObject);
                }
            }
        }

        /// <summary>
        /// Linear search returning the index of the first button whose Id matches, or -1 when none
        /// does.
        /// </summary>
        private int GetMediaIndex(Guid currentId, List<Button> target)
        {
            for (var i = 0; i < target.Count; i++)
            {
                if (target[i].Id == currentId)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns false for an empty menu; otherwise only the first button's type is compared, so
        /// a mixed menu is judged by its first entry.
        /// </summary>
        public bool IsFirstButtonOfThisType(ButtonType buttonType)
        {
            if (Menu.Buttons.FirstOrDefault() == null) return false;
            return Menu.Buttons.First().Type == buttonType;
        }

        /// <summary>
        /// Returns the previous, current and next Ids around currentId, with Guid.Empty where the
        /// index falls out of range; with playableOnly, only Movie, AudioStream and Photo buttons
        /// count. Example with buttons A,B,C,D: currentId C gives [B,C,D], and A gives [Empty,A,B].
        /// If currentId is missing, crtIndex is -1 and a non-empty list gives [Empty,Empty,first
        /// Id].
        /// </summary>
        public Guid[] GetMedias(Guid currentId, bool playableOnly)
        {
            var buttons = CurrentOrdering;
            if (playableOnly)
            {
                buttons = CurrentOrdering.Where(button => button.Type == ButtonType.Movie || button.Type == ButtonType.AudioStream || button.Type == ButtonType.Photo).ToList();
            }

            int crtIndex = GetMediaIndex(currentId, buttons);
            Guid[] ret = new Guid[3];
            for (int i = -1; i < 2; ++i)
            {
                int idx = crtIndex + i;
                if (idx < 0 || idx >= buttons.Count)
                {
                    ret[i + 1] = Guid.Empty;
                }
                else
                {
                    ret[i + 1] = buttons[idx].Id;
                }
            }
            return ret;
        }

        /// <summary>
        /// Searches CurrentOrdering rather than Menu.Buttons, so a button removed by the seen-state
        /// filter is not found; returns null when Menu.Buttons or CurrentOrdering is null.
        /// </summary>
        public virtual Button GetButton(Guid currentId)
        {
            if (Menu.Buttons == null) return null;

            for (int i = 0; CurrentOrdering != null && i < CurrentOrdering.Count; ++i)
            {
                if (CurrentOrdering[i].Id == currentId)
                {
                    return CurrentOrdering[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Waits for IsReady for about 15 seconds of accumulated frame time and logs an error if
        /// time runs out. It then simply ends, so callers continue whether or not the menu became
        /// ready.
        /// </summary>
        public IEnumerator WaitReady()
        {
            float timeout = 15f;
            while (!IsReady && timeout > 0)
            {
                timeout -= UnityEngine.Time.deltaTime;
                if (timeout < 0) Debug.LogError("WaitReady from MenuComponent timeout");
                yield return null;
            }
        }

        /// <summary>
        /// Only Movie, AudioStream and Photo buttons are sent to PlaySelected; other types and the
        /// case with no focused actor do nothing.
        /// </summary>
        protected void OnPlayPressedControl()
        {
            ActorButtonComponent current = NavigationController.Instance.GetCurrentActorComponent();

            if (current == null) return;

            if (current.Button.Type == ButtonType.Movie || current.Button.Type == ButtonType.AudioStream || current.Button.Type == ButtonType.Photo)
            {
                ZappitiController.Instance.PlaySelected(current.Button);
            }
        }

        public bool IsNextMenu()
        {
            if (Menu == null) return false;

            return Menu.Name == MenuName.NextMenu;
        }

        public void GoBackIfEmpty()
        {
            StartCoroutine(GoBackIfEmptyCoroutine());
        }

        /// <summary>
        /// IsMenuEmpty checks this menu, while the other two checks read the controller's
        /// LastMenuComponent. When a condition holds, the coroutine waits for the controller state
        /// to be Ready, hides the last menu's empty indicator and then goes back.
        /// </summary>
        private IEnumerator GoBackIfEmptyCoroutine()
        {
            if (IsInDeletedSynopsis() || (IsMenuEmpty() && IsBackAllowedInThisMenuIfEmpty()))
            {
                yield return new UnityEngine.WaitUntil(() =>
                {
                    return ZappitiController.Instance.ControllerState == ControllerState.Ready;
                });

                if (ZappitiController.Instance.LastMenuComponent.IsEmpty != null)
                {
                    ZappitiController.Instance.LastMenuComponent.IsEmpty.SetActive(false);
                }

                ZappitiController.Instance.GoToPreviousMenu();
            }
        }

        /// <summary>
        /// Returns true when a synopsis is open and its button Id no longer appears in the last
        /// menu's buttons; returns false when either the synopsis or the last menu is null.
        /// </summary>
        private bool IsInDeletedSynopsis()
        {
            SynopsisComponent syno = ZappitiController.Instance.CurrentSynopsis;
            MenuComponent lastMenuComponent = ZappitiController.Instance.LastMenuComponent;
            if (syno == null || lastMenuComponent == null) return false;

            return !lastMenuComponent.Menu.Buttons.Any(k => k.Id == syno.Button.Id);
        }

        private bool IsBackAllowedInThisMenuIfEmpty()
        {
            MenuComponent lastMenuComponent = ZappitiController.Instance.LastMenuComponent;
            SynopsisComponent syno = ZappitiController.Instance.CurrentSynopsis;

            // These menus, and the showcase home (whose menu holds no buttons), may stay open while
            // empty, so GoBackIfEmpty never leaves them for emptiness alone.
            return lastMenuComponent != ShowcaseMenuComponent.Instance
                && lastMenuComponent.Menu.Code != MenuCode.Favorites
                && lastMenuComponent.Menu.Code != MenuCode.Search
                && lastMenuComponent.Menu.Code != MenuCode.NextMenu
                && lastMenuComponent.Menu.Code != MenuCode.NewTvShowEpisodes
                && lastMenuComponent.Menu.Code != MenuCode.NewMoviesMenu
                && lastMenuComponent.Menu.Code != MenuCode.NewMusicsMenu
                && lastMenuComponent.Menu.Code != MenuCode.NewPhotosMenu
                && !(lastMenuComponent.Menu.Code == MenuCode.ViewingHistory);
        }

        /// <summary>
        /// A null Buttons array and an empty one both count as empty.
        /// </summary>
        private bool IsMenuEmpty()
        {
            return Menu.Buttons == null || !Menu.Buttons.Any();
        }
    }
}
