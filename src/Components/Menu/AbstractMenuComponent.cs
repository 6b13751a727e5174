/*
 * Base class for menus that adds a timed follow-up to the fades that subclasses implement.
 * OnFadeOut and OnFadeIn wait half a second in a coroutine, then either destroy the menu's
 * GameObject or call the subclass's OnFadeInCompleted. The class also holds the overlay and
 * background sprites and the ordering and filtering switches, which are on by default.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.Menu.Buttons;
using Assets.Scripts.Components.Stage;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Business;
using Assets.Scripts.Models;

namespace Assets.Scripts.Components.Menu
{
    public abstract class AbstractMenuComponent : MonoBehaviour
    {
        public bool IsReady { get; set; }

        public Sprite OverlayImage;

        public Sprite BackgroundTexture;

        public bool CanOrder
        {
            get => _canOrder;
            set => _canOrder = value;
        }

        public bool CanFilter
        {
            get => _canFilter;
            set => _canFilter = value;
        }

        private bool _canOrder = true;
        private bool _canFilter = true;

        public abstract void FadeOut();

        public abstract void FadeIn();

        public void OnFadeOut()
        {
            StartCoroutine(OnFadeOutCoroutine());
        }

        private IEnumerator OnFadeOutCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
            OnFadeOutCompleted();
        }

        public void OnFadeIn()
        {
            StartCoroutine(OnFadeInCoroutine());
        }

        private IEnumerator OnFadeInCoroutine()
        {
            yield return new WaitForSeconds(0.5f);
            OnFadeInCompleted();
        }

        public abstract void OnFadeInCompleted();

        /// <summary>
        /// Ends the menu's life: after OnFadeOut the whole GameObject is gone, so the menu cannot
        /// be shown again.
        /// </summary>
        public void OnFadeOutCompleted()
        {
            Destroy(gameObject);
        }
    }
}
