/*
 * Turns a sliding panel into an on-screen remote control for media players found on the local
 * network. Opening the panel starts two network discoveries, waits three seconds, merges what they
 * found without repeating an IP, and picks the first player when none is chosen yet. The chosen
 * player's name gives a remote model, and the model decides which command each on-screen key
 * sends. Key presses go through a shared remote-control client, and a failed press starts a new
 * search. The panel slides in and out with two tweens on the container, and their completion
 * handlers set the visibility and focus flags.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.NetworkAnalyses;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Debug;

namespace Assets.Scripts.Components.VirtualRemote
{
    /// <summary>
    ///     Represents the code behind the virtual remote window.
    /// </summary>
    public class VirtualRemoteComponent : MonoBehaviour
    {
        #region --Attributes--

        /// <summary>
        /// Tween that slides the container to x = 0, built or reused in InstanciateTweens.
        /// </summary>
        private TweenRectTransform _onOpen;
        /// <summary>
        /// Tween that slides the container back to x = -SlideContentWidth, hiding it to the left.
        /// </summary>
        private TweenRectTransform _onClose;
        /// <summary>
        /// True from OnOpen until either tween completes; while true, OnClose and further OnOpen
        /// calls do not start an animation.
        /// </summary>
        private bool _isShowing = false;
        /// <summary>
        /// Set only when a tween completes, so it stays false while the panel is still sliding in.
        /// </summary>
        public bool IsVisible { get; set; }

        private ViewComponent _viewComponent;

        public GameObject Container;
        public VirtualRemoteKeyboardComponent RemoteKeyboard;
        public Text SelectedPlayer;

        /// <summary>
        /// Cached in Start from Container; SlideContentWidth and both animations read it, so they
        /// must not run before Start.
        /// </summary>
        private RectTransform _contentRectTransform;
        public Button SwitchButton;

        public float SlideContentWidth
        {
            get
            {
                // Width of the container's rect, which is also the distance the panel slides off
                // to the left.
                return _contentRectTransform.rect.width;
            }
        }

        #endregion

        #region --Methods--



        /// <summary>
        /// Merged discovery results, one entry per IP; rebuilt on every search and null until the
        /// first search finishes its wait.
        /// </summary>
        private List<Player4KInfoResult> _zappitiDevices;
        private ZmcNetworkAnalyse _networkAnalyse;
        private UPnPNetworkAnalyse _upnpNetworkAnalyse;

        // Use this for initialization
        private void Start()
        {
            // Reuses a ViewComponent already assigned, otherwise takes the one on this GameObject;
            // open, close and focus all rely on it.
            if (_viewComponent == null)
                _viewComponent = gameObject.GetComponent<ViewComponent>();

            _contentRectTransform = Container.GetComponent<RectTransform>();
            // Starts hidden: the container is moved left by its own width, so the open tween has
            // the full width to travel.
            _contentRectTransform.anchoredPosition = new Vector2(-SlideContentWidth, _contentRectTransform.anchoredPosition.y);

            InstanciateTweens();
            // Binds keys for whatever model the client already holds; the search below may rebind
            // them once a player is found.
            InitializeKeyboard();

            SearchPlayers();
        }

        private string ToDisplayValue(string value)
        {
            string key = value.Split('(')[0];
            return key.Substring(0, key.Length - 1);
        }

        private void SetSwitchButtonInteractable(bool interactable)
        {
            // Sets Behaviour.enabled on the Button, which stops it reacting to clicks while a
            // search runs.
            SwitchButton.enabled = interactable;
        }

        /// <summary>
        /// Guards against overlapping searches; set when a search starts and cleared after results
        /// are merged.
        /// </summary>
        private bool _searchRunning = false;

        private void SearchPlayers(bool showPopup = false)
        {
            StartCoroutine(SearchPlayersCoroutine(showPopup));
        }

        /// <summary>
        /// A call made while another search runs ends at once, so its showPopup request is dropped.
        /// </summary>
        private IEnumerator SearchPlayersCoroutine(bool showPopup)
        {
            if (_searchRunning) yield break;
            
            try
            {
                _searchRunning = true;
                SetSwitchButtonInteractable(false);

                // Any earlier discovery is closed before a new one is created, so only one
                // broadcast of each kind is active.
                if(_networkAnalyse != null) _networkAnalyse.Close();
                _networkAnalyse = new ZmcNetworkAnalyse();
                _networkAnalyse.StartBroadcast();


                if (_upnpNetworkAnalyse != null) _upnpNetworkAnalyse.Close();
                _upnpNetworkAnalyse = new UPnPNetworkAnalyse();
                _upnpNetworkAnalyse.StartBroadcast();

            }
            catch (Exception ex)
            {
                // A failed start is only logged; the wait and merge below still run on whatever
                // analyses exist.
                Debug.LogException(ex);
            }

            // Discovery replies are collected over these three seconds before the results are
            // read.
            yield return new WaitForSeconds(3);
            try
            {
                _zappitiDevices = new List<Player4KInfoResult>();
                if (_networkAnalyse != null)
                {
                    foreach (var device in _networkAnalyse.PlayerDiscovered)
                    {
                        // First discovery wins: a device with an IP already listed is skipped, so
                        // results from the first analysis take precedence over the second.
                        if (!_zappitiDevices.Any(d => d.Ip == device.Ip))
                        {
                            _zappitiDevices.Add(device);
                        }
                    }
                }

                if (_upnpNetworkAnalyse != null)
                {
                    foreach (var device in _upnpNetworkAnalyse.PlayerDiscovered)
                    {
                        if (!_zappitiDevices.Any(d => d.Ip == device.Ip))
                        {
                            _zappitiDevices.Add(device);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
            finally
            {
                // Cleared in finally so a failed merge cannot leave every later search blocked.
                _searchRunning = false;
            }

            SetSwitchButtonInteractable(true);
            // Auto-selection only runs when no player is shown yet or the label still shows the
            // "start service" message, so a player the user picked stays selected across
            // refreshes.
            if (string.IsNullOrEmpty(SelectedPlayer.text) || SelectedPlayer.text == LocalizationComponent.TranslateText("VirtualRemote.StartZappitiService"))
            {
                if (_zappitiDevices.Any())
                {
                    Player4KInfoResult zapppitiDevice = _zappitiDevices.First();
                    // Ip is passed to the IPAddress constructor and formatted as dotted text,
                    // which is the form stored as the client's Target.
                    string address = new IPAddress(zapppitiDevice.Ip).ToString();
                    // The model is set before InitializeKeyboard so the keys are rebound for this
                    // player's remote.
                    ZappitiRemoteControlClient.VirtualRemoteModel = GetRemoteName(zapppitiDevice.Name);
                    InitializeKeyboard();
                    ZappitiRemoteControlClient.Target = address;
                    // Label uses the same "n# Name" form that ToDisplayValue produces from popup
                    // entries.
                    SelectedPlayer.text = $"1# {zapppitiDevice.Name}";
                }
                else
                {
                    // No player found: the label falls back to the localized message that asks the
                    // user to start the service.
                    SelectedPlayer.text = LocalizationComponent.TranslateText("VirtualRemote.StartZappitiService");
                }
            }

            if (showPopup)
            {
                ShowPlayersList();
            }
        }

        /// <summary>
        /// Maps a reported player name to a remote model; any unknown name, and also null (which a
        /// C# string switch sends to default), gives "Remote4k".
        /// </summary>
        private string GetRemoteName(string playerName)
        {
            switch (playerName)
            {
                case "ZAP005":
                case "ZAP006":
                case "ZAP007":
                case "Zappiti":
                    return "Remote4k";
                case "Zappiti 4K HDR":
                    return "RemoteHDR";
                case "Zappiti Player Neo":
                case "Zappiti Player Reference":
                case "Zappiti Player Signature":
                    return "RemoteDolbyVision";
                default:
                    return "Remote4k";
            }
        }

        public void ShowPlayersList()
        {
            // With no devices the user sees the refresh/OK message instead of an empty list.
            if (_zappitiDevices.Any())
            {
                StartCoroutine(ShowPlayersListCoroutine());
            }
            else
            {
                ShowNoPlayersFoundMessage();
            }
        }

        private IEnumerator ShowPlayersListCoroutine()
        {
            ActionPopup playersListPopup = new ActionPopup();

            // Keys are dotted IP strings, which SelectedValueChanged hands back as the new Target;
            // values are the visible labels.
            Dictionary<string, object> ipList = new Dictionary<string, object>();
            int i = 1;
            // Devices are numbered 1, 2, 3 in ascending Ip order, e.g. two players give "1# A
            // (ip)" and "2# B (ip)".
            foreach (Player4KInfoResult zapppitiDevice in _zappitiDevices.OrderBy(ip => ip.Ip))
            {
                IPAddress ip = new IPAddress(zapppitiDevice.Ip);
                // Dictionary.Add would throw on a repeated IP, which the per-IP merge in the
                // search prevents.
                ipList.Add(ip.ToString(), $"{i}# {zapppitiDevice.Name} ({ ip })");
                i++;
            }

            playersListPopup.Fill(ipList, LocalizationComponent.TranslateText("VirtualRemote.PlayerChoice"));
            playersListPopup.LookforTextInChildren = false;
            playersListPopup.SelectedValueTarget = null;
            playersListPopup.SelectedValueChanged += (value) =>
            {
                ZappitiRemoteControlClient.Target = value;
                // Finds the name of the device whose formatted IP equals the chosen key; if none
                // matches, the null name maps to "Remote4k".
                ZappitiRemoteControlClient.VirtualRemoteModel = GetRemoteName(_zappitiDevices.Where(device => new IPAddress(device.Ip).ToString().Equals(value)).Select(device => device.Name).FirstOrDefault());
                InitializeKeyboard();
                // The label is built from the popup's selected value, stripping the "(ip)" part
                // through ToDisplayValue.
                SelectedPlayer.text = ToDisplayValue((string)playersListPopup.SelectedValue);
            };
            playersListPopup.ActionElements = new List<UiElement>
            {
                new UiElement
                {
                    Type = UiElementTypes.Header,
                    Caption = "VirtualRemote.Actions"
                },
                new UiElement
                {
                    Type = UiElementTypes.Button,
                    Caption = "VirtualRemote.RefreshList",
                    OnClickAction = () =>
                    {
                        // Starts a fresh search that reopens this list when it finishes, then
                        // closes the current popup, which holds the old results.
                        SearchPlayers(true);
                        playersListPopup.Close();
                    }
                }
            };
            // With no selected key the popup picks its default; otherwise the key is reapplied
            // only if it is still among the listed IPs.
            if (playersListPopup.SelectedKey == null)
            {
                playersListPopup.SetDefaultSelectedKey();
            }
            else if (playersListPopup.Items.ContainsKey(playersListPopup.SelectedKey))
            {
                playersListPopup.SetSelectedKey(playersListPopup.SelectedKey, true);
            }
            
            playersListPopup.Show(RootController.Instance.Canvas.gameObject, true);
            // Keeps this coroutine alive until the popup closes.
            yield return StartCoroutine(playersListPopup.WaitForClose());
        }

        private void ShowNoPlayersFoundMessage()
        {
            // The label is reset, so the next finished search may auto-select a player again.
            SelectedPlayer.text = LocalizationComponent.TranslateText("VirtualRemote.StartZappitiService");
            StartCoroutine(ShowNoPlayersFoundMessageCoroutine());
        }

        private IEnumerator ShowNoPlayersFoundMessageCoroutine()
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;
            // The popup prefab loads asynchronously and is handed back through the callback;
            // confirmPop stays null if nothing is returned.
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup",
            RootController.Instance.Canvas.gameObject,
            delegate (SimpleFlexibleQuestionPopupComponent result)
            {
                confirmPop = result;
            }));

            // Without a popup instance there is nothing to configure, so the coroutine ends.
            if (confirmPop == null)
                yield break;

            List<SimpleFlexibleAnswerModel> answers = new List<SimpleFlexibleAnswerModel>();

            answers.Add(new SimpleFlexibleAnswerModel()
            {
                DefaultSelected = true,
                OnSelected = () =>
                {
                    // Refresh is preselected and reruns the search with showPopup set, which shows
                    // the list or this message again.
                    SearchPlayers(true);
                },
                AnswerValue = "VirtualRemote.RefreshList",
            });

            answers.Add(new SimpleFlexibleAnswerModel()
            {
                DestroyOnSelect = true,
                AnswerValue = "Button.Ok",
            });

            confirmPop.Init(answers.ToArray(), "VirtualRemote.PlayerChoice",
                "VirtualRemote.StartZappitiService", confirmPop.DestroyThis);

            yield return StartCoroutine(confirmPop.WaitForClose());

        }


        /// <summary>
        /// Sends a key command to the current Target; a custom command found in the configuration
        /// for this command string replaces it, otherwise the command itself is sent.
        /// </summary>
        private void Press(string command)
        {
            string customCommand = ZappitiBusiness.Instance.Configuration.GetCustomRemoteCommands(command);
            if (!string.IsNullOrEmpty(customCommand))
            {
                // The custom-command path passes no result callback, so a failure here shows no
                // notification and starts no search.
                StartCoroutine(ZappitiRemoteControlClient.SendCustomCommand(customCommand, 3));
            }
            else
            {
                StartCoroutine(ZappitiRemoteControlClient.Press(command, 3, result =>
                    {
                        // Any result other than Success shows an error notification and starts a
                        // silent search (no popup), which may auto-select a player if the label is
                        // still empty or shows the "start service" message.
                        if (result != Renvetec.Api.Common.ErrorCode.Success)
                        {
                            NotifierHelper.Show("VirtualRemote.UnableToReachPlayer", NotificationType.Error);
                            SearchPlayers();
                        }

                    }));
            }
        }

        private void InitializeKeyboard()
        {
            // Close is bound the same for every model, so it is set before the model switch.
            RemoteKeyboard.Close.TouchButton.OnShortPressAction = () => OnClose();

            // A model not listed here leaves the previous key bindings in place.
            switch (ZappitiRemoteControlClient.VirtualRemoteModel)
            {
                case "RemoteDolbyVision":
                    InitializeKeyboardDolbyVision();
                    break;
                case "Remote4k":
                case "RemoteHDR":
                    InitializeKeyboardHdrAnd4k();
                    break;
            }
        }


        /// <summary>
        /// Each key sends a fixed code string through Press, so a configured custom command for
        /// that string still takes precedence.
        /// </summary>
        private void InitializeKeyboardDolbyVision()
        {
            RemoteKeyboard.Prev.TouchButton.OnShortPressAction = () => Press("EC1F4040");
            RemoteKeyboard.Play.TouchButton.OnShortPressAction = () => Press("EC534040");
            RemoteKeyboard.Next.TouchButton.OnShortPressAction = () => Press("EC1E4040");
            RemoteKeyboard.Renvetec.TouchButton.OnShortPressAction = () => Press("EC134040");
            RemoteKeyboard.Repeat.TouchButton.OnShortPressAction = () => Press("EC464040");
            RemoteKeyboard.Explorer.TouchButton.OnShortPressAction = () => Press("EC164040");
            RemoteKeyboard.Red.TouchButton.OnShortPressAction = () => Press("EC574040");
            RemoteKeyboard.Green.TouchButton.OnShortPressAction = () => Press("EC0A4040");
            RemoteKeyboard.Yellow.TouchButton.OnShortPressAction = () => Press("EC414040");
            RemoteKeyboard.Blue.TouchButton.OnShortPressAction = () => Press("EC544040");
            RemoteKeyboard.Home.TouchButton.OnShortPressAction = () => Press("EC1A4040");
            RemoteKeyboard.Menu.TouchButton.OnShortPressAction = () => Press("EC454040");
            RemoteKeyboard.Back.TouchButton.OnShortPressAction = () => Press("EC424040");
            RemoteKeyboard.Up.TouchButton.OnShortPressAction = () => Press("EC0B4040");
            RemoteKeyboard.Down.TouchButton.OnShortPressAction = () => Press("EC0E4040");
            RemoteKeyboard.Left.TouchButton.OnShortPressAction = () => Press("EC104040");
            RemoteKeyboard.Right.TouchButton.OnShortPressAction = () => Press("EC114040");
            RemoteKeyboard.Ok.TouchButton.OnShortPressAction = () => Press("EC0D4040");
            RemoteKeyboard.Power.TouchButton.OnShortPressAction = () => Press("EC4D4040");
            RemoteKeyboard.Zoom.TouchButton.OnShortPressAction = () => Press("EC1D4040");
            RemoteKeyboard.Delete.TouchButton.OnShortPressAction = () => Press("EC0C4040");
            RemoteKeyboard.AspRatio.TouchButton.OnShortPressAction = () => Press("EC144040");
            RemoteKeyboard.ThreeD.TouchButton.OnShortPressAction = () => Press("EC124040");
            RemoteKeyboard.VolUp.TouchButton.OnShortPressAction = () => Press("EC184040");
            RemoteKeyboard.VolDown.TouchButton.OnShortPressAction = () => Press("EC174040");
            RemoteKeyboard.Info.TouchButton.OnShortPressAction = () => Press("EC444040");
            RemoteKeyboard.VolMute.TouchButton.OnShortPressAction = () => Press("EC434040");
            RemoteKeyboard.PageUp.TouchButton.OnShortPressAction = () => Press("EC404040");
            RemoteKeyboard.PageDown.TouchButton.OnShortPressAction = () => Press("EC204040");
            RemoteKeyboard.Keycode_0.TouchButton.OnShortPressAction = () => Press("EC004040");
            RemoteKeyboard.Keycode_1.TouchButton.OnShortPressAction = () => Press("EC014040");
            RemoteKeyboard.Keycode_2.TouchButton.OnShortPressAction = () => Press("EC024040");
            RemoteKeyboard.Keycode_3.TouchButton.OnShortPressAction = () => Press("EC034040");
            RemoteKeyboard.Keycode_4.TouchButton.OnShortPressAction = () => Press("EC044040");
            RemoteKeyboard.Keycode_5.TouchButton.OnShortPressAction = () => Press("EC054040");
            RemoteKeyboard.Keycode_6.TouchButton.OnShortPressAction = () => Press("EC064040");
            RemoteKeyboard.Keycode_7.TouchButton.OnShortPressAction = () => Press("EC074040");
            RemoteKeyboard.Keycode_8.TouchButton.OnShortPressAction = () => Press("EC084040");
            RemoteKeyboard.Keycode_9.TouchButton.OnShortPressAction = () => Press("EC094040");
            RemoteKeyboard.Subtitle.TouchButton.OnShortPressAction = () => Press("EC1B4040");
            RemoteKeyboard.Audio.TouchButton.OnShortPressAction = () => Press("EC194040");
        }

        /// <summary>
        /// Shared by the "Remote4k" and "RemoteHDR" models; keys send named command strings, apart
        /// from Repeat, which sends "280".
        /// </summary>
        private void InitializeKeyboardHdrAnd4k()
        {
            RemoteKeyboard.Prev.TouchButton.OnShortPressAction = () => Press("PREV");
            RemoteKeyboard.Play.TouchButton.OnShortPressAction = () => Press("PLAY");
            RemoteKeyboard.Next.TouchButton.OnShortPressAction = () => Press("NEXT");
            RemoteKeyboard.Renvetec.TouchButton.OnShortPressAction = () => Press("KEYCODE_F3");
            RemoteKeyboard.Repeat.TouchButton.OnShortPressAction = () => Press("280");
            RemoteKeyboard.Explorer.TouchButton.OnShortPressAction = () => Press("KEYCODE_F4");
            RemoteKeyboard.Red.TouchButton.OnShortPressAction = () => Press("KEYCODE_F6");
            RemoteKeyboard.Green.TouchButton.OnShortPressAction = () => Press("KEYCODE_F7");
            RemoteKeyboard.Yellow.TouchButton.OnShortPressAction = () => Press("KEYCODE_F10");
            RemoteKeyboard.Blue.TouchButton.OnShortPressAction = () => Press("KEYCODE_F5");
            RemoteKeyboard.Home.TouchButton.OnShortPressAction = () => Press("HOME");
            RemoteKeyboard.Menu.TouchButton.OnShortPressAction = () => Press("MENU");
            RemoteKeyboard.Back.TouchButton.OnShortPressAction = () => Press("BACK");
            RemoteKeyboard.Up.TouchButton.OnShortPressAction = () => Press("UP");
            RemoteKeyboard.Down.TouchButton.OnShortPressAction = () => Press("DOWN");
            RemoteKeyboard.Left.TouchButton.OnShortPressAction = () => Press("LEFT");
            RemoteKeyboard.Right.TouchButton.OnShortPressAction = () => Press("RIGHT");
            RemoteKeyboard.Ok.TouchButton.OnShortPressAction = () => Press("OK");
            RemoteKeyboard.Power.TouchButton.OnShortPressAction = () => Press("POWER");
            RemoteKeyboard.Zoom.TouchButton.OnShortPressAction = () => Press("KEYCODE_TV");
            RemoteKeyboard.Delete.TouchButton.OnShortPressAction = () => Press("KEYCODE_DEL");
            RemoteKeyboard.AspRatio.TouchButton.OnShortPressAction = () => Press("KEYCODE_F11");
            RemoteKeyboard.ThreeD.TouchButton.OnShortPressAction = () => Press("KEYCODE_F8");
            RemoteKeyboard.VolUp.TouchButton.OnShortPressAction = () => Press("VOL_UP");
            RemoteKeyboard.VolDown.TouchButton.OnShortPressAction = () => Press("VOL_DOWN");
            RemoteKeyboard.Info.TouchButton.OnShortPressAction = () => Press("INFO");
            RemoteKeyboard.VolMute.TouchButton.OnShortPressAction = () => Press("VOL_MUTE");
            RemoteKeyboard.PageUp.TouchButton.OnShortPressAction = () => Press("KEYCODE_PAGE_UP");
            RemoteKeyboard.PageDown.TouchButton.OnShortPressAction = () => Press("KEYCODE_PAGE_DOWN");
            RemoteKeyboard.Keycode_0.TouchButton.OnShortPressAction = () => Press("KEYCODE_0");
            RemoteKeyboard.Keycode_1.TouchButton.OnShortPressAction = () => Press("KEYCODE_1");
            RemoteKeyboard.Keycode_2.TouchButton.OnShortPressAction = () => Press("KEYCODE_2");
            RemoteKeyboard.Keycode_3.TouchButton.OnShortPressAction = () => Press("KEYCODE_3");
            RemoteKeyboard.Keycode_4.TouchButton.OnShortPressAction = () => Press("KEYCODE_4");
            RemoteKeyboard.Keycode_5.TouchButton.OnShortPressAction = () => Press("KEYCODE_5");
            RemoteKeyboard.Keycode_6.TouchButton.OnShortPressAction = () => Press("KEYCODE_6");
            RemoteKeyboard.Keycode_7.TouchButton.OnShortPressAction = () => Press("KEYCODE_7");
            RemoteKeyboard.Keycode_8.TouchButton.OnShortPressAction = () => Press("KEYCODE_8");
            RemoteKeyboard.Keycode_9.TouchButton.OnShortPressAction = () => Press("KEYCODE_9");
            RemoteKeyboard.Subtitle.TouchButton.OnShortPressAction = () => Press("KEYCODE_CAPTIONS");
            RemoteKeyboard.Audio.TouchButton.OnShortPressAction = () => Press("KEYCODE_MEDIA_AUDIO_TRACK");
        }

        /// <summary>
        /// Tweens are created once and reused on later calls; new OnCompleted events replace the
        /// old ones, so calling this again does not add duplicate OpenEnd or CloseEnd listeners.
        /// </summary>
        private void InstanciateTweens()
        {
            //OnOpen
            if (_onOpen == null)
            {
                _onOpen = Container.AddComponent<TweenRectTransform>();
            }
            _onOpen.Duration = 0.5f;
            _onOpen.Name = "OnOpen";
            // Only the X curve eases in and out; Y and Z stay linear, and the slide is along X
            // only.
            _onOpen.PosXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _onOpen.PosYCurve = AnimationCurve.Linear(0, 0, 1, 1);
            _onOpen.PosZCurve = AnimationCurve.Linear(0, 0, 1, 1);
            _onOpen.ToPosition = new Vector3(0, 0, 0);
            _onOpen.Method = TweenMethod.To;
            _onOpen.OnCompleted = new UnityEngine.Events.UnityEvent();
            _onOpen.OnCompleted.AddListener(OpenEnd);

            //OnClose
            if (_onClose == null)
            {
                _onClose = Container.AddComponent<TweenRectTransform>();
            }
            _onClose.Duration = 0.5f;
            _onClose.Name = "OnClose";
            _onClose.PosXCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            _onClose.PosYCurve = AnimationCurve.Linear(0, 0, 1, 1);
            _onClose.PosZCurve = AnimationCurve.Linear(0, 0, 1, 1);
            // Read from the container width at this time; CloseAnimation sets it again before
            // every run.
            _onClose.ToPosition = new Vector3(-SlideContentWidth, 0, 0);
            _onClose.Method = TweenMethod.To;
            _onClose.OnCompleted = new UnityEngine.Events.UnityEvent();
            _onClose.OnCompleted.AddListener(CloseEnd);

        }


        /// <summary>
        /// Toggles on IsVisible, which changes only when a tween completes, so a call made
        /// mid-slide acts on the state from before the slide.
        /// </summary>
        public void HideOrShow(bool showPopup = false)
        {
            if (IsVisible)
            {
                OnClose();
            }
            else
            {
                OnOpen(showPopup);
            }
        }


        /// <summary>
        /// Ignored while an open is still animating or the panel is hidden; without forceClose it
        /// closes only when the navigation controller reports that this view has focus.
        /// </summary>
        public void OnClose(bool forceClose = false)
        {
            if (_isShowing)
                return;


            if (!IsVisible)
                return;

            if (forceClose || NavigationController.Instance.HasFocus(_viewComponent))
            {
                CloseAnimation();
            }
        }

        /// <summary>
        /// A search starts on every open request, even a repeated one; the search's own guard
        /// prevents overlap.
        /// </summary>
        private void OnOpen(bool showPopup = false)
        {
            SearchPlayers(showPopup);
            
            if (_isShowing == true)
                return;

            _isShowing = true;
            OpenAnimation();
        }


        private void OpenAnimation()
        {
            // Scales the duration by the distance still to travel: at x = -width the ratio is 1
            // and the slide takes 0.5 s; halfway it gives about 0.255 s; Lerp clamps the ratio to
            // 0..1.
            float animDuration = Mathf.Abs(_contentRectTransform.anchoredPosition.x) / _contentRectTransform.sizeDelta.x;

            _onOpen.Duration = Mathf.Lerp(0.01f, 0.5f, animDuration);
            // Starts the tween configured under the name "OnOpen" in InstanciateTweens.
            this.RunTween("OnOpen");
        }

        private void CloseAnimation()
        {
            // Inverse of the open ratio: fully open (x = 0) gives 1 and 0.5 s, already at x =
            // -width gives 0 and 0.01 s.
            float animDuration = 1f - Mathf.Abs(_contentRectTransform.anchoredPosition.x) / SlideContentWidth;
            _onClose.Duration = Mathf.Lerp(0.01f, 0.5f, animDuration);
            // Target is recomputed because the container width may have changed since the tweens
            // were created.
            _onClose.ToPosition = new Vector3(-SlideContentWidth, 0, 0);
            this.RunTween("OnClose");
        }

        /// <summary>
        /// Runs as the close tween's completion listener: releases focus and marks the panel
        /// hidden.
        /// </summary>
        public void CloseEnd()
        {
            _viewComponent.FocusOut();

            _isShowing = false;
            IsVisible = false;


        }

        /// <summary>
        /// Runs as the open tween's completion listener: takes focus, marks the panel visible and
        /// clears _isShowing so OnClose is accepted again.
        /// </summary>
        public void OpenEnd()
        {
            _viewComponent.FocusIn();

            _isShowing = false;
            IsVisible = true;
        }
        #endregion
    }
}
