/*
 * Runs an interactive screen for adjusting overscan margins. Start copies the saved margins into a
 * working copy and animates a frame in; once the hint fade-in enables input, Update lets keys move
 * the top-left or bottom-right corner, apply an aspect-ratio preset, reset, save or close. Edits
 * change only the working copy, and Apply positions Container from it with the same inset
 * arithmetic the applicator uses. SaveOverscanConfiguration copies the margins into the shared
 * configuration, triggers the root controller's refresh and persists them.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components
{
    public class OverscanConfigurationComponent : MonoBehaviour
    {
        /// <summary>
        /// Width-to-height ratios for the presets on keys 1, 2 and 3; 1.777778 is 16:9.
        /// </summary>
        private const float AspectRatio1_77 = 1.777778f;
        private const float AspectRatio1_85 = 1.85f;
        private const float AspectRatio2_35 = 2.35f;

        public AnimationCurve AnimCurve;
        public RectTransform Container;
        public RectTransform Texts;
        public Image Border;
        public RectTransform Arrows;
        public Text CornerHelper;
        public Image ArrowUp;
        public Image ArrowDown;
        public Image ArrowLeft;
        public Image ArrowRight;

        /// <summary>
        /// Bounds in seconds for the auto-repeat delay used while an arrow key is held; see Update.
        /// </summary>
        public float MaxDelayKeyPress = 1;
        public float MinDelayKeyPress = 0.01f;

        /// <summary>
        /// Selects which margins the arrows edit: TopLeft edits Top and Left, BottomRight edits
        /// Bottom and Right.
        /// </summary>
        private OverscanConfigEnum _currentMode;
        private float _timerKeyPress;
        private float _delayKeyPress;
        /// <summary>
        /// Becomes true only when the hint fade-in finishes; until then Update ignores every key.
        /// </summary>
        private bool _ready;
        /// <summary>
        /// Working copy of the margins, kept apart from the stored configuration so Cancel discards
        /// edits and only a save publishes them.
        /// </summary>
        private OverscanConfig _currentOverscan;

        private void Start()
        {
            _currentMode = OverscanConfigEnum.TopLeft;
            // Must precede AnimStart, which computes its target size and position from
            // _currentOverscan when it is called.
            GetOverscanValuesFromSave();
            AnimStart();
            GetComponent<CanvasGroup>().alpha = 0;
            Texts.GetComponent<CanvasGroup>().alpha = 0;
            Arrows.GetComponent<CanvasGroup>().alpha = 0;
            ChangeArrowsAlphaAndApplyTextInfo();
        }

        private void GetOverscanValuesFromSave()
        {
            OverscanConfig overscanConfig = ZappitiBusiness.Instance.Configuration.OverscanConfig;
            if(overscanConfig != null)
            {
                // Copied field by field so editing never changes the configuration object itself;
                // a missing configuration yields all-zero margins.
                _currentOverscan = new OverscanConfig()
                {
                    Top = overscanConfig.Top,
                    Left = overscanConfig.Left,
                    Right = overscanConfig.Right,
                    Bottom = overscanConfig.Bottom,
                };
            }
            else
            {
                _currentOverscan = new OverscanConfig();
            }
        }

        private void ResetOverscan()
        {
            // Zeroes the working copy only; Container moves only once Apply is called.
            _currentOverscan = new OverscanConfig();
        }

        private void Update()
        {
            // Overscan keyboard mode
            if (_ready == false)
            {
                return;
            }

            // Key 4 toggles the edited corner, key 0 zeroes the margins and applies them at once,
            // and keys 1 to 3 set margins from an aspect-ratio preset.
            if (Input.GetButtonDown("key_4"))
            {
                SwitchCorner();
            }

            if (Input.GetButtonDown("key_0"))
            {
                ResetOverscan();
                Apply();
            }

            if (Input.GetButtonDown("key_1"))
            {
                SetupOption1_77();
            }

            if (Input.GetButtonDown("key_2"))
            {
                SetupOption1_85();
            }

            if (Input.GetButtonDown("key_3"))
            {
                SetupOption2_35();
            }

            // Auto-repeat with the defaults 1 and 0.01: the release branch presets the timer to
            // the delay, so the first step fires on the frame an arrow goes down, and later steps
            // wait 0.9, 0.8 and so on seconds until the delay is clamped at 0.01.
            if (Input.GetButton("Up") || Input.GetButton("Down") || Input.GetButton("Left") || Input.GetButton("Right"))
            {
                _timerKeyPress += Time.deltaTime;
                if (_timerKeyPress > _delayKeyPress)
                {
                    _delayKeyPress = Mathf.Clamp(_delayKeyPress-0.1f, MinDelayKeyPress, MaxDelayKeyPress);
                    _timerKeyPress = 0;
                    
                    // Vertical and horizontal are handled separately, so a diagonal press moves
                    // both axes; Up beats Down and Right beats Left when both are held.
                    if (Input.GetButton("Up"))
                    {
                        MoveUp();
                    }
                    else if (Input.GetButton("Down"))
                    {
                        MoveDown();
                    }

                    if (Input.GetButton("Right"))
                    {
                        MoveRight();
                    }
                    else if (Input.GetButton("Left"))
                    {
                        MoveLeft();
                    }

                    // Clamped after every step, so Top and Bottom stay within 0 to 150 and Left
                    // and Right within 0 to 100, and no margin goes negative.
                    CapValues();
                    Apply();
                }
            }
            else
            {
                _delayKeyPress = MaxDelayKeyPress;
                _timerKeyPress = _delayKeyPress;
            }

            // Submit saves and then fades out; Cancel only fades out, leaving the stored
            // configuration as it was.
            if(Input.GetButtonDown("Submit"))
            {
                SaveOverscanConfigurationAndClose();
            }

            if(Input.GetButtonDown("Cancel"))
            {
                Close();
            }
        }

        private void SetupOption1_77()
        {
            TriggerAspectRatioFitter(AspectRatio1_77);
        }

        private void SetupOption1_85()
        {
            TriggerAspectRatioFitter(AspectRatio1_85);
        }

        private void SetupOption2_35()
        {
            TriggerAspectRatioFitter(AspectRatio2_35);
        }

        /// <summary>
        /// Loads the saved margins first when the working copy does not exist yet, since the preset
        /// writes into it.
        /// </summary>
        public void SetRatio(float ratio)
        { 
            if(_currentOverscan == null)
            {
                GetOverscanValuesFromSave();
            }
            TriggerAspectRatioFitter(ratio);
        }

        public void ResetRatio()
        {
            // Clears only the working copy; nothing is applied to Container or saved.
            ResetOverscan();
        }

        private void TriggerAspectRatioFitter(float value)
        {
            // Enabling the fitter lets it resize Container to the ratio, and disabling it straight
            // away stops it holding that size, so later Apply calls can set sizeDelta freely.
            AspectRatioFitter aspectRatioFitter = Container.GetComponent<AspectRatioFitter>();
            aspectRatioFitter.aspectRatio = value;
            aspectRatioFitter.enabled = true;
            aspectRatioFitter.enabled = false;
            // Half the height reduction becomes each vertical margin: a sizeDelta.y of -140 gives
            // Top = Bottom = 70, and the horizontal margins are cleared.
            _currentOverscan.Top = _currentOverscan.Bottom = (int)(Container.sizeDelta.y * 0.5f * -1);
            _currentOverscan.Left = _currentOverscan.Right = 0;
        }

        private void SwitchCorner()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentMode = OverscanConfigEnum.BottomRight;
            }
            else
            {
                _currentMode = OverscanConfigEnum.TopLeft;
            }

            ChangeArrowsAlphaAndApplyTextInfo();
        }

        private void ChangeArrowsAlphaAndApplyTextInfo()
        {
            // TopLeft shows the Up and Left arrows and BottomRight the Down and Right ones; the
            // rest get zero alpha rather than being deactivated.
            ArrowUp.color = _currentMode == OverscanConfigEnum.TopLeft ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);
            ArrowLeft.color = _currentMode == OverscanConfigEnum.TopLeft ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);
            ArrowRight.color = _currentMode == OverscanConfigEnum.TopLeft ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
            ArrowDown.color = _currentMode == OverscanConfigEnum.TopLeft ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
            CornerHelper.text = _currentMode == OverscanConfigEnum.TopLeft ? LocalizationComponent.TranslateText("Overscan.TopLeft") : LocalizationComponent.TranslateText("Overscan.BottomRight");
        }

        private void Apply()
        {
            // With stretch anchors and a centred pivot each edge moves in by its margin: Top 30
            // and Bottom 10 give a y position of -10 and a height change of -40, putting the top
            // edge 30 below the parent's top and the bottom edge 10 above its bottom.
            Container.anchoredPosition = new Vector2(0.5f * _currentOverscan.Left - 0.5f * _currentOverscan.Right,0.5f * _currentOverscan.Bottom - 0.5f * _currentOverscan.Top);
            Container.sizeDelta = new Vector2(-_currentOverscan.Right - _currentOverscan.Left, -_currentOverscan.Top - _currentOverscan.Bottom);
        }

        /// <summary>
        /// Each move shifts the active corner in the arrow's screen direction, so the sign flips
        /// between modes: Left in TopLeft lowers Left by 1 and moves the left edge outward, while
        /// Left in BottomRight raises Right by 1 and pulls the right edge inward.
        /// </summary>
        private void MoveLeft()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentOverscan.Left -= 1;
            }
            else
            {
                _currentOverscan.Right += 1;
            }
        }

        private void MoveRight()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentOverscan.Left += 1;
            }
            else
            {
                _currentOverscan.Right -= 1;
            }
        }

        private void MoveDown()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentOverscan.Top += 1;
            }
            else
            {
                _currentOverscan.Bottom -= 1;
            }
        }

        private void MoveUp()
        {
            if (_currentMode == OverscanConfigEnum.TopLeft)
            {
                _currentOverscan.Top -= 1;
            }
            else
            {
                _currentOverscan.Bottom += 1;
            }
        }

        private void Close()
        {
            AnimExit();
        }

        public void SaveOverscanConfiguration()
        {
            // A fresh copy is stored so later edits on this screen cannot reach the saved
            // configuration.
            ZappitiBusiness.Instance.Configuration.OverscanConfig = new OverscanConfig()
            {
                Top = _currentOverscan.Top,
                Left = _currentOverscan.Left,
                Right =  _currentOverscan.Right,
                Bottom = _currentOverscan.Bottom,
            };
            RootController.Instance.TriggerRefreshOverscan();
            ZappitiBusiness.Instance.SaveConfiguration();
        }

        private void SaveOverscanConfigurationAndClose()
        {
            SaveOverscanConfiguration();
            AnimExit();
        }

        private void CapValues()
        {
            _currentOverscan.Top = Mathf.Clamp(_currentOverscan.Top, 0, 150);
            _currentOverscan.Left = Mathf.Clamp(_currentOverscan.Left, 0, 100);
            _currentOverscan.Right = Mathf.Clamp(_currentOverscan.Right, 0, 100);
            _currentOverscan.Bottom = Mathf.Clamp(_currentOverscan.Bottom, 0, 150);
        }

        private void AnimStart()
        {
            // Zooms the frame from the centre, shrunk by Screen.height on both axes, to the loaded
            // margins over 0.5 s along AnimCurve while the panel alpha rises linearly; the target
            // values are fixed when this method runs.
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            Vector2 sizeFinal = new Vector2(-_currentOverscan.Right - _currentOverscan.Left, -_currentOverscan.Top - _currentOverscan.Bottom);
            Vector2 positionFinal = new Vector2(0.5f * _currentOverscan.Left - 0.5f * _currentOverscan.Right, 0.5f * _currentOverscan.Bottom - 0.5f * _currentOverscan.Top);
            anim.OnStart = () =>
            {
                Container.anchoredPosition = Vector2.zero;
                Container.sizeDelta = new Vector2(-Screen.height, -Screen.height);
                GetComponent<CanvasGroup>().alpha = 0;
            };
            anim.OnProgress = p =>
            {
                Container.anchoredPosition = Vector2.Lerp(Vector2.zero, positionFinal, AnimCurve.Evaluate(p));
                Container.sizeDelta = Vector2.Lerp(new Vector2(-Screen.height, -Screen.height), sizeFinal, AnimCurve.Evaluate(p));
                GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, p);
            };
            anim.OnFinish = () =>
            {
                Container.anchoredPosition = positionFinal;
                Container.sizeDelta = sizeFinal;
                GetComponent<CanvasGroup>().alpha = 1;
                // Finishing chains the hint fade-in, which enables input, and the endless border
                // pulse, then places Container from the working copy through Apply.
                ShowIndicatorsAndHelp();
                AnimLoopIn();
                Apply();
            };
        }

        private void ShowIndicatorsAndHelp()
        {
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnStart = () =>
            {
                Texts.GetComponent<CanvasGroup>().alpha = 0;
                Arrows.GetComponent<CanvasGroup>().alpha = 0;
            };
            anim.OnProgress = p =>
            {
                Texts.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, p);
                Arrows.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, p);
            };
            anim.OnFinish = () =>
            {
                Texts.GetComponent<CanvasGroup>().alpha = 1;
                Arrows.GetComponent<CanvasGroup>().alpha = 1;
                _ready = true;
            };
        }

        private void AnimLoopIn()
        {
            // AnimLoopIn and AnimLoopOut start each other when they finish, so every second the
            // border fades in or out while the arrows' sizeDelta moves between 0 and -40.
            Vector2 valueStart = Vector2.zero;
            Vector2 valueFinal = new Vector2(-40, -40);
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 1f;
            anim.OnStart = () =>
            {
                Border.color = new Color(Border.color.r,Border.color.g,Border.color.b,0);
            };
            anim.OnProgress = p =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, p);
                Arrows.sizeDelta = Vector2.Lerp(valueStart, valueFinal, p);
            };
            anim.OnFinish = () =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 1);
                AnimLoopOut();
            };
        }

        private void AnimLoopOut()
        {
            Vector2 valueStart = new Vector2(-40, -40);
            Vector2 valueFinal = Vector2.zero;
            Anim anim = Border.gameObject.AddComponent<Anim>();
            anim.Duration = 1f;
            anim.OnStart = () =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 1);
            };
            anim.OnProgress = p =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 1f - p);
                Arrows.sizeDelta = Vector2.Lerp(valueStart, valueFinal, p);
            };
            anim.OnFinish = () =>
            {
                Border.color = new Color(Border.color.r, Border.color.g, Border.color.b, 0);
                AnimLoopIn();
            };
        }

        private void AnimExit()
        {
            // Used by both Close and the save path: fades the panel out over 0.5 s, then tells the
            // ViewComponent on this object to release focus; this component is not destroyed here.
            Anim anim = gameObject.AddComponent<Anim>();
            anim.Duration = 0.5f;
            anim.OnStart = () =>
            {
                GetComponent<CanvasGroup>().alpha = 1;
            };
            anim.OnProgress = p =>
            {
                GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, 1f - p);
            };
            anim.OnFinish = () =>
            {
                GetComponent<CanvasGroup>().alpha = 0;
                GetComponent<NavigationHelpers.ViewComponent>().FocusOut();
            };
        }
    }
}
