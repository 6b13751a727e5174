/*
 * Loads the list of media Scas errors from ZappitiClient and shows it in ScasErrElemContainer,
 * with a loader, an empty disclaimer and digit-key seeking. Start opens the view and calls Reload,
 * which runs ReloadCoroutine. That coroutine asks for the error count first, then fetches entries
 * in pages of 100 until the count is reached or a page comes back empty. OnSelectSearchResult
 * keeps ActualIndexFocused in step with the selection, so each reload puts the selection back on
 * the same index, clamped to the list size. The Identify button starts a scan and destroys the
 * view.
 */
using System.Collections;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PageDisplayer;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using System;
using System.Linq;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using ScrollListScasMediaError = Assets.Scripts.Components.ScrollList.ScrollListScasMediaError;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Components.ScasError
{
    public class ScasErrorLoaderComponent : MonoBehaviour
    {
        public GameObject ScasErrorElemPrefab;
        public ScrollListScasMediaError ScasErrElemContainer;
        public GameObject LoaderDisclaimer;
        public GameObject Loader;
        public GameObject EmptyDisclaimer;
        public RectTransform Body;
        public GameObject Footer;

        /// <summary>
        /// Index of the last selected entry. OnSelectSearchResult sets it, and ReloadCoroutine
        /// reapplies it after loading, clamped to the last entry.
        /// </summary>
        public int ActualIndexFocused;
        public PageDisplayerComponent PageDisplayer;
        public Button Identify;

        private ViewComponent _view;
        /// <summary>
        /// True while ReloadCoroutine is fetching pages. A second run that gets past its count
        /// request while this is set returns without touching the list.
        /// </summary>
        private bool _isShowingPage;

        private void Start()
        {
            _view = GetComponent<ViewComponent>();
            GetComponent<Animator>().SetTrigger("Open");

            Identify.onClick.AddListener(OnIdentify);

            // The loader stays visible until ReloadCoroutine finishes, and focus starts on the
            // first entry.
            PageDisplayer.SetActive(false);
            Loader.SetActive(true);
            LoaderDisclaimer.SetActive(true);
            ActualIndexFocused = 0;
            Reload();
        }

        private void Update()
        {
            DetectDigitPress();
        }

        /// <summary>
        /// Acts only when this view holds navigation focus. Keys 0 to 9 map to 0% to 90% in steps
        /// of ten. The checks run in key order, so if several keys are released in the same frame,
        /// the lowest digit wins.
        /// </summary>
        private void DetectDigitPress()
        {
            if (!NavigationController.Instance.HasFocus(GetComponent<ViewComponent>()))
                return;

            int loadPercentage;
            if (Input.GetButtonUp(InputEnum.key_0.ToString()))
                loadPercentage = 0;
            else if (Input.GetButtonUp(InputEnum.key_1.ToString()))
                loadPercentage = 10;
            else if (Input.GetButtonUp(InputEnum.key_2.ToString()))
                loadPercentage = 20;
            else if (Input.GetButtonUp(InputEnum.key_3.ToString()))
                loadPercentage = 30;
            else if (Input.GetButtonUp(InputEnum.key_4.ToString()))
                loadPercentage = 40;
            else if (Input.GetButtonUp(InputEnum.key_5.ToString()))
                loadPercentage = 50;
            else if (Input.GetButtonUp(InputEnum.key_6.ToString()))
                loadPercentage = 60;
            else if (Input.GetButtonUp(InputEnum.key_7.ToString()))
                loadPercentage = 70;
            else if (Input.GetButtonUp(InputEnum.key_8.ToString()))
                loadPercentage = 80;
            else if (Input.GetButtonUp(InputEnum.key_9.ToString()))
                loadPercentage = 90;
            else return;

            // Float division turns the percentage into a fraction. For example, releasing key_7
            // passes 70 / 100f = 0.7, where integer division would give 0. The notice appears only
            // when SeekPercent returns true.
            if (ScasErrElemContainer.SeekPercent(loadPercentage / 100f))
            {
                // The translated GotoPage text receives the percentage as its format argument.
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.GotoPage"), loadPercentage),
                    NotificationType.Information);
            }
        }

        /// <summary>
        /// Runs the whole reload. The loader shows during the count request and the page fetches,
        /// and it is hidden on every exit path except the early return for a concurrent run.
        /// </summary>
        public IEnumerator ReloadCoroutine()
        {
            Loader.SetActive(true);
            LoaderDisclaimer.SetActive(true);
            CountMediaScasErrorResult count = null;
            // The callback stores the result, and the coroutine resumes only once the count
            // request has finished.
            yield return StartCoroutine(ZappitiClient.CountScasMediaError(result => { count = result; }));

            // A missing result, a failed error code and a count of zero all end the same way: a
            // cleared list, a hidden loader and the empty disclaimer.
            if (count == null || !count.ErrorCode.Equals(ErrorCode.Success) || count.CountMedias == 0)
            {
                ScasErrElemContainer.Clear();
                Loader.SetActive(false);
                LoaderDisclaimer.SetActive(false);
                EmptyDisclaimer.SetActive(true);
                yield break;
            }

            // Checked only after the count, so a concurrent run still makes its count request
            // before returning.
            if (_isShowingPage)
                yield break;
 
            EmptyDisclaimer.SetActive(false);
            // The container gets its prefab, its owner and its selection callback before any page
            // is added.
            ScasErrElemContainer.Init(ScasErrorElemPrefab, this);
            ScasErrElemContainer.OnSelectionChanged = OnSelectSearchResult;
            _isShowingPage = true;
            Loader.SetActive(true);
            LoaderDisclaimer.SetActive(true);
            ScasMediaErrorListResult errorList = null;
            
            int loaded = 0;
            // Fetches pages of 100 from offset loaded. With CountMedias 250 and full pages,
            // requests go out at 0, 100 and 200, and loaded ends at 250.
            while (loaded < count.CountMedias)
            {
                yield return StartCoroutine(ZappitiClient.GetScasMediaErrorList(loaded, 100, result =>
                {
                    errorList = result;
                }));
                // A failed page discards the pages already added, shows the empty disclaimer and
                // clears _isShowingPage so a later reload can run.
                if (errorList == null || !errorList.ErrorCode.Equals(ErrorCode.Success))
                {
                    Debug.LogError("Cannot load media Scas Error : ScasMediaErrorListResult is null or error code failed");
                    ScasErrElemContainer.Clear();
                    EmptyDisclaimer.SetActive(true);
                    Loader.SetActive(false);
                    LoaderDisclaimer.SetActive(false);
                    _isShowingPage = false;
                    yield break;
                }

                ScasErrElemContainer.Add(errorList.MediaScasErrors.ToArray());
                // An empty page stops the loop. Without this, a count larger than the entries
                // actually returned would never let loaded reach CountMedias.
                if (errorList.MediaScasErrors.Count == 0)
                    break;
                loaded += errorList.MediaScasErrors.Count;
            }

            if (NavigationController.Instance.HasFocus(_view))
                EventSystem.current.SetSelectedGameObject(null);

            if (!ScasErrElemContainer.IsEmpty)
            {
                // Clamps the remembered index to the last entry. With ActualIndexFocused 30 and 20
                // entries, index becomes 19.
                int index = Math.Min(ActualIndexFocused, ScasErrElemContainer.GetTotalSize() - 1);
                ScasErrElemContainer.SelectedItem =
                    ScasErrElemContainer.GetPool()
                        .FirstOrDefault(k => k.Index == index);
                ScasErrElemContainer.SetCloserSelectable(ScasErrElemContainer.SelectedItem, true);
                // Scrolls the list to the restored index after the selection is set.
                ScasErrElemContainer.SeekIndex(index);
            }

            Loader.SetActive(false);
            LoaderDisclaimer.SetActive(false);
            _isShowingPage = false;
        }

        /// <summary>
        /// Stores the container's selected index so the next reload can select the same position
        /// again.
        /// </summary>
        private void OnSelectSearchResult(MediaScas obj)
        {
            ActualIndexFocused = ScasErrElemContainer.IndexSelected;
        }

        public void Reload()
        {
            StartCoroutine(ReloadCoroutine());
        }

        /// <summary>
        /// Starts ClearList without waiting for it. Nothing here reloads the displayed list
        /// afterwards.
        /// </summary>
        public void ClearListCoroutine()
        {
            StartCoroutine(ClearList());
        }

        /// <summary>
        /// Starts a scan through ZappitiController with the flags false, false, true, then destroys
        /// this view.
        /// </summary>
        void OnIdentify()
        {
            ZappitiController.Instance.Scan(false, false, true);
            Destroy(gameObject);
        }
        
        /// <summary>
        /// Asks ZappitiClient to clear the media Scas errors and waits until the request completes.
        /// </summary>
        public IEnumerator ClearList()
        {
            ErrorCodeResult errorCode;
            yield return StartCoroutine(ZappitiClient.ClearMediaScasError(result =>
            {
                errorCode = result;
            }));
        }

        public void Close()
        {
           Destroy(gameObject);
        }
    }
}
