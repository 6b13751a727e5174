/*
 * Runs a sign-in panel where the user picks an account, a server and a collection from three
 * drop-downs, then connects online, read-only through a server, or offline. Init, started through
 * InitCoroutine, wires each drop-down's popup so that opening it hides this panel and closing it
 * shows it again. It then fills the accounts and then the servers, picks a server and chooses
 * which control gets focus. Changing the account or the server refills the collection list. The
 * server and collection choices are written into ZappitiBusiness configuration, and the connect
 * methods set their own flags there before handing off to the parent AuthSequence.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Results;
using Assets.Scripts.Components.CollectionChoice;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Models.Popups;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Assets.Scripts.Business.ZappitiBusiness;

namespace Assets.Scripts.Components.Auth
{
    public class ConnectComponent : MonoBehaviour
    {
        /// <summary>
        /// Invoked on the second Cancel press inside the exit window; each full refresh in Init
        /// replaces it with the controller's exit handler.
        /// </summary>
        [HideInInspector]
        public System.Action OnExit { get; set; }

        /// <summary>
        /// Receives the final Connect call with the chosen connection type.
        /// </summary>
        public AuthSequence Parent;
        public GameObject TokenMobilePrefab;

        public ConnectAccountDropDown AccountDropDown;
        public ConnectServerDropDown ServerDropDown;
        public ConnectCollectionDropDown CollectionDropDown;
        public Button ConnectButton;
        public Button OfflineWithServerButton;
        public ButtonElementComponent OfflineButton;

        /// <summary>
        /// Faded out and made non-interactive while any drop-down popup is open or while Init is
        /// loading.
        /// </summary>
        public CanvasGroup CanvasGroup;


        /// <summary>
        /// Set by the account drop-down handler and cleared on each full refresh; while it is null,
        /// Init opens the login popup.
        /// </summary>
        [HideInInspector]
        public UserResult SelectedUser { get; set; }

        [HideInInspector]
        public IpInfoResult SelectedServer { get; set; }

        /// <summary>
        /// Unlike the user and the server, this is not cleared by Init, so it keeps its value
        /// across refreshes until the collection drop-down reports a new selection.
        /// </summary>
        [HideInInspector]
        public Collection SelectedCollection { get; set; }

        /// <summary>
        /// Fetched during the first full Init; the focus checks and SetCurentlyActive use it.
        /// </summary>
        private ViewComponent _viewComponent;

        private ConnectAbstractDropBox _lastFocused;

        /// <summary>
        /// Starts true so the first Init does the full setup; Reinit sets it again, and any other
        /// Init call only restores focus.
        /// </summary>
        private bool _needRefresh = true;

        #region Listener

        /// <summary>
        /// The account changed, so the collection drop-down is refilled as a coroutine on this
        /// component.
        /// </summary>
        private void AccountDropDown_SelectionChanged(object user)
        {
            SelectedUser = user as UserResult;
            StartCoroutine(CollectionDropDown.Fill());
        }

        /// <summary>
        /// An unreachable server still stays selected and is saved; the user only gets an error
        /// notice. The collection list is then refilled for the new choice.
        /// </summary>
        private void ServerDropDown_SelectionChanged(object server)
        {
            SelectedServer = server as IpInfoResult;

            if (SelectedServer != null && SelectedServer.IsJoinable == Compatibility.NotReachable)
            {
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.ServerIsNotJoinable"), SelectedServer.Name), NotificationType.Error);
            }

            ZappitiBusiness.Instance.SaveServerInConfiguration(SelectedServer);
            StartCoroutine(CollectionDropDown.Fill());
        }

        private void CollectionDropDown_SelectionChanged(object obj)
        {
            SelectedCollection = obj as Collection;

            // A null selection returns early, so the last collection saved in configuration stays
            // as it was.
            if (SelectedCollection == null)
                return;

            ZappitiBusiness.Instance.Configuration.LastCollectionUsed = SelectedCollection.Id;
            ZappitiBusiness.Instance.Configuration.LastCollectionUsedAlias = SelectedCollection.Alias;
            ZappitiBusiness.Instance.SaveConfiguration();
        }
        #endregion

        #region Exit
        /// <summary>
        /// Seconds left in the window during which a second Cancel press exits.
        /// </summary>
        private float _lifetime;
        private bool _firstCancel;

        private void Update()
        {
            CheckExit();
        }

        /// <summary>
        /// Two-press exit. The first Cancel shows a notice and opens a 4-second window. The timer
        /// counts down each frame, and on the first frame after it reaches zero or below, the
        /// pending press is forgotten. For example, presses at 0s and 2s exit, but presses at 0s
        /// and 5s just show the notice again.
        /// </summary>
        private void CheckExit()
        {
            // Integrator mode turns this exit gesture off completely.
            if (ZappitiBusiness.Instance.CurrentBehaviour == RenvetecBehaviourModeEnum.Integrator)
                return;

            if (_lifetime > 0)
            {
                _lifetime -= Time.deltaTime;
            }
            else if (_firstCancel)
            {
                _firstCancel = false;
            }

            // Only counts when this view holds focus, so a Cancel pressed inside an open popup is
            // ignored here.
            if (Input.GetButtonDown("Cancel") && NavigationController.Instance.HasFocus(_viewComponent))
            {
                if (_firstCancel)
                {
                    OnExit();
                }
                else
                {
                    _firstCancel = true;
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.ExitAppli"), NotificationType.Error);
                    _lifetime = 4f;
                }
            }
        }

        #endregion

        #region Init

        public void InitCoroutine()
        {
            StartCoroutine(Init());
        }

        private IEnumerator Init()
        {
            if (_needRefresh)
            {
                // Hidden while the lists load so the user can't act on half-filled drop-downs.
                HideConnectPopup();

                if (ZappitiBusiness.Instance.IsInternetActive)
                {
                    // Account verification needs the network and is skipped when there is no
                    // internet.
                    yield return ZappitiBusiness.VerifyAccounts();
                }

                _viewComponent = gameObject.GetComponent<ViewComponent>();

                OnExit = ZappitiController.Instance.OnExit;

                // The user and the server are cleared so that the new fills and SelectBestServer
                // decide them again.
                SelectedUser = null;
                SelectedServer = null;

                List<Selectable> elements = new List<Selectable>();
                elements.Add(InitAccountDropDown());
                elements.Add(InitServerDropDown());
                elements.Add(InitCollectionDropDown());

                // Handlers are assigned with = rather than added, so a repeat refresh does not
                // stack them.
                AccountDropDown.SelectionChanged = AccountDropDown_SelectionChanged;
                ServerDropDown.SelectionChanged = ServerDropDown_SelectionChanged;
                CollectionDropDown.SelectionChanged = CollectionDropDown_SelectionChanged;

                // Accounts are filled before servers, and SelectBestServer runs only after the
                // server list exists; the collections are filled by the selection handlers.
                yield return AccountDropDown.Fill();
                yield return ServerDropDown.Fill();

                ServerDropDown.SelectBestServer();

                elements.Add(ConnectButton);
                // The offline button is shown only when a PutInCache setting is configured.
                OfflineButton.gameObject.SetActive(ZappitiBusiness.Instance.Configuration.PutInCache != null);

                if (ZappitiBusiness.Instance.Configuration.PutInCache != null)
                {
                    elements.Add(OfflineButton.Button);
                }

                ShowConnectPopup();
                _needRefresh = false;
            }

            // Runs on every Init, including calls that skip the refresh.
            SetDefaultSelectedElement();
            _viewComponent.FocusIn();

            if (SelectedUser == null)
            {
                AccountDropDown.ShowLogInPopup();
            }
        }
        #endregion

        #region InitDropDown
        /// <summary>
        /// New UnityEvents replace any earlier popup listeners, so repeated inits leave exactly one
        /// hide and one show handler. The same pattern is used for the server and collection
        /// drop-downs.
        /// </summary>
        private Selectable InitAccountDropDown()
        {
            AccountDropDown.ConnectComponent = this;
            AccountDropDown.Popup.OnPopupOpen = new UnityEvent();
            AccountDropDown.Popup.OnPopupOpen.AddListener(HideConnectPopup);
            AccountDropDown.Popup.OnPopupClose = new UnityEvent();
            AccountDropDown.Popup.OnPopupClose.AddListener(ShowConnectPopup);

            AccountDropDown.Init();

            return AccountDropDown.GetComponent<DropdownElementComponent>().Button;
        }

        private Selectable InitServerDropDown()
        {
            ServerDropDown.ConnectComponent = this;
            ServerDropDown.Popup.OnPopupOpen = new UnityEvent();
            ServerDropDown.Popup.OnPopupOpen.AddListener(HideConnectPopup);
            ServerDropDown.Popup.OnPopupClose = new UnityEvent();
            ServerDropDown.Popup.OnPopupClose.AddListener(ShowConnectPopup);

            ServerDropDown.Init();

            return ServerDropDown.GetComponent<DropdownElementComponent>().Button;
        }

        private Selectable InitCollectionDropDown()
        {
            CollectionDropDown.ConnectComponent = this;
            CollectionDropDown.Popup.OnPopupOpen = new UnityEvent();
            CollectionDropDown.Popup.OnPopupOpen.AddListener(HideConnectPopup);
            CollectionDropDown.Popup.OnPopupClose = new UnityEvent();
            CollectionDropDown.Popup.OnPopupClose.AddListener(ShowConnectPopup);

            CollectionDropDown.Init();

            return CollectionDropDown.GetComponent<DropdownElementComponent>().Button;
        }

        private void HideConnectPopup()
        {
            CanvasGroup.alpha = 0;
            CanvasGroup.interactable = false;
        }

        private void ShowConnectPopup()
        {
            CanvasGroup.alpha = 1;
            CanvasGroup.interactable = true;
        }
        #endregion

        /// <summary>
        /// Chains the elements in list order with explicit up and down links. For [A, B, C]: A gets
        /// up=null and down=B, B gets up=A and down=C, and C gets up=B while keeping whatever down
        /// link it already had.
        /// </summary>
        private void SetNavigation(List<Selectable> elements)
        {
            Selectable previousElement = null;
            foreach (Selectable element in elements)
            {
                element.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = previousElement,
                    selectOnDown = element.navigation.selectOnDown
                };
                if (previousElement != null) previousElement.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnUp = previousElement.navigation.selectOnUp,
                    selectOnDown = element
                };
                previousElement = element;
            }
        }

        /// <summary>
        /// Focus goes to the first thing still missing, checked in order: account, then server
        /// (including an unreachable one), then collection. If nothing is missing, focus goes to
        /// the Connect button when online, or to the offline-with-server button otherwise. The
        /// Connect button is hidden when offline.
        /// </summary>
        public void SetDefaultSelectedElement()
        {
            ConnectButton.gameObject.SetActive(ZappitiBusiness.Instance.IsInternetActive);

            GameObject focusedElem = ZappitiBusiness.Instance.IsInternetActive ? ConnectButton.gameObject : OfflineWithServerButton.gameObject;

            if (AccountDropDown.IsEmpty() || SelectedUser == null)
            {
                focusedElem = AccountDropDown.SelectableGameObject();
            }
            else if (ServerDropDown.IsEmpty() || SelectedServer == null || SelectedServer.IsJoinable == Compatibility.NotReachable)
            {
                focusedElem = ServerDropDown.SelectableGameObject();
            }
            else if (CollectionDropDown.IsEmpty() || SelectedCollection == null)
            {
                focusedElem = CollectionDropDown.SelectableGameObject();
            }

            NavigationController.Instance.SetCurentlyActive(_viewComponent, focusedElem);
        }

        /// <summary>
        /// Marks the configuration offline and saves it before the parent connects in offline mode.
        /// </summary>
        public void OfflineConnect()
        {
            ZappitiBusiness.Instance.Configuration.IsOffline = true;
            ZappitiBusiness.Instance.Configuration.ForceSelectServer = false;
            ZappitiBusiness.Instance.SaveConfiguration();

            Parent.Connect(AuthSequence.ConnectionType.Offline);
        }

        public void ShowRenameCollectionPopup(string targetName)
        {
            StartCoroutine(ShowRenameCollectionPopupCoroutine(targetName));
        }

        /// <summary>
        /// The input popup is loaded asynchronously from an asset bundle; if it fails to load,
        /// nothing happens.
        /// </summary>
        private IEnumerator ShowRenameCollectionPopupCoroutine(string targetName)
        {
            PopupInputFieldComponent collectionChoiceComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<PopupInputFieldComponent>("ContextualViews/PopupWindows/PopupInputFieldView", ZappitiController.Instance.Canvas, result => { collectionChoiceComponent = result; }));

            if (collectionChoiceComponent == null)
            {
                yield break;
            }

            collectionChoiceComponent.Title.text = "AddCollection.TitleRename";

            collectionChoiceComponent.PlaceHolder.text = "AddCollection.placeholder";

            // The disclaimer object is destroyed rather than hidden, so this popup shows no
            // disclaimer.
            Destroy(collectionChoiceComponent.Disclaimer);

            // On submit, the old name and the typed text are passed to the drop-down's rename
            // coroutine.
            collectionChoiceComponent.OnSubmit.AddListener(() => { StartCoroutine(CollectionDropDown.OnRenameCollection(targetName, collectionChoiceComponent.TargetField.text)); });

        }

        public void DeleteCollection(string coll)
        {
            StartCoroutine(CollectionDropDown.DeleteCollectionCoroutine(coll));
        }

        public void DeleteUser(String account)
        {
            StartCoroutine(DeleteUserCoroutine(account));
        }

        /// <summary>
        /// Asks for confirmation before deleting. "Yes" starts the account drop-down's delete
        /// coroutine, while "No" is the default choice and only destroys the popup.
        /// </summary>
        private IEnumerator DeleteUserCoroutine(String account)
        {
            SimpleFlexibleQuestionPopupComponent confirmPop = null;

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexibleQuestionPopupComponent>("ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup", RootController.Instance.CurrentApplication.Canvas, result => { confirmPop = result; }));

            if (confirmPop == null)
            {
                yield break;
            }

            List<SimpleFlexibleAnswerModel> answers = new List<SimpleFlexibleAnswerModel>();

            answers.Add(new SimpleFlexibleAnswerModel() { AnswerValue = "Button.Yes", OnSelected = () => { StartCoroutine(AccountDropDown.Delete(account)); } });
            answers.Add(new SimpleFlexibleAnswerModel() { AnswerValue = "Button.No", DefaultSelected = true, DestroyOnSelect = true });

            confirmPop.Init(answers.ToArray(), "Connect.DeleteUserConfirm", "Connect.DeleteUserDisclaimer", confirmPop.DestroyThis);

        }
        

        /// <summary>
        /// Standard online connect. It clears the shared static focus memory of the drop-downs,
        /// sets the flags, and calls the parent with Auto; the configuration is saved only after
        /// that call returns.
        /// </summary>
        public void Connect()
        {
            ZappitiBusiness.Instance.Configuration.ZappitiBehaviourMode = RenvetecBehaviourModeEnum.Standard;
            ConnectAbstractDropBox.LastFocused = null;
            ZappitiBusiness.Instance.Configuration.IsOffline = false;
            ZappitiBusiness.Instance.Configuration.ForceSelectServer = false;
            Parent.Connect(AuthSequence.ConnectionType.Auto);

            ZappitiBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Same as Connect, but in ReadOnly mode with the OfflineWithServer connection type.
        /// </summary>
        public void LocalConnect()
        {
            ZappitiBusiness.Instance.Configuration.ZappitiBehaviourMode = RenvetecBehaviourModeEnum.ReadOnly;
            ConnectAbstractDropBox.LastFocused = null;
            ZappitiBusiness.Instance.Configuration.IsOffline = false;
            ZappitiBusiness.Instance.Configuration.ForceSelectServer = false;
            Parent.Connect(AuthSequence.ConnectionType.OfflineWithServer);

            ZappitiBusiness.Instance.SaveConfiguration();
        }

        /// <summary>
        /// Forces a full refresh on the next Init (the last connection might be invalid due to a user removal)
        /// </summary>
        public void Reinit()
        {
            // Only sets the flag; the rebuild happens on the next Init.
            _needRefresh = true;
        }
    }
}
