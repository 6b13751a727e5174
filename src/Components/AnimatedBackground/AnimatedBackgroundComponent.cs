/*
 * Screen-saver component that shows the main-menu theme background on its own canvas. Start points
 * the canvas at the main camera and runs ApplyBackgroundCoroutine to completion. It then fades in,
 * whether or not a background was applied. Kill moves State to Killing and fades out, and the
 * fade's finish destroys the GameObject. OnDestroy then marks State as Killed. Backgrounds are
 * looked up in a sprite buffer at 1920x1080 first and fetched only on a miss.
 */
using System.Collections;
using System.Linq;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Assets.Scripts.Components.ScreenSaver;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using Renvetec.Api.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.AnimatedBackground
{
    public class AnimatedBackgroundComponent : MonoBehaviour, IScreenSaverComponent
    {
        #region Fields and properties

        /// <summary>
        /// Written only by Kill (Killing) and OnDestroy (Killed); until then it keeps the enum's
        /// default value.
        /// </summary>
        public ScreenSaverState State { get; private set; }
        public Canvas ScreenSaverCanvas;
        public CanvasGroup ScreenSaverCanvasGroup;

        public Image Image;
        public AspectRatioFitter AspectRatioFitter;
        
        /// <summary>
        /// Seconds, shared by FadeIn and FadeOut.
        /// </summary>
        private float _fadeDuration = 0.3f;

        #endregion

        #region Coroutines
        
        /// <summary>
        /// Returning IEnumerator makes Unity run Start as a coroutine, so FadeIn waits until the
        /// background attempt has finished.
        /// </summary>
        public IEnumerator Start()
        {
            ScreenSaverCanvas.worldCamera = RootController.Instance.MainCamera;
            yield return StartCoroutine(ApplyBackgroundCoroutine());
            
            FadeIn();
        }
        
        private IEnumerator ApplyBackgroundCoroutine()
        {
            // Every early exit leaves Image unchanged, so the fade-in shows whatever the Image
            // already holds.
            if (ZappitiBusiness.Instance.ThemeSettings == null||
                ZappitiBusiness.Instance.ThemeSettings.MenuSettings == null)
            {
                yield break;
            }

            if (Image == null)
            {
                yield break;
            }
            
            // SingleOrDefault throws if more than one menu setting has MenuCode.Main, and yields
            // null if none does.
            var menuMain =
                ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.Main);
            
            if (menuMain == null || string.IsNullOrEmpty(menuMain.Background))
            {
                yield break;
            }

            var background = GetBackgroundVariation(menuMain.Background);

            // The buffer is keyed by the background path and the 1920x1080 size, the same key
            // later passed to AddSpriteToBuffer.
            var sprite = ZappitiController.Instance.GetSpriteFromBuffer(background, 1920, 1080);

            if (sprite == null)
            {
                // The fetch returns its sprite only through the callback, which assigns the local
                // variable.
                yield return StartCoroutine(ZappitiBusiness.Instance.GetSprite(background, PictureTypeEnum.Background,
                    1920,
                    1080, result => sprite = result));
            }

            if (sprite == null)
            {
                yield break;
            }
            
            ZappitiController.Instance.AddSpriteToBuffer(background, sprite, 1920, 1080);

            Image.sprite = sprite;
            // The float cast avoids integer division. For example, 1920/1080 gives 1 as integers
            // but about 1.78 as a float.
            AspectRatioFitter.aspectRatio = (float)sprite.texture.width / sprite.texture.height;
            // Sets the Image to white so the sprite is shown untinted.
            Image.color = Color.white;
        }
        #endregion

        #region Public Methods        
        public void Kill()
        {
            State = ScreenSaverState.Killing;
            
            FadeOut();
        }

        public void OnDestroy()
        {
            State = ScreenSaverState.Killed;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Each call adds a new Anim component. The progress value p is used directly as alpha, so
        /// it is expected to run from 0 to 1.
        /// </summary>
        private void FadeIn()
        {
            var anim = gameObject.AddComponent<Anim>();
            anim.Duration = _fadeDuration;
            anim.OnStart = () => ScreenSaverCanvasGroup.alpha = 0;
            anim.OnProgress = p => ScreenSaverCanvasGroup.alpha = p;
            anim.OnFinish = () => ScreenSaverCanvasGroup.alpha = 1;
        }
        
        private void FadeOut()
        {
            var anim = gameObject.AddComponent<Anim>();
            anim.Duration = _fadeDuration;
            anim.OnStart = () => ScreenSaverCanvasGroup.alpha = 1;
            anim.OnProgress = p => ScreenSaverCanvasGroup.alpha = 1 - p;
            // Destroying the GameObject triggers OnDestroy, which completes the Killing to Killed
            // transition.
            anim.OnFinish = () =>
            {
                ScreenSaverCanvasGroup.alpha = 0;
                Destroy(gameObject);
            };
        }
        
        /// <summary>
        /// Only the exact default background path gets the "New" suffix, and only when the
        /// MainMenuVariation setting equals MainMenuVariation.New's name. For example,
        /// "component/Themes/Background/background" becomes ".../backgroundNew", while any other
        /// path is returned unchanged.
        /// </summary>
        public string GetBackgroundVariation(string background)
        {
            if (background == "component/Themes/Background/background")
            {
                if (ZappitiBusiness.Instance.Settings.MainMenuVariation == MainMenuVariation.New.ToString())
                {
                    return $"{background}New";
                }
            }

            return background;
        }
        
        #endregion
    }
}
