/*
 * Builds a scrolling menu through a ScrollRectComponent and runs queued poster downloads with a
 * limit. InitMenu, started from Start, creates the queue. It then either shows the empty indicator
 * or reaches ReInstanciateButtons, which sorts, loads theme settings, lays out the scroll view,
 * applies the background and fades in. Update starts at most one queued coroutine per frame, keeps
 * at most four running, and starts none while the list scrolls fast. FadeIn and FadeOut are passed
 * to every child ActorButtonComponent; _isUnloading stops a finishing fade-in from activating a
 * menu that is unloading.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.Backstage;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Components.UI;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Menu
{
    public class ScrollMenuComponent : MenuComponent
    {
        public Canvas canvas;
        public ScrollRectComponent ScrollRectComponent;
        /// <summary>
        /// Counts the PlayEnumerator coroutines in flight; Update raises it and PlayEnumerator
        /// lowers it when its routine ends.
        /// </summary>
        private int _runningDownRequest = 0;
        private const int _maxRunningRequest = 4;
        private Coroutine _showPageCoroutine;

        public bool IsActive = true;
        /// <summary>
        /// Pending coroutines, started by Update in FIFO order; RefreshButton queues poster loads
        /// here.
        /// </summary>
        public Queue<IEnumerator> CurrentDownloadsAsked;

        public override void SetActive(bool value)
        {
            if(value)
            {
                // The empty indicator is updated only on activation; deactivating leaves it as it
                // is.
                IsEmpty.SetActive(this.Menu.Buttons == null);
            }
            IsActive = value;
        }

        public bool ScrollRectMoving()
        {
            // Scrolling counts as fast above 40 units per second of vertical speed in either
            // direction, so a velocity of -55 blocks downloads.
            return System.Math.Abs(ScrollRectComponent.ScrollRect.velocity.y) > 40;
        }


        void Start()
        {
            StartCoroutine(InitMenu());
        }

        void Update()
        {
            // At most one routine is dequeued per frame, so ten queued loads on an idle list start
            // over four frames, reach the cap of four, and the rest wait for free slots.
            if(CurrentDownloadsAsked.Count > 0 && _runningDownRequest < _maxRunningRequest && !ScrollRectMoving())
            {
                StartCoroutine(PlayEnumerator(CurrentDownloadsAsked.Dequeue()));
                _runningDownRequest++;
                // Checked after each dequeue, when the remaining count is a multiple of 12,
                // including zero. From 25 queued, the step that leaves 24 unloads unused assets,
                // and so does the step that leaves 12.
                if(CurrentDownloadsAsked.Count % 12 == 0)
                {
                    RootController.Instance.UnloadUnusedAssets();
                }
            }
        }


        /// <summary>
        /// Steps the inner routine by hand inside a LoadingItem scope, and waits between steps
        /// while the list scrolls fast. The running count drops only after the routine is
        /// exhausted.
        /// </summary>
        private IEnumerator PlayEnumerator(IEnumerator methodToCoroutine)
        {
            using (new LoadingItem())
            {
                bool isEnded = methodToCoroutine.MoveNext();

                while (isEnded)
                {
                    // A value the inner routine yields, such as a nested coroutine, is forwarded,
                    // so the slot stays held until it completes.
                    yield return methodToCoroutine.Current;
                    while (ScrollRectMoving())
                    {
                        yield return null;
                    }
                    isEnded = methodToCoroutine.MoveNext();
                }
                _runningDownRequest--;
            }
        }

        public override void FadeIn()
        {
            StartCoroutine(FadeInCoroutine());
        }

        /// <summary>
        /// The background load is started but not awaited. The stages are marked dirty and
        /// registered as active, and the buttons fade in only after WaitStageReady completes.
        /// </summary>
        public IEnumerator FadeInCoroutine()
        {
            StartCoroutine(ApplyBackgroundCoroutine());
            _isUnloading = false;
            foreach (var stage in GetMenuStages())
            {
                stage.SetDirty(true);
            }

            ZappitiController.Instance.StageDirector.SetCurrentActiveStages(GetMenuStages());
            ZappitiController.Instance.InitSort(this.gameObject.name, this);

            yield return StartCoroutine(WaitStageReady());

            var buttonComponents = GetComponentsInChildren<ActorButtonComponent>();
            foreach (var actorButtonComponent in buttonComponents)
            {
                actorButtonComponent.FadeIn();
            }

        }

        public override void FadeOut()
        {
            // Makes OnFadeInCompleted skip SetActiveMenus for this menu.
            _isUnloading = true;
            var buttonComponents = GetComponentsInChildren<ActorButtonComponent>();
            foreach (var actorButtonComponent in buttonComponents)
            {
                actorButtonComponent.FadeOut();
            }
        }

        public override void OnFadeInCompleted()
        {
            // The camera rotation is reset only when this is the last menu component.
            if (ZappitiController.Instance.LastMenuComponent == this)
            {
                RootController.Instance.MainCamera.transform.eulerAngles = new Vector3(0, 0, 0);
            }

            if (!_isUnloading)
            {
                ZappitiController.Instance.SetActiveMenus(MenuIndex);
            }
        }

        /// <summary>
        /// Does nothing for a button without an icon. Otherwise it requests a poster at the theme
        /// texture size, buffers the sprite under the icon and size, and applies it. A null result
        /// leaves the tile unchanged.
        /// </summary>
        public IEnumerator LoadButtonPoster(ModelButtonComponent buttonComponent)
        {
            if (buttonComponent.Button.Icon != null)
            {
                yield return StartCoroutine(
                    ZappitiBusiness.Instance.GetSprite(buttonComponent.Button.Icon, PictureTypeEnum.Poster, _menuSettings.TextureWidth,
                        _menuSettings.TextureHeight,
                        result =>
                        {
                            if (result != null)
                            {
                                ZappitiController.Instance.AddSpriteToBuffer(buttonComponent.Button.Icon, result,
                                    _menuSettings.TextureWidth,
                                    _menuSettings.TextureHeight);
                                buttonComponent.SetTexture(result);
                                buttonComponent.Refresh();
                            }
                        }, false));
            }
        }

        public override void RefreshButton(Renvetec.Api.Common.Button button)
        {
            foreach (var modelButtonComponent in ScrollRectComponent.ModelButtons)
            {
                // Only the first button with a matching Id is updated; when no button matches,
                // nothing changes.
                if (modelButtonComponent.Button != null && modelButtonComponent.Button.Id == button.Id)
                {
                    // The icon is compared before FillFrom overwrites it.
                    bool isIconChanged = modelButtonComponent.Button.Icon != button.Icon;
                    modelButtonComponent.Button.FillFrom(button);
                    if (isIconChanged)
                    {
                        var sprite =
                            ZappitiController.Instance.GetSpriteFromBuffer(modelButtonComponent.Button.Icon,
                                _menuSettings.TextureWidth, _menuSettings.TextureHeight);
                        // The texture is set even when the buffer has no sprite, so the tile gets
                        // null until the queued download supplies the poster.
                        modelButtonComponent.SetTexture(sprite);
                        if (sprite == null)
                        {
                            CurrentDownloadsAsked.Enqueue(LoadButtonPoster(modelButtonComponent));
                        }
                    }
                    modelButtonComponent.Refresh();
                    return;
                }
            }
        }

        public override StageComponent[] GetMenuStages()
        {
            return ScrollRectComponent.GetStages();   
        }

        public override void RefreshPage()
        {
            StartCoroutine(ReInstanciateButtons());
        }

        /// <summary>
        /// Runs in order: sort, find the settings, stop if there are none, initialize the scroll
        /// view and wait for it, start the background without waiting, then mark the menu ready and
        /// fade in.
        /// </summary>
        public override IEnumerator ReInstanciateButtons()
        {
            SortButtons();
            GetMenuSettings();
            if (_menuSettings == null)
                yield break;
            yield return StartCoroutine(ScrollRectComponent.Init());
            StartCoroutine(ApplyBackgroundCoroutine());
            IsReady = true;
            FadeIn();
        }

        public override void Reload()
        {
            // InstanciateButtonsCoroutine only starts ReInstanciateButtons and does not wait for
            // it.
            StartCoroutine(InstanciateButtonsCoroutine());
        }

        protected override IEnumerator InitMenu()
        {
            IsReady = false;
            IsEmpty.SetActive(false);
            canvas.worldCamera = RootController.Instance.MainCamera;
            CurrentDownloadsAsked = new Queue<IEnumerator>();
            // A menu without buttons clears the active stages, shows the empty indicator and
            // counts as ready.
            if (Menu.Buttons == null)
            {
                ZappitiController.Instance.StageDirector.SetCurrentActiveStages(null);
                IsEmpty.SetActive(true);
                IsReady = true;
                yield break;
            }
            yield return StartCoroutine(InstanciateButtonsCoroutine());
        }

        private void GetMenuSettings()
        {
            if (Menu == null)
            {
                OnFadeIn();
            }
            //Find the ThemeSetting Matching with the Menu Code
            if (ZappitiBusiness.Instance.ThemeSettings != null)
            {
                // Matches the settings by Menu.Code. SingleOrDefault throws when more than one
                // entry matches. When ThemeSettings is null, _menuSettings keeps the value it
                // already had.
                _menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == Menu.Code);
            }

            if (_menuSettings == null)
            {
                // _menuSettings stays null here, and ReInstanciateButtons stops when it finds it
                // null.
                Debug.LogError("Unable to find ThemeSetting for Menu.Code = '" + Menu.Code + "'");
                OnFadeIn();
                return;
            }

            if (_menuSettings.ScrollMenuSettings == null)
            {
                // A default ScrollMenuSettings gives ComputeLayout an object to read.
                _menuSettings.ScrollMenuSettings = new ScrollMenuSettings();
            }

            //Set Grid Layout
            this.ScrollRectComponent.ComputeLayout(_menuSettings);
            IsReady = true;
        }

        private IEnumerator InstanciateButtonsCoroutine()
        {
            StartCoroutine(ReInstanciateButtons());
            yield break;
        }

        /// <summary>
        /// A background that is already loaded is reused and pushed again only when this is the
        /// last menu. This early return skips OnFadeIn. Otherwise Menu.Background overrides the
        /// theme variation, the buffer is tried first, and the image is downloaded at 1920×1080
        /// only on a miss.
        /// </summary>
        public IEnumerator ApplyBackgroundCoroutine()
        {
            if (BackgroundTexture != null)
            {
                if (ZappitiController.Instance.LastMenuComponent == this)
                {
                    ZappitiController.Instance.BackgroundManager.SetImage(BackgroundTexture.name, BackgroundTexture);
                }
                yield break;
            }

            string background = GetBackgroundVariation(_menuSettings.Background);

            if (!string.IsNullOrEmpty(Menu.Background))
            {
                background = Menu.Background;
            }

            Sprite result =
                ZappitiController.Instance.GetSpriteFromBuffer(background, 1920, 1080);

            if (result == null)
            {
                yield return StartCoroutine(
                    ZappitiBusiness.Instance.GetSprite(
                        background, PictureTypeEnum.Background, 1920, 1080,
                        spriteResult => { result = spriteResult; }, true));
            }

            if (result != null)
            {
                ZappitiController.Instance.AddSpriteToBuffer(background,
                        result, 1920, 1080);
                BackgroundTexture = result;

                if (ZappitiController.Instance.LastMenuComponent == this)
                {
                    ZappitiController.Instance.BackgroundManager.SetImage(background, BackgroundTexture);
                }
            }

            OnFadeIn();
        }

        public override IEnumerator UpdateMenu()
        {
            MenuResult menuResult = null;
            yield return StartCoroutine(
                ZappitiClient.GetMenu(Menu.Id, MenuType, ZappitiBusiness.Instance.IsParentalControlActive,
                    result => menuResult = result));

            // The fetched menu replaces the current one, then AskToReloadMenu is called.
            Menu = menuResult.Menu;
            AskToReloadMenu();
        }

        public override void RefreshButtonLayout()
        {
            // Not used in scrollmenu
        }

        public override void OnContextualSelect(ActorButtonComponent actorButtonComponent)
        {
            // Not used in scrollmenu
        }

        public override List<Page> GetAllPages()
        {
            throw new NotImplementedException();
        }
    }
}
