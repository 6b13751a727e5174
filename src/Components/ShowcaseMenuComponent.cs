/*
 * Drives a main menu made of two stacked scroll lists: a showcase list of media on top and a list
 * of modules below. It tracks which list has focus so that hiding and showing the menu brings
 * focus back to the same list. FocusUp and FocusDown switch between the lists, update the menu bar
 * context and raise focus events. Module actions (enable, disable, reset, make a module the
 * showcase, save new positions) each run as a coroutine that waits for a ZappitiClient call, logs
 * or notifies on failure and refreshes the lists on success. A move mode, started from the
 * keyboard or by touch, disables the rest of the UI, swaps module positions locally and ends
 * either by sending the whole position map to the server or by cancelling.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.CrossBarEnums;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.MenuBar;
using Assets.Scripts.Models.ScrollList;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Requests;
using Renvetec.Api.Common.Results;
using Button = Renvetec.Api.Common.Button;

namespace Assets.Scripts.Components
{
    public class ShowcaseMenuComponent : MenuComponent
    {
        /// <summary>
        /// Set in Start to the component being started; IsShowcaseActive reads it, and it stays
        /// null until a Start has run.
        /// </summary>
        public static ShowcaseMenuComponent Instance;
        public float AnimDuration = 0.2f;
        public AnimationCurve AnimCurve;

        public float AnimScrollModulesDuration = 0.2f;

        public GameObject ModuleMoveHelp;

        public GameObject EntranceModules;

        public GameObject EntranceShowcaseModule;

        public ModulesComponent ModulesComponentReference;

        public ShowcaseModuleComponent ShowcaseModuleReference;

        /// <summary>
        /// Created in Start, so FocusDown, FocusUp and CurrentMenuBarContext depend on Start having
        /// run first.
        /// </summary>
        private MenuBarContextHolder _context;

        /// <summary>
        /// Area that has focus right now; Hide resets it to None and Show restores it from
        /// _lastAreaFocusGetAction.
        /// </summary>
        private AreaFocus _currentAreaFocus;

        /// <summary>
        /// Last area chosen through FocusUp or FocusDown; Hide leaves it alone, so the next Show
        /// gives focus back to the same list.
        /// </summary>
        private AreaFocus _lastAreaFocusGetAction;

        /// <summary>
        /// Remembered module element; a null passed to UpdateLastModuleElementSelected clears the
        /// list selection but keeps this reference, so focus can return to it later.
        /// </summary>
        private ScrollListElementModules _lastModuleElementFocused;

        /// <summary>
        /// Remembered showcase element, kept the same way as the module one when a null target is
        /// passed in.
        /// </summary>
        private ScrollListElementShowcaseModule _lastShowcaseElementFocused;

        /// <summary>
        /// True while move mode is on; Update reads it every frame to decide whether to handle move
        /// input.
        /// </summary>
        private bool _movingModuleMode;

        /// <summary>
        /// Module being moved: in keyboard mode it is the focused module, and in touch mode
        /// SelectThisModuleForMovement sets it and it is cleared when all touches end.
        /// </summary>
        private ScrollListElementModules _moduleToMove;

        /// <summary>
        /// Chooses which handler UpdateWhenMovingModule runs: touch or keyboard.
        /// </summary>
        private bool _movingModuleTouchMode;

        //Touch feature
        private int _lastInputTouches;

        /// <summary>
        /// Drag image that follows the pointer during a touch move; CreateGhost builds it and
        /// DeselectMovingModuleIfAny destroys it.
        /// </summary>
        private GameObject _ghostMovingModule;

        private bool _wasPreviouslyActiveView;

        public event Action OnFocusDown;

        public event Action OnFocusIn;

        public event Action OnFocusOut;

        public event Action OnFocusUp;

        /// <summary>
        /// Raised with whether the moving module can still go left; the right-arrow event works the
        /// same way for the other side.
        /// </summary>
        public event Action<bool> OnUpdateLeftArrowMovingModuleStatus;

        public event Action<bool> OnUpdateRightArrowMovingModuleStatus;

        /// <summary>
        /// Raised when move mode starts. It carries the module in keyboard mode, or null in touch
        /// mode, where no module has been picked yet.
        /// </summary>
        public event Action<ScrollListElementModules> OnMoveModule;

        public event Action OnMoveModuleEnded;

        /// <summary>
        /// Set by the AskToReload methods, Reload and UpdateMenu;
        /// RefreshModuleAndShowcaseIfRequired clears it once it has started the reload.
        /// </summary>
        public bool NeedToRefreshShowcase
        {
            get;
            set;
        }

        public bool NeedToRefreshModules
        {
            get;
            set;
        }

        /// <summary>
        /// True only when an instance has started and the MainMenuVariation setting string equals
        /// the name of MainMenuVariation.Showcase, e.g. "Showcase".
        /// </summary>
        public static bool IsShowcaseActive()
        {
            return (Instance != null && ZappitiBusiness.Instance.Settings.MainMenuVariation == MainMenuVariation.Showcase.ToString());
        }

        /// <summary>
        /// Only the module Id is used; DisableSelectedModuleCoroutine sends the request.
        /// </summary>
        public void DisableSelectedModule(ModuleButton source)
        {
            StartCoroutine(DisableSelectedModuleCoroutine(source.Id));
        }

        public void EnableModuleSelected(Guid targetId)
        {
            StartCoroutine(EnableModuleCoroutine(targetId));
        }

        public override void FadeIn()
        {
            Show();
        }

        public override void FadeOut()
        {
            Hide();
        }

        /// <summary>
        /// This menu has no pages or stages, so both methods return empty collections.
        /// </summary>
        public override List<Page> GetAllPages()
        {
            return new List<Page>();
        }

        public override StageComponent[] GetMenuStages()
        {
            return new StageComponent[0];
        }

        /// <summary>
        /// Returns a Media object when the showcase has focus and a Module when the module list has
        /// focus, so callers must check the runtime type. Returns null when focus is None or
        /// nothing was remembered in that area.
        /// </summary>
        public object GetCurrentSelectedModel()
        {
            switch (_currentAreaFocus)
            {
                case AreaFocus.Showcase:
                    if (_lastShowcaseElementFocused==null)
                    {
                        return null;
                    }
                    return _lastShowcaseElementFocused.Model.Media;
                case AreaFocus.Modules:
                    if (_lastModuleElementFocused==null)
                    {
                        return null;
                    }
                    return _lastModuleElementFocused.Model.Module;
                default:
                    return null;
            }
        }

        public void Hide()
        {
            // A second Hide does nothing, so OnFocusOut fires once per hide.
            if (!GetComponent<CanvasGroup>().interactable)
            {
                return;
            }
            if (OnFocusOut != null)
            {
                OnFocusOut();
            }
            // Interaction stops at once, while the alpha fades from 1 to 0 over 0.5 seconds
            // through a new Anim component added on each call.
            GetComponent<CanvasGroup>().interactable = false;
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnProgress = delegate (float p)
            {
                GetComponent<CanvasGroup>().alpha = 1f - p;
            };
            anim.OnFinish = delegate
            {
                GetComponent<CanvasGroup>().alpha = 0f;
            };
            // Only the current area is cleared; _lastAreaFocusGetAction stays so that Show can
            // restore it.
            NoAreaFocus();
        }

        public void NoAreaFocus()
        {
            _currentAreaFocus = AreaFocus.None;
        }

        public bool IsFocusOnShowcase()
        {
            return _currentAreaFocus == AreaFocus.Showcase;
        }

        public bool HaveSelectedItemInShowcase()
        {
            return _lastShowcaseElementFocused != null;
        }

        public bool IsFocusOnModule()
        {
            return _currentAreaFocus == AreaFocus.Modules;
        }

        /// <summary>
        /// True only when the view has a selection, the module list has focus, a module is
        /// remembered and that module is not legacy.
        /// </summary>
        public bool IsCurrentModuleSelectedNotLegacy()
        {
            if (View.SelectedElement != null && _currentAreaFocus == AreaFocus.Modules && _lastModuleElementFocused != null)
                return !_lastModuleElementFocused.GetComponent<ScrollListElementModules>().Model.Module.IsLegacy;
            return false;
        }

        /// <summary>
        /// The selected element only has to exist; the answer comes from the Name of the showcase
        /// component, not from the element.
        /// </summary>
        public bool IsCurrentShowcaseNextModule()
        {
            if (View.SelectedElement == null)
            {
                return false;
            }
            return ShowcaseModuleReference.Name == MenuName.NextMenu;
        }

        /// <summary>
        /// Same preconditions as the legacy check, then reports the remembered module's Showcasable
        /// flag.
        /// </summary>
        public bool IsCurrentModuleSelectedShowcasable()
        {
            if (View.SelectedElement == null || _currentAreaFocus != AreaFocus.Modules)
            {
                return false;
            }
            if (_lastModuleElementFocused == null)
            {
                return false;
            }
            return _lastModuleElementFocused.GetComponent<ScrollListElementModules>().Model.Module.Showcasable;
        }

        public override void OnContextualSelect(ActorButtonComponent actorButtonComponent)
        {
        }

        public bool MovingModuleMode()
        {
            return _movingModuleMode;
        }

        public override void OnFadeInCompleted()
        {
        }

        public override void RefreshButton(Button btn)
        {
        }

        public override void RefreshButtonLayout()
        {
        }

        /// <summary>
        /// Runs only the reloads that were flagged.
        /// </summary>
        public override void RefreshPage()
        {
            RefreshModuleAndShowcaseIfRequired();
        }

        public override IEnumerator ReInstanciateButtons()
        {
            yield break;
        }

        [Obsolete("Use AskToReloadAll() instead")]
        public override void Reload()
        {
            NeedToRefreshShowcase = true;
            NeedToRefreshModules = true;
            RefreshModuleAndShowcaseIfRequired();
        }

        /// <summary>
        /// Flags only the showcase, then passes the request to the base class.
        /// </summary>
        public void AskToReloadShowcase()
        {
            NeedToRefreshShowcase = true;
            base.AskToReloadMenu();
        }
        public void AskToReloadModule()
        {
            NeedToRefreshModules = true;
            base.AskToReloadMenu();
        }
        public override void AskToReloadMenu()
        {
            NeedToRefreshModules = true;
            NeedToRefreshShowcase = true;
            base.AskToReloadMenu();
        }

        /// <summary>
        /// Each flag is cleared right after its reload starts, not when the reload completes. A
        /// request made while RetrieveShowcaseModule is still running sets the flag again and is
        /// handled on the next call.
        /// </summary>
        private void RefreshModuleAndShowcaseIfRequired()
        {
            if (NeedToRefreshShowcase)
            {
                // The showcase is emptied first, then refilled by RetrieveShowcaseModule running
                // as a coroutine.
                this.ShowcaseModuleReference.Clear();
                StartCoroutine(ShowcaseModuleReference.RetrieveShowcaseModule());
                NeedToRefreshShowcase = false;
            }
            if (NeedToRefreshModules)
            {
                ModulesComponentReference.Refresh();
                NeedToRefreshModules = false;
            }
        }

        public void ResetModules()
        {
            StartCoroutine(ResetModulesCoroutine());
        }

        public void DeleteFromNextModule()
        {
            // Reads the Media of the element currently selected in the view, so a showcase element
            // has to be selected.
            ZappitiController.Instance.DeleteFromNextModule(View.SelectedElement.GetComponent<ScrollListElementShowcaseModule>().Model.Media);
        }

        /// <summary>
        /// true fades in through Show; false fades out through Hide.
        /// </summary>
        public override void SetActive(bool value)
        {
            if (value)
            {
                FadeIn();
                return;
            }
            FadeOut();
        }

        public void SetAsShowcasedModuleSelected(ModuleButton source)
        {
            MenuType type;
            // Only Media and Menu actions map to a MenuType; any other action returns and leaves
            // the showcase unchanged.
            switch (source.Action)
            {
                case ModuleActionType.Media:
                    type = MenuType.Media;
                    break;
                case ModuleActionType.Menu:
                    type = MenuType.Menu;
                    break;
                default:
                    return;
            }
            StartCoroutine(SetModuleAsShowcase(source, type));
        }

        /// <summary>
        /// Moves the list selection from the remembered element to target. A null target clears the
        /// selection but keeps the remembered element, so FocusLastModuleElementOrFirst can come
        /// back to it.
        /// </summary>
        public void UpdateLastModuleElementSelected(ScrollListElementModules target)
        {
            if (_lastModuleElementFocused != null)
            {
                _lastModuleElementFocused.ScrollListParent.SelectedItem = target;
            }
            if (target != null)
            {
                _lastModuleElementFocused = target;
            }
        }

        /// <summary>
        /// Reselects the remembered element if there is one, then makes the showcase entrance the
        /// active navigation target. With nothing remembered, NavigationController decides which
        /// item gets focus.
        /// </summary>
        private void FocusLastShowcaseElementSelectedOrFirst()
        {
            if (_lastShowcaseElementFocused != null)
            {
                _lastShowcaseElementFocused.ScrollListParent.SelectedItem = _lastShowcaseElementFocused;
            }
            //Get on the showcase list
            NavigationController.Instance.SetCurentlyActive(this.View, this.EntranceShowcaseModule);
        }

        /// <summary>
        /// Works like the module version, but a null target also hides the showcase selector.
        /// </summary>
        public void UpdateLastShowcaseElementSelected(ScrollListElementShowcaseModule target)
        {
            if (_lastShowcaseElementFocused != null)
            {
                _lastShowcaseElementFocused.ScrollListParent.SelectedItem = target;
            }
            if (target != null)
            {
                _lastShowcaseElementFocused = target;
                return;
            }
            this.ShowcaseModuleReference.Selector.Hide();
        }

        /// <summary>
        /// Module-list counterpart of FocusLastShowcaseElementSelectedOrFirst, using the modules
        /// entrance.
        /// </summary>
        private void FocusLastModuleElementOrFirst()
        {
            if (_lastModuleElementFocused != null)
            {
                _lastModuleElementFocused.ScrollListParent.SelectedItem = _lastModuleElementFocused;
            }
            NavigationController.Instance.SetCurentlyActive(this.View, this.EntranceModules);
        }

        public void ShowDisabledModulesAvailable()
        {
            StartCoroutine(ShowDisabledModulesAvailableCoroutine());
        }

        public void ShowListModulesCanBeInShowcase()
        {
            StartCoroutine(ShowListModulesCanBeInShowcaseCoroutine());
        }

        public void ShowMedia(Button media)
        {
            // The menu hides itself before handing the media to ZappitiController.
            this.Hide();
            ZappitiController.Instance.ShowMedia(media);
        }

        public void ShowMenu(Guid menuId, MenuType menuType)
        {
            this.Hide();
            // The load coroutine is created here and passed to DoShowMediaCoroutine instead of
            // being started directly.
            IEnumerator coroutine = ZappitiController.Instance.LoadMenuById(menuId, menuType);
            StartCoroutine(ZappitiController.Instance.DoShowMediaCoroutine(coroutine));
        }

        /// <summary>
        /// Keyboard move mode: the focused module becomes the one to move, the rest of the UI is
        /// disabled and the arrow indicators are set for its position.
        /// </summary>
        public void StartMovingCurrentModule()
        {
            _movingModuleTouchMode = false;
            // _movingModuleMode turns on only at the end of this frame, so Update starts reading
            // the move keys from the next frame.
            StartCoroutine(PrepareMovingModuleMode());
            _moduleToMove = _lastModuleElementFocused;
            SetActiveComponents(activate: false);
            if (OnMoveModule != null)
            {
                OnMoveModule(_moduleToMove);
            }
            UpdateArrowsVisualisers();
        }

        /// <summary>
        /// Touch move mode starts at once with no module chosen. SetActiveComponents turns every
        /// scroll rect off, so the modules scroll rect is turned back on to let the user scroll
        /// until a module is picked.
        /// </summary>
        public void StartMovingModuleTouchMode()
        {
            _movingModuleTouchMode = true;
            _movingModuleMode = true;
            SetActiveComponents(activate: false);
            if (OnMoveModule != null)
            {
                OnMoveModule(null);
            }
            SetActivationStatusForModulesScrollRect(activate: true);
        }

        private IEnumerator PrepareMovingModuleMode()
        {
            yield return new WaitForEndOfFrame();
            _movingModuleMode = true;
        }

        protected override IEnumerator InitMenu()
        {
            yield break;
        }

        /// <summary>
        /// The result comes back through the callback. A null result counts as failure and is
        /// logged as NULL, and only success refreshes the modules list.
        /// </summary>
        private IEnumerator DisableSelectedModuleCoroutine(Guid targetId)
        {
            SetModuleResult result = null;
            yield return StartCoroutine(ZappitiClient.SetModule(targetId, disabled: true, delegate (SetModuleResult t)
            {
                result = t;
            }));
            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                string message = "NULL";
                if (result != null)
                {
                    message = result.ErrorCode.ToString();
                }
            Debug.LogError("Something went wrong while disabling module " + targetId + "(" + message + ")");
                yield break;
            }
            ModulesComponentReference.Refresh();
        }

        /// <summary>
        /// Same flow as disabling, with disabled set to false.
        /// </summary>
        private IEnumerator EnableModuleCoroutine(Guid targetId)
        {
            SetModuleResult result = null;
            yield return StartCoroutine(ZappitiClient.SetModule(targetId, disabled: false, delegate (SetModuleResult t)
            {
                result = t;
            }));
            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                string message = "NULL";
                if (result != null)
                {
                    message = result.ErrorCode.ToString();
                }
            Debug.LogError("Something went wrong while enabling module " + targetId + "(" + message + ")");
                yield break;
            }
            ModulesComponentReference.Refresh();
        }

        /// <summary>
        /// Ignored unless this menu is the current view. Passing null clears the showcase selection
        /// and hides its selector while keeping the remembered element; focus then moves to the
        /// modules list and the menu bar switches to the modules context.
        /// </summary>
        public void FocusDown()
        {
            if (!IsCurrentViewThisMenu())
            {
                return;
            }
            this.UpdateLastShowcaseElementSelected(null);
            FocusLastModuleElementOrFirst();
            this._context.ContextType = MenuBarContextsEnum.MainMenuModules;
            _currentAreaFocus = AreaFocus.Modules;
            // Recorded so that Show can restore this area after a Hide.
            _lastAreaFocusGetAction = _currentAreaFocus;
            if (OnFocusDown != null)
            {
                OnFocusDown();
            }
        }

        /// <summary>
        /// Mirror of FocusDown: clears the module selection, focuses the showcase list and switches
        /// the menu bar to the showcase context.
        /// </summary>
        public void FocusUp()
        {
            if (!IsCurrentViewThisMenu())
            {
                return;
            }
            this.UpdateLastModuleElementSelected(null);
            FocusLastShowcaseElementSelectedOrFirst();
            this._context.ContextType = MenuBarContextsEnum.MainMenuShowcaseModule;
            _currentAreaFocus = AreaFocus.Showcase;
            _lastAreaFocusGetAction = _currentAreaFocus;
            if (OnFocusUp != null)
            {
                OnFocusUp();
            }
        }

        private IEnumerator ResetModulesCoroutine()
        {
            ResetModulesResult resetModuleResult = null;
            yield return StartCoroutine(ZappitiClient.ResetModules(delegate (ResetModulesResult t)
            {
                resetModuleResult = t;
            }));
            // On success Reload refreshes both lists at once; otherwise the error code, or NULL,
            // is logged.
            if (resetModuleResult != null && resetModuleResult.ErrorCode == ErrorCode.Success)
            {
                Reload();
                yield break;
            }
            string message = "NULL";
            if (resetModuleResult != null)
            {
                message = resetModuleResult.ErrorCode.ToString();
            }
            Debug.LogError("Something went wrong while resetting modules (" + message + ")");
        }

        /// <summary>
        /// Swaps the moving module with target. Both pool elements are found by module Position,
        /// and then their Index values are exchanged. For example, moving from 2 to 5: the element
        /// at Position 2 takes Index 5, the one at Position 5 takes Index 2, and each
        /// Module.Position is set to its new Index.
        /// </summary>
        public void SetCurrentMovingModuleDestination(ScrollListElementModules target)
        {
            if (_moduleToMove == null)
            {
                Debug.LogError("You should not be able to access this method since no module is actually moving");
                return;
            }
            AbstractScrollListElementComponent<ModulesElement, ModulesComponent> abstractScrollListElementComponent = ModulesComponentReference.ScrollModules.GetPool().FirstOrDefault((AbstractScrollListElementComponent<ModulesElement, ModulesComponent> k) => k.Model.Module.Position == _moduleToMove.Index);
            AbstractScrollListElementComponent<ModulesElement, ModulesComponent> abstractScrollListElementComponent2 = ModulesComponentReference.ScrollModules.GetPool().FirstOrDefault((AbstractScrollListElementComponent<ModulesElement, ModulesComponent> k) => k.Model.Module.Position == target.Index);
            // Saved before it is overwritten, so the second element can take the first element's
            // old index.
            int index = abstractScrollListElementComponent.Index;
            abstractScrollListElementComponent.Index = abstractScrollListElementComponent2.Index;
            abstractScrollListElementComponent.SetPosition(abstractScrollListElementComponent.Index);
            abstractScrollListElementComponent.Model.Module.Position = (short)abstractScrollListElementComponent.Index;
            abstractScrollListElementComponent2.Index = index;
            abstractScrollListElementComponent2.SetPosition(abstractScrollListElementComponent2.Index);
            abstractScrollListElementComponent2.Model.Module.Position = (short)abstractScrollListElementComponent2.Index;
            UpdateModelsAndSeek();
        }

        /// <summary>
        /// A non-null target gets a ghost and freezes module scrolling; null unfreezes scrolling so
        /// the list can be scrolled again.
        /// </summary>
        public void SelectThisModuleForMovement(ScrollListElementModules target)
        {
            _moduleToMove = target;
            if (_moduleToMove != null)
            {
                CreateGhost();
            }
            SetActivationStatusForModulesScrollRect(_moduleToMove == null);
        }

        /// <summary>
        /// Instantiates the ghost prefab from Resources under this transform, then copies the
        /// moving module's grid size, background sprite and icon sprite onto it.
        /// </summary>
        private void CreateGhost()
        {
            _ghostMovingModule = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Buttons/ModuleGhost"), transform);
            _ghostMovingModule.GetComponent<RectTransform>().sizeDelta = _moduleToMove.GetComponent<Assets.Scripts.Components.Layout.GridElement>().GetCalculatedSize();
            _ghostMovingModule.GetComponent<Image>().sprite = _moduleToMove.Back.sprite;
            _ghostMovingModule.transform.Find("Icon").GetComponent<Image>().sprite = _moduleToMove.Icon.sprite;
        }

        public ScrollListElementModules GetCurrentMovingModule()
        {
            return _moduleToMove;
        }

        public bool OneModuleIsActuallyMoving()
        {
            return _moduleToMove != null;
        }

        /// <summary>
        /// The showcase is cleared before the request. On failure it stays empty and nothing is
        /// logged; on success the title is taken from the module's text and the menu is loaded for
        /// its Id and type.
        /// </summary>
        private IEnumerator SetModuleAsShowcase(ModuleButton source, MenuType menuType)
        {
            ShowcaseModuleReference.Clear();
            SetModuleAsShowcaseResult result = null;
            yield return StartCoroutine(ZappitiClient.SetModuleAsShowcase(source.Id, delegate (SetModuleAsShowcaseResult t)
            {
                result = t;
            }));
            if (result == null || result.ErrorCode != ErrorCode.Success)
            {
                yield break;
            }
            ShowcaseModuleReference.SetTitle(source.Text);
            yield return StartCoroutine(ShowcaseModuleReference.GetMenuCoroutine(source.Id, menuType));
        }

        /// <summary>
        /// Focus comes back from _lastAreaFocusGetAction, which is None until FocusUp or FocusDown
        /// has run. The fade-in lasts 0.5 seconds, and pending reloads and refocusing happen only
        /// when it finishes.
        /// </summary>
        private void Show()
        {
            _currentAreaFocus = _lastAreaFocusGetAction;
            if (OnFocusIn != null)
            {
                OnFocusIn();
            }
            // With the mouse enabled, the keyboard selector is hidden.
            if (RootController.Instance.IsMouseEnabled)
            {
                ShowcaseModuleReference.Selector.Hide();
            }
            ZappitiController.Instance.OverlayManager.SetImage(null, null);
            ZappitiController.Instance.BackgroundManager.SetImage(BackgroundTexture.name, BackgroundTexture);
            GetComponent<CanvasGroup>().interactable = true;
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnProgress = delegate (float p)
            {
                GetComponent<CanvasGroup>().alpha = p;
            };
            anim.OnFinish = delegate
            {
                GetComponent<CanvasGroup>().alpha = 1f;
                RefreshModuleAndShowcaseIfRequired();
                switch (_currentAreaFocus)
                {
                    case AreaFocus.Showcase:
                        FocusLastShowcaseElementSelectedOrFirst();
                        break;
                    case AreaFocus.Modules:
                        FocusLastModuleElementOrFirst();
                        break;
                }
            };
        }

        /// <summary>
        /// Fetches every module, lists them in a popup keyed by Id string and, once the popup
        /// closes, makes the chosen module the showcase.
        /// </summary>
        private IEnumerator ShowListModulesCanBeInShowcaseCoroutine()
        {
            ModulesResult modulesResult = null;
            yield return StartCoroutine(ZappitiClient.GetModules(ModuleRequestSubSet.All, delegate (ModulesResult t)
            {
                modulesResult = t;
            }));
            if (modulesResult == null || modulesResult.ErrorCode != ErrorCode.Success)
            {
                string message = "NULL";
                if (modulesResult != null)
                {
                    message = modulesResult.ErrorCode.ToString();
                }
            Debug.LogError("Something went wrong when retrieving modules : " + message);
                yield break;
            }
            Popup popup = new Popup();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            ModuleButton[] array = modulesResult.Modules;
            foreach (ModuleButton moduleButton in array)
            {
                // Labels are translated, lowercased, then title-cased, because ToTitleCase leaves
                // all-capital words as they are: a translation of "MY MOVIES" becomes "my movies"
                // and then "My Movies". Add throws if two modules share an Id.
                dictionary.Add(moduleButton.Id.ToString(), CultureInfo.CurrentCulture.TextInfo.ToTitleCase(LocalizationComponent.TranslateText(moduleButton.Text).ToLower()));
            }
            popup.Fill(dictionary, "Modules");
            popup.Show(RootController.Instance.Canvas.gameObject);
            yield return StartCoroutine(popup.WaitForClose());
            // The chosen key is matched back to its ModuleButton by comparing Id strings.
            ModuleButton source = modulesResult.Modules.FirstOrDefault((ModuleButton k) => k.Id.ToString() == popup.SelectedKey);
            this.SetAsShowcasedModuleSelected(source);
        }

        /// <summary>
        /// Same popup flow, limited to disabled modules. An empty result shows an information
        /// notice instead of a popup, and the chosen key is parsed back into a Guid so the module
        /// can be enabled.
        /// </summary>
        private IEnumerator ShowDisabledModulesAvailableCoroutine()
        {
            ModulesResult modulesResult = null;
            yield return StartCoroutine(ZappitiClient.GetModules(ModuleRequestSubSet.Disabled, delegate (ModulesResult t)
            {
                modulesResult = t;
            }));
            if (modulesResult == null || modulesResult.ErrorCode != ErrorCode.Success)
            {
                string message = "NULL";
                if (modulesResult != null)
                {
                    message = modulesResult.ErrorCode.ToString();
                }
            Debug.LogError("Something went wrong when retrieving modules : " + message);
                yield break;
            }
            if (!modulesResult.Modules.Any())
            {
                NotifierHelper.Show("Module.NoNewModules", NotificationType.Information);
                yield break;
            }
            Popup popup = new Popup();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            ModuleButton[] array = modulesResult.Modules;
            foreach (ModuleButton moduleButton in array)
            {
                dictionary.Add(moduleButton.Id.ToString(), CultureInfo.CurrentCulture.TextInfo.ToTitleCase(LocalizationComponent.TranslateText(moduleButton.Text).ToLower()));
            }
            popup.Fill(dictionary, "Modules");
            popup.Show(RootController.Instance.Canvas.gameObject);
            yield return StartCoroutine(popup.WaitForClose());
            EnableModuleSelected(new Guid(popup.SelectedKey));
        }

        /// <summary>
        /// Starts fully transparent with focus None, and Show then fades it in. GenerateEmptyMenu
        /// sets Menu to an empty one whose Id is Guid.Empty.
        /// </summary>
        private void Start()
        {
            _currentAreaFocus = AreaFocus.None;
            Instance = this;
            CanFilter = false;
            CanOrder = false;
            GetComponent<CanvasGroup>().alpha = 0f;
            _context = gameObject.AddComponent<MenuBarContextHolder>();
            _context.ContextType = MenuBarContextsEnum.MainMenuShowcaseModule;
            View.OnPlay.AddListener(OnPlayPress);
            GenerateEmptyMenu();
            Show();
            ZappitiController.Instance.OnNotificationReceived += ManageNotificationReceived;
        }

        private void ManageNotificationReceived(Notification notif)
        {
            // Only notifications with this Vid flag a showcase reload; all others are ignored.
            if (notif.Vid == "SCAS")
            {
                AskToReloadShowcase();
            }
        }

        /// <summary>
        /// Plays the media of the selected element only when it is a showcase element; a module
        /// element or no selection does nothing.
        /// </summary>
        protected void OnPlayPress()
        {
            var currentSelected = NavigationController.Instance.GetCurrentSelected(this.View);
            if (currentSelected == null)
            {
                return;
            }
            ScrollListElementShowcaseModule component = currentSelected.GetComponent<ScrollListElementShowcaseModule>();
            if (component == null)
            {
                return;
            }
            ZappitiController.Instance.PlaySelected(component.Model.Media);
        }

        private void GenerateEmptyMenu()
        {
            Menu = new Renvetec.Api.Common.Menu
            {
                Id = Guid.Empty
            };
        }

        /// <summary>
        /// Ends keyboard move mode: turns the UI back on, reloads the modules list and moves focus
        /// to the showcase list.
        /// </summary>
        private void StopMovingCurrentModule()
        {
            _movingModuleMode = false;
            SetActiveComponents(activate: true);
            if (OnMoveModuleEnded != null)
            {
                OnMoveModuleEnded();
            }
            ModulesComponentReference.Refresh();
            FocusUp();
        }

        /// <summary>
        /// Touch counterpart of StopMovingCurrentModule; focus is not moved.
        /// </summary>
        public void StopMovingModuleModeTouch()
        {
            _movingModuleMode = false;
            SetActiveComponents(activate: true);
            if (OnMoveModuleEnded != null)
            {
                OnMoveModuleEnded();
            }
            ModulesComponentReference.Refresh();
        }

        public MenuBarContextsEnum CurrentMenuBarContext()
        {
            return _context.ContextType;
        }

        private void Update()
        {
            // Move input is read in Update, while focus switching happens in LateUpdate.
            if (_movingModuleMode)
            {
                UpdateWhenMovingModule();
            }
        }

        private void LateUpdate()
        {
            if (!IsCurrentViewThisMenu())
            {
                return;
            }
            // Up moves focus to the showcase only when the showcase has items; Down always moves
            // to the modules list.
            if (UnityEngine.Input.GetKeyDown(KeyCode.UpArrow) && !this.ShowcaseModuleReference.ScrollShowcase.IsEmpty)
            {
                FocusUp();
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.DownArrow))
            {
                FocusDown();
            }
        }

        private void UpdateWhenMovingModule()
        {
            if (_movingModuleTouchMode)
            {
                UpdateWhenMovingModulesTouch();
                return;
            }
            UpdateWhenMovingModuleNonTouchMode();
        }

        /// <summary>
        /// Left and Right move the module one step within bounds, and the arrow indicators are
        /// refreshed even when a move is refused. For example, with 6 modules, Right at Index 5 is
        /// ignored because 5 is not below 6 - 1. Submit saves the positions; Options or Cancel
        /// leave without sending them to the server.
        /// </summary>
        private void UpdateWhenMovingModuleNonTouchMode()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.LeftArrow))
            {
                if (_moduleToMove.Index > 0)
                {
                    MoveModuleToTheLeft();
                }
                UpdateArrowsVisualisers();
            }
            else if (UnityEngine.Input.GetKeyDown(KeyCode.RightArrow))
            {
                if (_moduleToMove.Index < ModulesComponentReference.ScrollModules.GetTotalSize() - 1)
                {
                    MoveModuleToTheRight();
                }
                UpdateArrowsVisualisers();
            }
            if (UnityEngine.Input.GetButtonDown("Submit"))
            {
                SetNewPositionsModules();
            }
            if (UnityEngine.Input.GetButtonDown("Options") || UnityEngine.Input.GetButtonDown("Cancel"))
            {
                StopMovingCurrentModule();
            }
        }

        /// <summary>
        /// Searches the showcase menu's buttons for the Id; returns null when there is no showcase
        /// menu or no match.
        /// </summary>
        public override Button GetButton(Guid currentId)
        {
            if (ShowcaseModuleReference == null || ShowcaseModuleReference.Menu == null)
            {
                return null;
            }
            for (int i = 0; i < ShowcaseModuleReference.Menu.Buttons.Length; i++)
            {
                if (ShowcaseModuleReference.Menu.Buttons[i].Id == currentId)
                {
                    return ShowcaseModuleReference.Menu.Buttons[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The ghost follows Input.mousePosition. Once no touches remain, the selected module is
        /// dropped, but touch move mode stays on.
        /// </summary>
        private void UpdateWhenMovingModulesTouch()
        {
            if (_ghostMovingModule != null)
            {
                _ghostMovingModule.transform.position = UnityEngine.Input.mousePosition;
            }
            if (UnityEngine.Input.touchCount == 0)
            {
                DeselectMovingModuleIfAny();
            }
        }

        /// <summary>
        /// Sets the module's feedback back to the not-selected touch state and destroys the ghost.
        /// </summary>
        private void DeselectMovingModuleIfAny()
        {
            if (_moduleToMove != null)
            {
                _moduleToMove.SetFeedbackState(ModuleElementFeedbackState.MovingModeButNotSelectedTouch);
                _moduleToMove = null;
                UnityEngine.Object.Destroy(_ghostMovingModule);
                _ghostMovingModule = null;
            }
        }

        /// <summary>
        /// Turns navigation, the root controller, the top bar (when present), the entrance triggers
        /// and both scroll rects on or off together, and dims the showcase list to 0.2 alpha while
        /// off.
        /// </summary>
        private void SetActiveComponents(bool activate)
        {
            RootController.Instance.GetComponent<NavigationController>().enabled = activate;
            RootController.Instance.enabled = activate;
            if (StandaloneTopBarComponent.Instance != null)
            {
                StandaloneTopBarComponent.Instance.gameObject.SetActive(activate);
            }
            SetActivationStatusForEntranceListTriggers(activate);
            SetActivationStatusForModulesScrollRect(activate);
            SetActivationStatusForShowcaseScrollRect(activate);
            CanvasGroup component = ShowcaseModuleReference.ScrollShowcase.GetComponent<CanvasGroup>();
            component.alpha = (activate ? 1f : 0.2f);
            component.interactable = activate;
        }

        private void SetActivationStatusForEntranceListTriggers(bool activate)
        {
            EntranceModules.SetActive(activate);
            EntranceShowcaseModule.SetActive(activate);
        }

        private void SetActivationStatusForShowcaseScrollRect(bool activate)
        {
            ScrollRect component = this.ShowcaseModuleReference.ScrollShowcase.gameObject.GetComponent<ScrollRect>();
            component.enabled = activate;
        }

        private void SetActivationStatusForModulesScrollRect(bool activate)
        {
            ScrollRect component = this.ModulesComponentReference.ScrollModules.gameObject.GetComponent<ScrollRect>();
            component.enabled = activate;
        }

        /// <summary>
        /// Swaps with the neighbour whose Position is one higher. For example, at Index 3 the
        /// element at Position 4 moves to 3 and the moving module moves to 4; UpdateModelsAndSeek
        /// then reorders the models.
        /// </summary>
        private void MoveModuleToTheRight()
        {
            AbstractScrollListElementComponent<ModulesElement, ModulesComponent> abstractScrollListElementComponent = ModulesComponentReference.ScrollModules.GetPool().FirstOrDefault((AbstractScrollListElementComponent<ModulesElement, ModulesComponent> k) => k.Model.Module.Position == _moduleToMove.Index + 1);
            abstractScrollListElementComponent.Index--;
            abstractScrollListElementComponent.SetPosition(abstractScrollListElementComponent.Index);
            abstractScrollListElementComponent.Model.Module.Position = (short)abstractScrollListElementComponent.Index;
            _moduleToMove.Index++;
            _moduleToMove.SetPosition(_moduleToMove.Index);
            _moduleToMove.Model.Module.Position = (short)_moduleToMove.Index;
            UpdateModelsAndSeek();
        }

        /// <summary>
        /// Mirror of MoveModuleToTheRight, using the neighbour whose Position is one lower.
        /// </summary>
        private void MoveModuleToTheLeft()
        {
            AbstractScrollListElementComponent<ModulesElement, ModulesComponent> abstractScrollListElementComponent = ModulesComponentReference.ScrollModules.GetPool().FirstOrDefault((AbstractScrollListElementComponent<ModulesElement, ModulesComponent> k) => k.Model.Module.Position == _moduleToMove.Index - 1);
            abstractScrollListElementComponent.Index++;
            abstractScrollListElementComponent.SetPosition(abstractScrollListElementComponent.Index);
            abstractScrollListElementComponent.Model.Module.Position = (short)abstractScrollListElementComponent.Index;
            _moduleToMove.Index--;
            _moduleToMove.SetPosition(_moduleToMove.Index);
            _moduleToMove.Model.Module.Position = (short)_moduleToMove.Index;
            UpdateModelsAndSeek();
        }

        /// <summary>
        /// Rebuilds the model list sorted by the updated Positions, then seeks the list to the
        /// moving module's index.
        /// </summary>
        private void UpdateModelsAndSeek()
        {
            List<ModulesElement> models = (from element in ModulesComponentReference.ScrollModules.GetModels()
                                           orderby element.Module.Position
                                           select element).ToList();
            ModulesComponentReference.ScrollModules.UpdateModels(models);
            ModulesComponentReference.ScrollModules.SeekIndex(_moduleToMove.Index);
        }

        /// <summary>
        /// Maps each pooled element's module Id to its current Index, so only elements in the pool
        /// are sent. Add throws on a duplicate Id.
        /// </summary>
        public void SetNewPositionsModules()
        {
            List<AbstractScrollListElementComponent<ModulesElement, ModulesComponent>> pool = ModulesComponentReference.ScrollModules.GetPool();
            Dictionary<Guid, int> dictionary = new Dictionary<Guid, int>();
            foreach (AbstractScrollListElementComponent<ModulesElement, ModulesComponent> item in pool)
            {
                dictionary.Add(item.Model.Module.Id, item.Index);
            }
            StartCoroutine(SetNewPositionsModulesCoroutine(dictionary));
        }

        /// <summary>
        /// Whatever the server answers, a notice is shown and move mode ends, which also reloads
        /// the modules list.
        /// </summary>
        private IEnumerator SetNewPositionsModulesCoroutine(Dictionary<Guid, int> positions)
        {
            ModulesPositionsResult positionResult = null;
            yield return StartCoroutine(ZappitiClient.UpdateModulesPositions(positions, delegate (ModulesPositionsResult t)
            {
                positionResult = t;
            }));
            if (positionResult == null || positionResult.ErrorCode != ErrorCode.Success)
            {
                NotifierHelper.Show("Module.MoveFailed", NotificationType.Error);
            }
            else
            {
                NotifierHelper.Show("Module.MoveSuccess", NotificationType.Information);
            }
            StopMovingCurrentModule();
        }

        /// <summary>
        /// The left arrow is enabled when Index &gt; 0 and the right arrow when Index &lt; total -
        /// 1; nothing is raised while no module is moving.
        /// </summary>
        private void UpdateArrowsVisualisers()
        {
            if (!(_moduleToMove == null))
            {
                if (OnUpdateLeftArrowMovingModuleStatus != null)
                {
                    OnUpdateLeftArrowMovingModuleStatus(_moduleToMove.Index > 0);
                }
                if (OnUpdateRightArrowMovingModuleStatus != null)
                {
                    OnUpdateRightArrowMovingModuleStatus(_moduleToMove.Index < ModulesComponentReference.ScrollModules.GetTotalSize() - 1);
                }
            }
        }

        /// <summary>
        /// Only flags both lists and passes the request to the base class; the coroutine then
        /// finishes at once.
        /// </summary>
        public override IEnumerator UpdateMenu()
        {
            AskToReloadMenu();
            yield break;
        }

        /// <summary>
        /// index must lie within the showcase menu's Buttons array, and Menu must be set.
        /// </summary>
        public Button GetButtonAt(int index)
        {
            return ShowcaseModuleReference.Menu.Buttons[index];
        }
    }
}
