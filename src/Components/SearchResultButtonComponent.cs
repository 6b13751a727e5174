/*
 * A search-result tile that shows a button's title, poster and status icons, and scales itself in
 * and out with short clips built at run time. Start refreshes the labels, waits a frame, then
 * loads the poster and refreshes again. FixedUpdate reads the Animator's state bools and rebuilds
 * the zoom clip whenever the highlighted or normal state changes. It also hides the tile's
 * children while the tile is off screen. The instances share static Selected and LastFocused
 * state. FadeIn and FadeOut run in pairs, and Kill or a selection is acted on in
 * OnFadeOutCompleted.
 */
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Models;
using System;
using System.Collections;
using System.Timers;
using Assets.Scripts.Business;
using Assets.Scripts.Business.Pictures;
using Renvetec.Api.Common;

namespace Assets.Scripts.Components
{ 
    using UnityEngine;
    using UnityEngine.UI;


    /// <summary>
    /// Two animation systems are used: the Animator only holds state bools and triggers, while the
    /// legacy Animation component plays the scale clip that this class builds under the single name
    /// "anim".
    /// </summary>
    [RequireComponent(typeof(Animator), typeof(Animation))]
    public class SearchResultButtonComponent : MonoBehaviour
    {
        public Renvetec.Api.Common.Button Button
        {
            get
            {
                return _button;
            }
            set
            {
                _button = value;
            }
        }

        public int Width
        {
            get;
            set;
        }

        public int Height
        {
            get;
            set;
        }

        /// <summary>
        /// When set, FixedUpdate stops the off-screen culling and leaves the children as they are,
        /// until FadeIn clears it.
        /// </summary>
        public bool _stopRefresh;
        /// <summary>
        /// Shared by all tiles: OnSelect sets the tile the user chose and FadeIn clears it again.
        /// </summary>
        private static SearchResultButtonComponent _selected; 
        private bool _kill;
        private bool _spriteLoaded;

        private Renvetec.Api.Common.Button _button;

        public bool TitleVisible
        {
            get;
            set;
        }

        public Text Text;
        public Image Image;

        public AspectRatioFitter ImageFitter;

        public Animator Animator;

        public Text Duration;

        public string Infos { get; set; }

        public AspectRatioFitter.AspectMode AspectMode
        {
            get
            {
                return _aspectMode;
            }
            set
            {
                _aspectMode = value;
            }
        }

        /// <summary>
        /// Set to the first tile that starts, and then to any tile whose Animator reports
        /// Highlighted, so it holds the last tile with focus.
        /// </summary>
        public static SearchResultButtonComponent LastFocused
        {
            get;
            set;
        }

        /// <summary>
        /// Gives the chosen tile when there is one, and otherwise falls back to the tile that last
        /// had focus.
        /// </summary>
        public static SearchResultButtonComponent Selected
        {
            get
            {
                if(_selected != null)
                {
                    return _selected;
                }

                return LastFocused;
            }
        }

        public SeenState SeenState
        {
            get
            {
                return this._button.SeenState;
            }
        }

        /// <summary>
        /// Full length in seconds of each zoom clip, and the upper limit when an interrupted clip
        /// is reversed.
        /// </summary>
        float velocity = 0.2f;

        /// <summary>
        /// Starts true because the children are active at first, so the first SetActive(false)
        /// really hides them.
        /// </summary>
        bool _isActive = true;
        public int Index
        {
            get
            {
                return this.transform.GetSiblingIndex();
            }
        }

        public MenuSettings MenuSettings { get; set; }

        Sprite defaultSprite;
        Sprite s;
        public GameObject GroupIcon;
        public GameObject SeenIcon;
        public GameObject OngoingIcon;
        public GameObject IsStarredIcon;
        public String Name;


        AspectRatioFitter.AspectMode _aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
        /// <summary>
        /// The last state a clip was built for, so FixedUpdate does not rebuild the clip on every
        /// tick.
        /// </summary>
        private string _lastAnimation;
        /// <summary>
        /// The curve that is playing now, together with the time it started, so a new clip can
        /// start from the current scale.
        /// </summary>
        private AnimationCurve _animationCurve;
        private float _lastStart;

        // Use this for initialization
        IEnumerator Start()
        {
            if(LastFocused == null)
            {
                LastFocused = this;
            }

            if(Button == null)
                yield break;

            Refresh(); 
            yield return null;//wait for a end of frame for template to be sized. Otherwise too horizontal or vertical for poster

            // Read after the first frame and before any poster loads, so UnloadTexture can put the
            // template's own sprite back.
            if (this.Image != null && this.Image.sprite != null)
            {
                this.defaultSprite = this.Image.sprite;
            }

            StartCoroutine(LoadTexture());

            Animator.logWarnings = false;
        }

        public void FixedUpdate()
        {
            // The highlight and normal zooms only run after the FadeIn clip has sent its event, so
            // they do not cut into the fade-in.
            if (this.Animator.GetBool("FadeInCompleted"))
            {
                if (this.Animator.GetBool("Highlighted"))
                {
                    OnHighlight();
                }
                else if(this.Animator.GetBool("Normal"))
                {
                    OnNormal();
                }
            }

            if(this.Animator.GetBool("Highlighted"))
            {
                LastFocused = this;
            }

            var corners = GetCorners();

            // Only indices 0 and 2 are checked, which are the bottom-left and top-right world
            // corners. The tile stays active if either corner's y lies within 0 to Screen.height.
            if (!_stopRefresh)
            {
                for (int i = 0; i < corners.Length; i += 2)
                {
                    if (!(corners[i].y > Screen.height || corners[i].y < 0))
                    {
                        SetActive(true);
                        return;
                    }
                }
                SetActive(false);
            }
        }

        public Vector3[] GetCorners()
        {
            var result = new Vector3[4];
            (transform as RectTransform).GetWorldCorners(result);
            return result;
        }

        /// <summary>
        /// Toggles the children and not this object, so FixedUpdate keeps running and can show the
        /// tile again. The _isActive check skips repeated calls that would change nothing.
        /// </summary>
        public void SetActive(bool val, bool stopRefresh = false)
        {
            if (stopRefresh)
            {
                _stopRefresh = true;
            }

            if (_isActive != val)
            {
                _isActive = val;
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(val);
                }
            }
        }

        /// <summary>
        /// Tiles are laid out in rows of colcount. With position 5 and colcount 4, down goes to 9,
        /// up to 1, left to 4 and right to 6.
        /// </summary>
        public void SetNavigation(int position, int colcount)
        {
            GetComponent<UnityEngine.UI.Button>().navigation = new UnityEngine.UI.Navigation()
            {
                mode = UnityEngine.UI.Navigation.Mode.Explicit,
                selectOnDown = ZappitiController.Instance.Select(position + colcount),
                selectOnLeft = ZappitiController.Instance.Select(position - 1),
                selectOnRight = ZappitiController.Instance.Select(position + 1),
                selectOnUp = ZappitiController.Instance.Select(position - colcount)
            }; 
        }

        /// <summary>
        /// Fading out the last menu starts the hand-off. The Selected bool later makes FadeOut grow
        /// the tile and makes OnFadeOutCompleted open the media.
        /// </summary>
        public void OnSelect()
        {
            this.Animator.SetBool("Selected", true);
            _selected = this;
            ZappitiController.Instance.FadeOutLastMenu();
        }

        


        public IEnumerator LoadTexture()
        {
            // The flag is set before the download and even when there is no icon, so any later
            // Refresh hides titles for poster-type buttons.
            _spriteLoaded = true;

  

            if (Button.Icon != null)
            {
                s = null;

                yield return StartCoroutine(
                    ZappitiBusiness.Instance.GetSprite(
                        Button.Icon,
                        PictureTypeEnum.Poster,
                        Width,
                        Height,
                        delegate (Sprite result) { s = result; },
                        false));

                if (s != null)
                {
                    Image.sprite = s;

                    if (ImageFitter != null)
                    {
                        ImageFitter.aspectMode = this.AspectMode;
                        // Matches the fitter to the poster. For example, a 600×900 texture gives
                        // about 0.667.
                        ImageFitter.aspectRatio = (float)s.texture.width / (float)s.texture.height;
                    }
                    yield return null;
                    // Runs again after the sprite is placed, so poster-type buttons can drop their
                    // title.
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Destroys only a texture that was loaded, never the default sprite. Clearing
        /// _spriteLoaded makes the next Refresh show titles again.
        /// </summary>
        public void UnloadTexture()
        {
            _spriteLoaded = false;
            if(this.Image.sprite != defaultSprite)
            {
                s = defaultSprite;
                Destroy(this.Image.sprite.texture);
                Image.sprite = defaultSprite;                
            }
        }

        public void FadeOut()
        {
            this.Animator.SetBool("FadeInCompleted", false);
            this.Animator.SetTrigger("FadeOut");

            float zoom = 1;
            float animLength = velocity;

            // Reverses from the current scale and not from a fixed value. With 0.05 s of a 0.2 s
            // clip played, the new clip starts at the curve's value at 0.05 and runs 0.05 s. Past
            // 0.2 s the length is capped at velocity.
            if (this._animationCurve != null)
            { 
                animLength = Time.time - this._lastStart;
                if (animLength > velocity)
                    animLength = velocity;

                zoom = this._animationCurve.Evaluate(Time.time - this._lastStart);
            }

            float animTarget = 0;

            // A chosen tile grows to twice its size instead of shrinking to nothing.
            if (this.Animator.GetBool("Selected"))
            {
                animTarget = 2;
            }

            AnimationClip clip = new AnimationClip();
            clip.legacy = true;
            this._animationCurve = AnimationCurve.Linear(0, zoom, animLength, animTarget);
            clip.SetCurve("", typeof(Transform), "localScale.x", this._animationCurve);
            clip.SetCurve("", typeof(Transform), "localScale.y", this._animationCurve);
            clip.SetCurve("", typeof(Transform), "localScale.z", this._animationCurve);
            clip.wrapMode = WrapMode.ClampForever;
            // The clip is always stored as "anim", so an old one is removed before the new one is
            // added and played.
            if (GetComponent<Animation>().GetClip("anim") != null)
            {
                GetComponent<Animation>().RemoveClip("anim");
            }

            GetComponent<Animation>().AddClip(clip, "anim");
            GetComponent<Animation>().Play("anim");

            _lastStart = Time.time;
        }

        /// <summary>
        /// Resets the selection and the culling freeze, then scales from 0 to the unselected zoom.
        /// </summary>
        public void FadeIn()
        {
            this._stopRefresh = false;
            _selected = null;
            this.Animator.SetBool("Highlighted", false);
            this.Animator.SetBool("FadeInCompleted", false);
            this.Animator.SetBool("Selected", false);
            this.Animator.SetTrigger("FadeIn");

            AnimationClip clip = new AnimationClip();
            clip.legacy = true;
            this._animationCurve = AnimationCurve.Linear(0, 0, this.velocity, MenuSettings.ZoomUnselected);
            clip.SetCurve("", typeof(Transform), "localScale.x", this._animationCurve);
            clip.SetCurve("", typeof(Transform), "localScale.y", this._animationCurve);
            clip.SetCurve("", typeof(Transform), "localScale.z", this._animationCurve);
            clip.wrapMode = WrapMode.ClampForever;
            // After velocity seconds, this event calls FadeInCompleteted, which opens the
            // highlight and normal branch in FixedUpdate.
            clip.AddEvent(new AnimationEvent() { functionName = "FadeInCompleteted", time = velocity });
            if (GetComponent<Animation>().GetClip("anim") != null)
            {
                GetComponent<Animation>().RemoveClip("anim");
            }
            GetComponent<Animation>().AddClip(clip, "anim");
            GetComponent<Animation>().Play("anim");

            _lastStart = Time.time;
        }

        /// <summary>
        /// Only marks the tile; it is destroyed in OnFadeOutCompleted once the fade-out ends.
        /// </summary>
        public void Kill()
        {
            this.FadeOut();
            _kill = true;
        }

        public void Refresh()
        {
            bool showText = false;

            // Poster-type buttons show their title only before a sprite load begins or when
            // TitleVisible is set. Types not listed here keep their title hidden.
            switch (Button.Type)
            {
                case ButtonType.BDMV:
                case ButtonType.DVDVideo:
                case ButtonType.ISOFile:
                case ButtonType.BNT:
                case ButtonType.Group:
                    showText = !_spriteLoaded || TitleVisible;
                    break;

                case ButtonType.Regular:
                case ButtonType.Track:
                case ButtonType.NotDiscovered:
                case ButtonType.NotDiscovering:
                case ButtonType.Disconnected:
                case ButtonType.Favorite:
                    showText = true;
                    break;
            }

            if (showText)
            {
                this.Text.gameObject.SetActive(true);

                // With an Episode of "3" and a Text of "Pilot", the label reads "3 : Pilot".
                if (!String.IsNullOrEmpty(_button.Episode))
                {
                    this.Name = String.Format("{0} : {1}", _button.Episode, _button.Text);
                }
                else
                {
                    this.Name = _button.Text;
                }

                this.Text.text = this.Name;
                var localizeWindows = Text.GetComponent<LocalizationComponent>();
                if (localizeWindows != null)
                    localizeWindows.Translate(true);
            }
            else
            {
                this.Text.gameObject.SetActive(false);
                this.Text.text = string.Empty;
            }

            if (GroupIcon != null)
                GroupIcon.SetActive(_button.Type == ButtonType.Group);
            if (SeenIcon != null)
                SeenIcon.SetActive(_button.SeenState == SeenState.Seen);
            if (OngoingIcon != null)
                OngoingIcon.SetActive(_button.SeenState == SeenState.Ongoing);
            // A missing rating counts as 0. A rating of 81 shows the star, but 80 does not.
            if (IsStarredIcon != null)
                IsStarredIcon.SetActive((_button.Rating100 ?? 0) > 80);
            if (Duration != null && Button.Duration != null)
                Duration.text = RuntimeToString.FormatForTracks(Button.Duration.Value);

        }

        public IEnumerator OnSelectCouroutine()
        {
            RootController.Instance.HideContextualPopup();
            yield return StartCoroutine(ZappitiController.Instance.ShowMediaCoroutine(Button, null));
        }

        /// <summary>
        /// Acts on the flags that Kill and OnSelect set: it destroys the tile, or opens the chosen
        /// media.
        /// </summary>
        public void OnFadeOutCompleted()
        {
            if (_kill)
                Destroy(this.gameObject);

            if (this.Animator.GetBool("Selected"))
            {
                StartCoroutine(OnSelectCouroutine());
            }
        }

        public void FadeInCompleteted()
        {
            this.Animator.SetBool("FadeInCompleted", true);
        }

        public void FadeOutExpandCompleted()
        {

        }

        private void OnNormal()
        {
            // The guard keeps the clip from being rebuilt while the state stays the same.
            if (_lastAnimation == "Normal")
                return;
            _lastAnimation = "Normal";

            float zoom = MenuSettings.ZoomSelected;
            float animLength = velocity;
           
            if (this._animationCurve != null)
            {
                animLength = Time.time - this._lastStart;
                if(animLength > velocity)
                    animLength = velocity;

                zoom = this._animationCurve.Evaluate(Time.time - this._lastStart);
            }

            AnimationClip clip = new AnimationClip();
            clip.legacy = true;
            // Scales back down to the unselected zoom, starting from wherever the last clip had
            // reached.
            this._animationCurve = new AnimationCurve(new Keyframe(0, zoom), new Keyframe(animLength, MenuSettings.ZoomUnselected));
            clip.SetCurve("", typeof(Transform), "localScale.x", this._animationCurve);
            clip.SetCurve("", typeof(Transform), "localScale.y", this._animationCurve);
            clip.SetCurve("", typeof(Transform), "localScale.z", this._animationCurve);
            clip.wrapMode = WrapMode.ClampForever;
            if (GetComponent<Animation>().GetClip("anim") != null)
            {
                GetComponent<Animation>().RemoveClip("anim");
            }

            GetComponent<Animation>().AddClip(clip, "anim");
            GetComponent<Animation>().Play("anim");
            _lastStart = Time.time;
        }

        private void OnHighlight()
        {
            if (_lastAnimation == "Highlighted")
                return;
            _lastAnimation = "Highlighted";

            float zoom = MenuSettings.ZoomUnselected;
            float animLength = velocity;

            if (this._animationCurve != null)
            {
                animLength = Time.time - this._lastStart;
                if (animLength > velocity)
                    animLength = velocity;

                zoom = this._animationCurve.Evaluate(Time.time - this._lastStart);
            }
            
            AnimationClip clip = new AnimationClip();
            clip.legacy = true;
            // The highlight version of this zoom grows toward the selected zoom.
            this._animationCurve = AnimationCurve.Linear(0, zoom, animLength, MenuSettings.ZoomSelected);
            clip.SetCurve("", typeof(Transform), "localScale.x", this._animationCurve);
            clip.SetCurve("", typeof(Transform), "localScale.y", this._animationCurve);
            clip.SetCurve("", typeof(Transform), "localScale.z", this._animationCurve);
            clip.wrapMode = WrapMode.ClampForever;
            if (GetComponent<Animation>().GetClip("anim") != null)
            {
                GetComponent<Animation>().RemoveClip("anim");
            }

            GetComponent<Animation>().AddClip(clip, "anim");
            GetComponent<Animation>().Play("anim");
            _lastStart = Time.time;
        }
    }
}
