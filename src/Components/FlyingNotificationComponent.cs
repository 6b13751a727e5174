/*
 * One on-screen notification card that slides in, counts repeats of its message and expires after
 * its duration. Awake hides it. Init fills in the message, icon and color and starts the clock.
 * After that, Update checks expiry and refreshes the repeat badge each frame. Come, Movement and
 * Leave move the card with a replaceable Anim component, and the card does not expire while such a
 * move runs. On expiry the card stops updating and calls OnEndLifetime. Leave destroys the card
 * once its callback has run.
 */
using System;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    class FlyingNotificationComponent : MonoBehaviour
    {
        #region Objects
        [Header("Objects")]
        public Image ColorIndicator;
        public Image IconText;
        public Text MessageText;
        public Text DoublonCount;
        public Image DoublonBack;

        public Sprite InfoIcon;
        public Sprite WarningIcon;
        public Sprite ErrorIcon;

        public Sprite DoublonSingleInt;
        public Sprite DoublonDoubleInt;
        public Sprite DoublonTripleInt;
        #endregion

        /// <summary>
        /// Set by the move animations. While it is true, CheckLifetime does not expire the card.
        /// </summary>
        [HideInInspector]
        public bool IsMoving;

        #region Components
        private CanvasGroup _cvGroup;
        #endregion
        
        #region Private Fields
        // -----------------------------------------------------------------------------------------------------------------
        // PRIVATE MEMBERS
        // -----------------------------------------------------------------------------------------------------------------

        private NotificationEntity _notification;
        /// <summary>
        /// Set by Init and cleared on expiry; Update does nothing while it is false.
        /// </summary>
        private bool _isActive;

        private Anim _anim;
        private RectTransform _rect;
        
        private DateTime _startTime;
        /// <summary>
        /// How many times this message has been shown, starting at 1 for the card itself.
        /// </summary>
        private int _count;
        #endregion

        #region Unity Callbacks

        private void Awake()
        {
            _count = 1;
            _rect = GetComponent<RectTransform>();
            _cvGroup = GetComponent<CanvasGroup>();
            _cvGroup.alpha = 0f;
            _isActive = false;
        }
        #endregion
        
        #region Public Functions
        public string GetMessage()
        {
            return _notification.Message;
        }  

        private void Update()
        {
            if (!_isActive)
                return;

            CheckLifetime();
            ManageDoublonFeedback();
        }

        private void ManageDoublonFeedback()
        {
            // The badge is hidden at 1. From 2 to 9 it uses the single-digit sprite, from 10 to 99
            // the double-digit one, and from 100 up it shows "99+" on the triple sprite.
            if (_count > 1)
            {
                DoublonBack.enabled = true;
                if (_count > 9)
                {
                    if (_count > 99)
                    {
                        DoublonCount.text = "99+";
                        DoublonBack.sprite = DoublonTripleInt;
                    }
                    else
                    {
                        DoublonCount.text = _count.ToString();
                        DoublonBack.sprite = DoublonDoubleInt;
                    }
                }
                else
                {
                    DoublonCount.text =  _count.ToString();
                    DoublonBack.sprite = DoublonSingleInt;
                }
            }
            else
            {
                DoublonBack.enabled = false;
                DoublonCount.text = "";
            }

        }

        private void CheckLifetime()
        {
            var elapsed = (DateTime.UtcNow - _startTime).TotalSeconds;
            // Expiry waits for any running move to finish, so a card can outlive its duration
            // while it slides.
            if (!IsMoving && elapsed > _notification.Duration)
            {
                _isActive = false;
                // _isActive is cleared first, so Update stops calling this and the callback runs
                // once.
                OnEndLifetime(this);
            }
        }

        public void Init(NotificationEntity notification)
        {
            _notification = notification;
            // The message is translated before it is truncated, so the length limit applies to the
            // shown text.
            MessageText.text = TruncateIfOverflow(LocalizationComponent.TranslateText(notification.Message));

            ApplyLayoutBasedOnType(_notification.Type);

            _startTime = DateTime.UtcNow;
            _isActive = true;
        }

        private string TruncateIfOverflow(string message)
        {
            // A message over 59 characters keeps 54 and gains the five-character "[...]", so a
            // 70-character message is shown as 59 characters.
            return message.Length > 59 ? message.Substring(0, 54) + "[...]" : message;
        }

        private void ApplyLayoutBasedOnType(NotificationType type)
        {
            switch (type)
            {
                case NotificationType.Error:
                    IconText.sprite = ErrorIcon;
                    ColorIndicator.color = NotifierHelper.ColorError;
                    break;
                case NotificationType.Warning:
                    IconText.sprite = WarningIcon;
                    ColorIndicator.color = NotifierHelper.ColorWarning;
                    break;
                case NotificationType.Information:
                // Information and any unlisted type share the info icon and color.
                default:
                    IconText.sprite = InfoIcon;
                    ColorIndicator.color = NotifierHelper.ColorInformation;
                    break;
            }
        }

        /// <summary>
        /// Called for each repeat of the message. The badge pulse runs only up to 99, since past
        /// that the shown text stays "99+".
        /// </summary>
        public void AddDoublon()
        {
            _count++;
            ResetTimerIfAlmostFinished();
            if (_count <= 99)
            {
                // Any earlier pulse is removed first, so only one animation drives the scale.
                Anim anim = DoublonCount.GetComponent<Anim>();
                if (anim != null)
                    Destroy(anim);
            
                anim = DoublonCount.gameObject.AddComponent<Anim>();
                anim.Duration = 0.2f;
                anim.OnProgress = (p) =>
                {
                    // For progress p the scale is 1.5 - p/2, so p = 0 gives 1.5 and p = 1 gives
                    // 1.0.
                    var factor = 1.5f - (p / 2f);
                    DoublonCount.transform.localScale = Vector3.one * factor;
                };
                anim.OnFinish = () =>
                {
                    DoublonCount.transform.localScale = Vector3.one;
                    Destroy(anim);
                };
            }
            
            
        }

        private void ResetTimerIfAlmostFinished()
        {
            var elapsed = (DateTime.UtcNow - _startTime).TotalSeconds;
            // Acts only within the first second after Init or after the last reset. It then
            // restarts the clock and sets the remaining life to one second from now; later repeats
            // leave the timer as it is.
            if (elapsed > 1)
                return;

            _startTime = DateTime.UtcNow;
            _notification.Duration = 1f;
        }

        #endregion
        #region Animation
        public void Come(Vector2 source, Vector2 destination, AnimationCurve curve)
        {
            // Places the card at its starting point and makes it visible before it slides in.
            _rect.anchoredPosition = source;
            _cvGroup.alpha = 1f;

            Movement(destination, curve);
        }

        public void Movement(Vector2 destination, AnimationCurve animCurve)
        {
            IsMoving = true;

            Vector2 source = _rect.anchoredPosition;
            Vector2 distance = destination - source;

            // Any running move is removed before the new one starts, so only one Anim moves the
            // card.
            if (_anim != null)
                Destroy(_anim);
            
            _anim = gameObject.AddComponent<Anim>();
            _anim.Duration = 0.2f;
            _anim.OnProgress = p =>
            {
                // Each axis follows the curve's value: with the curve at 0.5, a move from (0,0) to
                // (100,40) is at (50,20).
                _rect.anchoredPosition = new Vector2(source.x + distance.x * animCurve.Evaluate(p), source.y + distance.y * animCurve.Evaluate(p));
            };
            _anim.OnFinish = () =>
            {
                _rect.anchoredPosition = destination;
                IsMoving = false;
            };
        }

        public void Leave(Vector2 destination, AnimationCurve animCurve, Action<FlyingNotificationComponent> onFinished)
        {
            IsMoving = true;

            Vector2 source = _rect.anchoredPosition;
            Vector2 distance = destination - source;

            if (_anim != null)
                Destroy(_anim);

            _anim = gameObject.AddComponent<Anim>();
            _anim.Duration = 0.3f;
            _anim.OnProgress = p =>
            {
                _rect.anchoredPosition = new Vector2(source.x + distance.x * animCurve.Evaluate(p), source.y + distance.y * animCurve.Evaluate(p));
            };
            // The GameObject is destroyed after the callback, so a card cannot be reused after
            // Leave.
            _anim.OnFinish = () =>
            {
                IsMoving = false;
                if (onFinished != null) onFinished(this);
                Destroy(gameObject);
            };
        }
        #endregion

        #region Events
        /// <summary>
        /// Starts as an empty delegate, so CheckLifetime can invoke it when no handler is attached.
        /// </summary>
        public Action<FlyingNotificationComponent> OnEndLifetime = delegate { };
        #endregion

    }
}
