/*
 * A Unity page of actor buttons that animates itself in and out with tween components added to its
 * own GameObject and tracks its visibility in State and IsLoaded. FadeIn activates the object,
 * marks it Animating and starts a scale-and-alpha tween, optionally with a vertical slide. The
 * tweens' completion event calls FadeInCompleted, which wires each button's navigation through
 * Select, asks NavigationController to focus one button and marks the page Showed. FadeOut marks
 * it Animating, clears IsLoaded at once and starts an exit tween whose completion calls
 * DisableAfterAnimation to deactivate the object and mark it Hidden.
 */
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Controllers;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components
{
    public class Page : MonoBehaviour
    {
        public List<ModelButtonComponent> ModelButtons = new List<ModelButtonComponent>();
        public GridLayoutGroup GridLayoutGroup;

        public CanvasGroup CanvasGroup;

        public TriggerSelectableComponent PagePlus;

        public TriggerSelectableComponent PageMinus;

        public List<ActorButtonComponent> ActorButtons = new List<ActorButtonComponent>();

        public Stage.StageComponent Stage;

        /// <summary>
        /// Set to Animating when FadeIn or FadeOut starts, to Showed by FadeInCompleted and to
        /// Hidden by DisableAfterAnimation.
        /// </summary>
        public PageState State;

        private TweenRectTransform _tweenAnimRect;

        private TweenScale _tweenAnimScale;

        /// <summary>
        /// Only the first UsedInPage entries of ActorButtons are toggled by SetActive; the rest are
        /// left untouched.
        /// </summary>
        public int UsedInPage;

        /// <summary>
        /// True only between a finished fade-in and the next FadeOut call, which clears it when the
        /// exit starts rather than when the exit ends.
        /// </summary>
        public bool IsLoaded = false;

        public int PageIndex;

        /// <summary>
        /// Passed unchanged, together with PageIndex, to every button's SetNavigation.
        /// </summary>
        public int TotalButtonsOnPages;

        /// <summary>
        /// Index into ActorButtons that FadeInCompleted tries to focus; a value at or past the
        /// button count is skipped.
        /// </summary>
        public int ButtonIndexToSelect;

        /// <summary>
        /// Adds the tween component on first access and reuses it afterwards, so all in and out
        /// animations share one instance per tween type and overwrite each other's settings. It
        /// never looks for a component of that type already on the object.
        /// </summary>
        public TweenRectTransform TweenAnimRect
        {
            get
            {
                if (_tweenAnimRect == null)
                {
                    _tweenAnimRect = this.gameObject.AddComponent<TweenRectTransform>();
                }
                return _tweenAnimRect;
            }
        }

        public TweenScale TweenAnimScale
        {
            get
            {
                if (_tweenAnimScale == null)
                {
                    _tweenAnimScale = this.gameObject.AddComponent<TweenScale>();
                }
                return _tweenAnimScale;
            }
        }

        private TweenCanvasAlpha _tweenAnimAlpha;

        public TweenCanvasAlpha TweenAnimAlpha
        {
            get
            {
                if (_tweenAnimAlpha == null)
                {
                    _tweenAnimAlpha = this.gameObject.AddComponent<TweenCanvasAlpha>();
                }
                return _tweenAnimAlpha;
            }
        }

        private void Start()
        {
        }



        /// <summary>
        /// Runs as the tween completion callback after a fade-in or BackToNeutral. Navigation is
        /// wired here rather than in FadeIn, so it is set up once the page is in its final place.
        /// </summary>
        public void FadeInCompleted()
        {
            for (var i = 0; i < ActorButtons.Count; i++)
            {
                ActorButtonComponent button = ActorButtons[i];
                var menuSettings = button.MenuSettings;
                if (menuSettings != null)
                {
                    // Buttons without MenuSettings get no navigation. The rest receive their
                    // index, the grid size and Select, which resolves their neighbours by index.
                    button.SetNavigation(i, menuSettings.PageMenuSettings.ColCount, menuSettings.PageMenuSettings.RowCount, Select, TotalButtonsOnPages, PageIndex);
                }
            }

            try
            {
                // A negative ButtonIndexToSelect still passes this check and makes the indexer
                // throw ArgumentOutOfRangeException. The catch below logs it, and the state
                // updates after the try block still run.
                if (ActorButtons.Count > ButtonIndexToSelect)
                {
                    NavigationController.Instance.TryToSetMenuFocus(ActorButtons[ButtonIndexToSelect].gameObject);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }


            // Runs even if focusing failed, so NavigationController is still flagged to take
            // focus.
            NavigationController.Instance.TryToGetFocus = true;
            State = Components.PageState.Showed;
            IsLoaded = true;
        }

        /// <summary>
        /// Maps a neighbour index from button navigation to a Selectable. With 6 buttons, -1 gives
        /// PageMinus, 6 gives PagePlus, and 3 gives the Button component on button 3's GameObject.
        /// </summary>
        private Selectable Select(int selected)
        {
            if (selected < 0)
            {
                return this.PageMinus.Selectable;
            }

            // ReferenceEquals skips Unity's overloaded null check, so a destroyed but still
            // referenced Button passes and GetComponent is called. The result is looked up on the
            // GameObject rather than taken from the Button field.
            return selected >= ActorButtons.Count ? PagePlus.Selectable : (ReferenceEquals(ActorButtons[selected].Button, null) ? null : ActorButtons[selected].GetComponent<Button>());
        }

        /// <summary>
        /// The object must be activated before the tweens start, because its components only update
        /// while it is active.
        /// </summary>
        public void FadeIn(AnimationDirection animationDirection)
        {
            State = Components.PageState.Animating;
            this.gameObject.SetActive(true);

            // Always runs first and sets the scale tween's completion to FadeInCompleted and the
            // alpha to fade from 0 to 1. The slide set up below only adds a position tween and
            // reconfigures scale.
            FadeInFromBack();

            // Down and Right slide in from below, Up and Left from above. None replays the back
            // fade, which restarts the same scale and alpha tweens.
            switch (animationDirection)
            {
                case AnimationDirection.OnDown:
                    FadeInFromDown();
                    break;
                case AnimationDirection.OnUp:
                    FadeInFromUp();
                    break;
                case AnimationDirection.OnLeft:
                    FadeInFromUp();
                    break;
                case AnimationDirection.OnRight:
                    FadeInFromDown();
                    break;
                case AnimationDirection.None:
                    FadeInFromBack();
                    break;
                default:
                    break;
            }

            // Each button runs its own fade-in alongside the page tweens.
            foreach (var button in ActorButtons)
            {
                button.FadeIn();
            }
        }

        /// <summary>
        /// Unlike FadeIn, this leaves the object active. It only becomes inactive when the exit
        /// tween completes and calls DisableAfterAnimation.
        /// </summary>
        public void FadeOut(AnimationDirection animationDirection)
        {
            State = Components.PageState.Animating;
            // The exit runs opposite to the entry: Down and Right leave upward, Up and Left
            // downward, and None scales up and fades out. Unlisted values start no tween but still
            // mark the page Animating.
            switch (animationDirection)
            {
                case AnimationDirection.OnDown:
                    FadeOutToUp();
                    break;
                case AnimationDirection.OnUp:
                    FadeOutToDown();
                    break;
                case AnimationDirection.OnLeft:
                    FadeOutToDown();
                    break;
                case AnimationDirection.OnRight:
                    FadeOutToUp();
                    break;
                case AnimationDirection.None:
                    FadeOutToFront();
                    break;
                default:
                    break;
            }

            IsLoaded = false;
        }

        /// <summary>
        /// Scales from 0.9 to 1 and fades alpha from 0 to 1 over 0.5 seconds on an ease-in-out
        /// curve. Completion is hooked only to the scale tween.
        /// </summary>
        private void FadeInFromBack()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.FromScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.ToScale = new Vector3(1f, 1f, 1f);
            // A new UnityEvent replaces any listeners left by earlier animations, so only
            // FadeInCompleted fires for this run.
            TweenAnimScale.OnCompleted = new UnityEvent();
            TweenAnimScale.OnCompleted.AddListener(FadeInCompleted);

            TweenAnimAlpha.AlphaCurve = curve;
            TweenAnimAlpha.FromAlpha = 0;
            TweenAnimAlpha.ToAlpha = 1;
            TweenAnimAlpha.Duration = duration;
            // Both tweens share the duration and curve, so they finish together even though alpha
            // starts first.
            TweenAnimAlpha.DoRun();

            TweenAnimScale.DoRun();
        }

        /// <summary>
        /// Slides from 1080 units below to the origin while scaling from 0.9 to 1. The scale tween
        /// keeps whatever completion listener it already had, because this method doesn't replace
        /// it.
        /// </summary>
        private void FadeInFromDown()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(0, -1080, 0);
            TweenAnimRect.ToPosition = new Vector3(0, 0, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            // Completion is hooked to the position tween, so navigation and focus are set up once
            // the slide ends.
            TweenAnimRect.OnCompleted.AddListener(FadeInCompleted);

            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.FromScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.ToScale = new Vector3(1f, 1f, 1f);

            TweenAnimScale.DoRun();
            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Mirrors FadeInFromDown, starting 1080 units above the origin instead.
        /// </summary>
        private void FadeInFromUp()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(0, 1080, 0);
            TweenAnimRect.ToPosition = new Vector3(0, 0, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            TweenAnimRect.OnCompleted.AddListener(FadeInCompleted);


            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.FromScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.ToScale = new Vector3(1f, 1f, 1f);

            TweenAnimScale.DoRun();
            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Same slide-and-scale pattern on the x axis, starting 1920 units to the left.
        /// </summary>
        private void FadeInFromLeft()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(-1920, 0, 0);
            TweenAnimRect.ToPosition = new Vector3(0, 0, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            TweenAnimRect.OnCompleted.AddListener(FadeInCompleted);


            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.FromScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.ToScale = new Vector3(1f, 1f, 1f);

            TweenAnimScale.DoRun();
            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Same as FadeInFromLeft but starting 1920 units to the right.
        /// </summary>
        private void FadeInFromRight()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(1920, 0, 0);
            TweenAnimRect.ToPosition = new Vector3(0, 0, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            TweenAnimRect.OnCompleted.AddListener(FadeInCompleted);


            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.FromScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.ToScale = new Vector3(1f, 1f, 1f);

            TweenAnimScale.DoRun();
            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Shrinks from 1 to 0.9 without touching alpha, then deactivates the page through
        /// DisableAfterAnimation.
        /// </summary>
        private void FadeOutToBack()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.FromScale = new Vector3(1f, 1f, 1f);
            TweenAnimScale.ToScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.OnCompleted = new UnityEvent();
            TweenAnimScale.OnCompleted.AddListener(DisableAfterAnimation);

            TweenAnimScale.DoRun();
        }

        /// <summary>
        /// Grows the page from 1 to 1.5 while fading alpha from 1 to 0, then deactivates it when
        /// the scale tween completes.
        /// </summary>
        private void FadeOutToFront()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.FromScale = new Vector3(1f, 1f, 1f);
            TweenAnimScale.ToScale = new Vector3(1.5f, 1.5f, 1.5f);
            TweenAnimScale.OnCompleted = new UnityEvent();
            TweenAnimScale.OnCompleted.AddListener(DisableAfterAnimation);

            TweenAnimAlpha.AlphaCurve = curve;
            TweenAnimAlpha.FromAlpha = 1;
            TweenAnimAlpha.ToAlpha = 0;
            TweenAnimAlpha.Duration = duration;
            TweenAnimAlpha.DoRun();

            TweenAnimScale.DoRun();
        }


        /// <summary>
        /// Slides the page from its current y back to the origin, forcing x to 0. It then reruns
        /// FadeInCompleted, which rewires navigation and focus. State is not set to Animating
        /// during this tween.
        /// </summary>
        public void BackToNeutral()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(-0, this.gameObject.transform.localPosition.y, 0);
            TweenAnimRect.ToPosition = new Vector3(0, 0, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            TweenAnimRect.OnCompleted.AddListener(FadeInCompleted);

            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Starts from the page's current y, so an exit begun mid-slide doesn't jump back to the
        /// origin first.
        /// </summary>
        private void FadeOutToUp()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(0, this.gameObject.transform.localPosition.y, 0);
            TweenAnimRect.ToPosition = new Vector3(0, 1080, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            TweenAnimRect.OnCompleted.AddListener(DisableAfterAnimation);
            // Clears the scale tween's completion so a FadeInCompleted listener left from the
            // fade-in doesn't fire during the exit. Only the position tween disables the page.
            TweenAnimScale.OnCompleted = new UnityEvent();


            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.ToScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.FromScale = new Vector3(1f, 1f, 1f);

            TweenAnimScale.DoRun();
            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Mirrors FadeOutToUp, ending 1080 units below the origin.
        /// </summary>
        private void FadeOutToDown()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(0, this.gameObject.transform.localPosition.y, 0);
            TweenAnimRect.ToPosition = new Vector3(0, -1080, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            TweenAnimRect.OnCompleted.AddListener(DisableAfterAnimation);
            TweenAnimScale.OnCompleted = new UnityEvent();


            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.ToScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.FromScale = new Vector3(1f, 1f, 1f);

            TweenAnimScale.DoRun();
            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Starts from the page's current x and ends 1920 units to the left. Completion on the
        /// position tween disables the page.
        /// </summary>
        private void FadeOutToLeft()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(this.gameObject.transform.localPosition.x, 0, 0);
            TweenAnimRect.ToPosition = new Vector3(-1920, 0, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            TweenAnimRect.OnCompleted.AddListener(DisableAfterAnimation);


            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.ToScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.FromScale = new Vector3(1f, 1f, 1f);

            TweenAnimScale.DoRun();
            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Same as FadeOutToLeft, ending 1920 units to the right.
        /// </summary>
        private void FadeOutToRight()
        {
            float duration = 0.5f;
            AnimationCurve curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            TweenAnimRect.FromPosition = new Vector3(this.gameObject.transform.localPosition.x, 0, 0);
            TweenAnimRect.ToPosition = new Vector3(1920, 0, 0);
            TweenAnimRect.Duration = duration;
            TweenAnimRect.PosXCurve = curve;
            TweenAnimRect.PosYCurve = curve;
            TweenAnimRect.PosZCurve = curve;
            TweenAnimRect.OnCompleted = new UnityEvent();
            TweenAnimRect.OnCompleted.AddListener(DisableAfterAnimation);


            TweenAnimScale.ScaleXCurve = curve;
            TweenAnimScale.ScaleYCurve = curve;
            TweenAnimScale.ScaleZCurve = curve;
            TweenAnimScale.Duration = duration;
            TweenAnimScale.ToScale = new Vector3(0.9f, 0.9f, 0.9f);
            TweenAnimScale.FromScale = new Vector3(1f, 1f, 1f);

            TweenAnimScale.DoRun();
            TweenAnimRect.DoRun();
        }

        /// <summary>
        /// Completion target for every exit tween. Deactivating here, rather than in FadeOut, keeps
        /// the page visible while it animates out.
        /// </summary>
        public void DisableAfterAnimation()
        {
            this.gameObject.SetActive(false);
            State = Components.PageState.Hidden;
        }

        /// <summary>
        /// Toggles only the buttons the page uses. With UsedInPage 4 and six buttons, buttons 0 to
        /// 3 change and buttons 4 and 5 keep their state. With UsedInPage 0, no button changes.
        /// </summary>
        public void SetActive(bool val)
        {
            // Loop over buttons of the page to disable/ enable
            int i = 0;
            foreach (var button in ActorButtons)
            {
                // The counter tracks list position, because foreach gives no index.
                if ((i < UsedInPage))
                {
                    button.SetActive(val, false);
                }
                i++;
            }
        }
    }
}
