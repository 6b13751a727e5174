/*
 * One icon-and-label item of a horizontal crossbar that fades in and out and slides between
 * positions. Callers set visibility with SetActive, placement with SetTransform and highlight with
 * SetSelected. Update advances the fade and slide timers each frame. The item starts invisible and
 * unselected, and Init loads its icon sprite from a bundle in a coroutine when given a resource
 * name.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Assets.Scripts.Business;
using System.Collections.Generic;

namespace Assets.Scripts.Components.Crossbar
{

    public class CrossBarHorizontalElementComponent : MonoBehaviour {
        /// <summary>
        /// Both durations are in seconds of Time.deltaTime.
        /// </summary>
        public const float MovementAnimationDuration = 0.2f;
        public const float FadeAnimationDuration     = 0.1f;
        [SerializeField] private Color _highlightedTextColor;
        [SerializeField] private Image _icon;
        [SerializeField] private Text  _text;
        private bool    _active;

        /// <summary>
        /// Fade state: _timerActive counts seconds since the last animated SetActive.
        /// </summary>
        private bool    _animateActive;
        private float   _timerActive;
        private bool    _animateMovement;
        /// <summary>
        /// Start and end of the current slide. The scale values are RectTransform sizeDelta, not
        /// localScale.
        /// </summary>
        private Vector2 _oriPos;
        private Vector2 _oriScale;

        private Vector2 _desPos;
        private Vector2 _desScale;

        private float   _timerMovement;
        private void Start() {
            CheckReferences();
            GetComponent<CanvasGroup>().alpha = 0f;
            SetSelected(false);
        }

        private void CheckReferences() {
            Helpers.ComponentHelper.CheckReferences(gameObject, _icon, _text);
        }

        public void Init(string spriteResource, string text) {
            if (!string.IsNullOrEmpty(spriteResource)) {
                StartCoroutine(SetSprite(spriteResource));
            }
            if (!string.IsNullOrEmpty(text)) {
                _text.text = LocalizationComponent.TranslateText(text);
            }
        }

        public void SetTransform(Vector2 position, Vector2 scale, bool animate = false) {
            var rectTransform = GetComponent<RectTransform>();
            if (rectTransform == null) {
                return;
            }
            // Only an active item slides. An inactive one jumps straight to the target, so hidden
            // items never animate.
            _animateMovement     = animate && _active;
            _oriPos              = transform.position;
            _oriScale            = rectTransform.sizeDelta;
            _desPos              = position;
            _desScale            = scale;

            if (_animateMovement) {
                _timerMovement = 0;
            } else {
                transform.position = position;
                rectTransform.sizeDelta = scale;
            }
        }

        public void SetSelected(bool value) {
            _text.enabled       = value;
            _text.color         = value ? _highlightedTextColor : Color.white;
            // The icon shrinks slightly when selected, to 0.7 from 0.8, while the label is shown
            // in the highlight color.
            _icon.transform.localScale = Vector3.one * (value ? 0.7f : 0.8f);
        }

        public bool IsActive() {
            return _active;
        }

        public void SetActive(bool active, bool animate) {
            // Repeating the current state returns early, so a running fade is not restarted.
            if (active == _active) {
                return;
            }
            _active = active;

            _animateActive = animate;
            if (_animateActive) {
                _timerActive = 0;
            } else {
                GetComponent<CanvasGroup>().alpha = active ? 1 : 0;
            }
        }

        protected IEnumerator SetSprite(string iconName) {
            if (string.IsNullOrEmpty(iconName)) {
                yield break;
            }
            // The icon stays fully transparent until a sprite is found. If no sprite is returned,
            // it remains invisible.
            _icon.color = new Color(1, 1, 1, 0);
            Sprite s = null;
            yield return ZappitiBusiness.Instance.GetSpriteFromBundle(iconName, (sprite) => s = sprite);
            if (s != null) {
                _icon.sprite = s;
		_icon.color = new Color(1,1,1,1);
	    }
	    _icon.preserveAspect = true;
        }

        private void Update() {
            UpdateAnimations();
        }
        private void UpdateAnimations() {
            // Lerp clamps its factor, so alpha reaches its target at 0.1 s and holds there while
            // the timer runs on to 1 s. For example, at 0.05 s into a fade-in alpha is 0.5. A new
            // SetActive during a fade restarts from full 0 or 1.
            if (_animateActive && _timerActive < 1) {
                _timerActive += Time.deltaTime;
                if (_active) {
                    GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, _timerActive / FadeAnimationDuration);
                } else {
                    GetComponent<CanvasGroup>().alpha = Mathf.Lerp(1, 0, _timerActive / FadeAnimationDuration);
                }
            }

            // Slides over 0.2 s, so position and size are halfway at 0.1 s. The timer keeps
            // running until 1 s with the factor clamped at the target.
            if (_animateMovement && _timerMovement < 1) {
                _timerMovement             += Time.deltaTime;
                transform.position          = Vector2.Lerp(_oriPos, _desPos, _timerMovement / MovementAnimationDuration);
                GetComponent<RectTransform>().sizeDelta = Vector2.Lerp(_oriScale, _desScale, _timerMovement / MovementAnimationDuration);
            }
        }
    }
}
