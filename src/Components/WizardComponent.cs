/*
 * Plays a sequence of help screens as an overlay. Show fades in, then for each step loads the
 * English or French sprite and may add a prefab. It then waits until Update signals that one of
 * the step's buttons was released while this view is active, or until ForceEnd is called. After
 * the last step, or a forced end, it fades out and destroys the GameObject.
 */
using System.Collections;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class WizardComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _okText;

        public Image Image;
        public Image Background;
        public GameObject MenuButtonPrefab;
        public GameObject LeftRightButtonsPrefab;
        private GameObject _subContent;
        private string _enSprite;
        private string _frSprite;
        /// <summary>
        /// Created by the fade-in finish callback, set by Update and consumed by Show. While it is
        /// null, input is ignored.
        /// </summary>
        private AutoResetEvent _moveNext;
        /// <summary>
        /// Input button names that advance the current step.
        /// </summary>
        private string[] _moveNextOn;
        private ViewComponent _viewComponent;
        private bool _forceExit;
        
        private void Start()
        {
            _viewComponent = GetComponent<ViewComponent>();
        }

        public void HideOk()
        {
            _okText.SetActive(false);
        }

        void Update()
        {
            if (_viewComponent == null)
            {
                return;
            }

            // Input only counts while this component's own view is the active navigation view.
            if (_viewComponent != NavigationController.Instance.CurrentActiveView)
            {
                return;
            }

            if (_moveNext == null)
            {
                return;
            }
            
            // The first released button signals and stops. The AutoResetEvent clears when Show
            // observes it, so one release advances one step.
            foreach (var item in _moveNextOn)
            {
                if (Input.GetButtonUp(item))
                {
                    _moveNext.Set();
                    return;   
                }
            }
        }

        public IEnumerator Show(params WizardEnum[] wizardEnums)
        {
            var configuration = ZappitiBusiness.Instance.Configuration;
            var fadeDuration = 0.3f;
            var canvasGroup = GetComponent<CanvasGroup>();

            // Anim drives the alpha from 0 to 1 through the progress value p over 0.3 s.
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = fadeDuration;
            anim.OnStart = (() => canvasGroup.alpha = 0);
            anim.OnProgress = (p => canvasGroup.alpha = p);
            anim.OnFinish = (() =>
            {
                canvasGroup.alpha = 1;
                _moveNext = new AutoResetEvent(false);
            });


            var backgroundColor = new Color(0f, 0f, 0f, 0.6f);
            var transparentColor = new Color(0f, 0f, 0f, 0f);

            foreach (var item in wizardEnums)
            {
                // The previous step's prefab is removed before the next step is built.
                if (_subContent != null)
                {
                    Destroy(_subContent);
                }

                // Defaults reset for each step; the MenuButton step narrows them to "Options"
                // only.
                _moveNextOn = new string[]{"Cancel","Submit", "Left", "Right", "Up", "Down"};
                Background.color = backgroundColor;
                switch (item)
                {
                    case WizardEnum.Remote4k1:
                        _enSprite = "ContextualViews/Helpers/aide-telecommande-1-EN";
                        _frSprite = "ContextualViews/Helpers/aide-telecommande-1-FR";
                        break;
                    case WizardEnum.Remote4k2:
                        _enSprite = "ContextualViews/Helpers/aide-telecommande-EN";
                        _frSprite = "ContextualViews/Helpers/aide-telecommande-FR";
                        break;
                    case WizardEnum.RemoteHDR1:
                        _enSprite = "ContextualViews/Helpers/wizzard-telecommande-renvetec-hdr-p1-en";
                        _frSprite = "ContextualViews/Helpers/wizzard-telecommande-renvetec-hdr-p1-fr";
                        break;
                    case WizardEnum.RemoteHDR2:
                        _enSprite = "ContextualViews/Helpers/wizzard-telecommande-renvetec-hdr-p2-en";
                        _frSprite = "ContextualViews/Helpers/wizzard-telecommande-renvetec-hdr-p2-fr";
                        break;
                    case WizardEnum.TokenV4:
                        _enSprite = "ContextualViews/Helpers/v4-token-page-uk";
                        _frSprite = "ContextualViews/Helpers/v4-token-page-fr";
                        break;
                    case WizardEnum.LeftRightButtons:
                        // Steps with a prefab use a transparent background so the screen behind
                        // stays visible.
                        Background.color = transparentColor;
                        _enSprite = "ContextualViews/Helpers/wizzard-telecommande-episode-suivant-precedent";
                        _frSprite = "ContextualViews/Helpers/wizzard-telecommande-episode-suivant-precedent";
                        _subContent = Instantiate(LeftRightButtonsPrefab, transform, false);
                        break;
                    case WizardEnum.MenuButton:
                        Background.color = transparentColor;
                        _enSprite = "ContextualViews/Helpers/wizzard-telecommande-renvetec-menu";
                        _frSprite = "ContextualViews/Helpers/wizzard-telecommande-renvetec-menu";
                        _moveNextOn = new string[]{"Options"};
                        _subContent = Instantiate(MenuButtonPrefab, transform, false);
                        break;
                    // Unlisted values keep whatever sprite paths the previous step set.
                    default:
                        break;
                }

                // The coroutine waits for the sprite load; "fr-FR" selects the French image, and
                // any other culture the English one.
                yield return StartCoroutine(ZappitiBusiness.Instance.GetSpriteFromBundle(configuration.LastCultureUsed == "fr-FR" ? _frSprite : _enSprite, sprite =>
                {
                    Image.sprite = sprite;
                }));


                // WaitOne(0) never blocks, so the loop polls once per frame without stalling the
                // main thread.
                while ( _moveNext == null || !_moveNext.WaitOne(0))
                {
                    if (_forceExit)
                    {
                        break;
                    }
                    yield return null;
                }

                // Unloads the step's sprite once the step is finished.
                Resources.UnloadAsset(Image.sprite);

                // A forced end skips the remaining steps but still plays the fade-out.
                if (_forceExit)
                {
                    break;
                }
            }

            // Show returns after adding this Anim; destruction happens in its finish callback.
            Anim animExit = gameObject.AddComponent<Anim>();
            animExit.Duration = fadeDuration;
            animExit.OnStart = (() => canvasGroup.alpha = 1);
            animExit.OnProgress = (p => canvasGroup.alpha = 1 - p);
            animExit.OnFinish = (() =>
            {
                canvasGroup.alpha = 0;
                Destroy(gameObject);
            });
        }

        /// <summary>
        /// Show's wait loop checks this flag every frame, so ending takes effect on the next frame.
        /// </summary>
        public void ForceEnd()
        {
            _forceExit = true;
        }
    }
}
