/*
 * Shows picture search results (poster or fanart) for the selected button as a paged horizontal
 * strip, and also lets the user send a local JPEG instead. Init runs the picture search, orders
 * the results by language preference and works out how many tiles fit on a page, then ShowPage
 * builds the tile pool once or refills it and wires explicit keyboard navigation between tiles and
 * triggers. Thumbnail downloads are pushed onto a stack that Update drains, with at most
 * _simultaneousDownload running at once; PlayEnumerator lowers the running count when one ends. A
 * download that finishes after the user has changed page throws its texture away instead of
 * showing it.
 */
using System.Collections;
using UnityEngine;
using System;
using Renvetec.Api.Common;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PageDisplayer;
using UnityEngine.UI;
using Assets.Scripts.Business;
using UnityEngine.EventSystems;
using Assets.Scripts.Helpers;
using System.Linq;
using System.IO;
using Assets.Scripts.Components.PutInCache;
using SFB;
using Assets.Scripts.Controllers;
using Assets.Scripts.Components.TriggerSelectable;
using Renvetec.Api.Common.Results;
using System.Collections.Generic;

namespace Assets.Scripts.Components.NeoSetPicture
{
    public class NeoSetPicturePartComponent : MonoBehaviour
    {
        /// <summary>
        /// Byte cap for a file picked from disk: 2097152 = 2 * 1024 * 1024. A file of exactly this
        /// size is still accepted; only a larger one is refused.
        /// </summary>
        private const int FILELIMITSIZE = 2097152;

        /// <summary>
        /// Width-to-height ratio that a poster tile should approach. PosterNumber and
        /// CalculateBestElementsCountPerPage multiply it by the container height to estimate a
        /// tile's width.
        /// </summary>
        public static float AspectRatioPoster
        {
            get
            {
                return 0.650349665f;
            }
        }

        /// <summary>
        /// Width-to-height ratio for fanart tiles, used the same way as AspectRatioPoster; it is
        /// wider than tall, so fewer fanart tiles fit per page.
        /// </summary>
        public static float AspectRatioFanart
        {
            get
            {
                return 1.77622378f;
            }
        }

        public GameObject PictureContainer;
        public PageDisplayerComponent PicturePageDisplayer;
        public GameObject PictureResultPrefab;
        public NeoSetPictureComponent Parent;
        public TriggerSelectableComponent NextPageTrigger;
        public TriggerSelectableComponent PrevPageTrigger;
        public TriggerSelectableComponent gotoOtherPartTrigger;
        public GameObject NextPageButton;
        public GameObject PreviousPageButton;
        public GameObject Loader;
        public Text NoImageDiclaimer;
        public UnityEngine.UI.Button FromDiskButton;

        /// <summary>
        /// Tile pool created once by InstanciatePage with _nbelemPerPage entries, then refilled by
        /// ReloadPage on every later page change.
        /// </summary>
        private PictureResultComponent[] _pictureResultComponents;
        /// <summary>
        /// All search results in display order, as built by Init; each page is a Skip/Take slice of
        /// this array.
        /// </summary>
        private PictureResult[] _pictureresults;
        private int _bufferSize;
        private int _nbelemPerPage;
        private int _totalPage;
        private int _currentPage;
        private bool _isShowingPage = false;
        /// <summary>
        /// Pending thumbnail downloads, not yet started. It is last in, first out, so the tile
        /// pushed last is the first to load.
        /// </summary>
        private Stack<IEnumerator> _currentDownloadsAsked;
        /// <summary>
        /// Number of downloads currently running; Update raises it and PlayEnumerator lowers it.
        /// </summary>
        private int _runningDownRequest;
        private ViewComponent _view;
        /// <summary>
        /// Index of the last filled tile on the current page. Moving backward uses it to put focus
        /// on the rightmost tile.
        /// </summary>
        private int _currLast;
        /// <summary>
        /// Cap on concurrent downloads, set in Start.
        /// </summary>
        private int _simultaneousDownload;
        private GestureRecognizer _gestureRecognizer;

        public PictureResultType PictureResultType { get; set; }

        public Renvetec.Api.Common.Button SelectedButton { get; set; }

        public bool IsEmpty { get; set; }

        public bool IsInit { get; set; }

        /// <summary>
        /// Container width plus one spacing. With this, n tiles and n-1 gaps that exactly fill the
        /// width satisfy n * (tileWidth + spacing) = TotalWidth.
        /// </summary>
        private float TotalWidth
        {
            get
            {
                return (Parent.ContainerSize.x + (PictureContainer.GetComponent<HorizontalLayoutGroup>()).spacing);
            }
        }

        /// <summary>
        /// Upper estimate of how many posters fit side by side. Example: container 1000x300 with
        /// spacing 10 gives TotalWidth 1010 and a step of 300*0.65+10 ≈ 205.1, so 1010/205.1 ≈
        /// 4.92, rounded up to 5. Returns 0 when there is no RectTransform.
        /// </summary>
        private int PosterNumber
        {
            get
            {
                if (PictureContainer.GetComponent<RectTransform>() != null)
                {
                    return Mathf.CeilToInt(TotalWidth / (Parent.ContainerSize.y * AspectRatioPoster + PictureContainer.GetComponent<HorizontalLayoutGroup>().spacing));
                }
                return 0;
            }
        }

        /// <summary>
        /// Same estimate for fanart. With the same 1000x300 container and spacing 10, each step is
        /// about 532.9+10, so 1010/542.9 ≈ 1.86, rounded up to 2.
        /// </summary>
        private int FanartNumber
        {
            get
            {
                if (PictureContainer.GetComponent<RectTransform>() != null)
                {
                    return Mathf.CeilToInt(TotalWidth / ((Parent.ContainerSize.y * AspectRatioFanart) + PictureContainer.GetComponent<HorizontalLayoutGroup>().spacing));
                }
                return 0;
            }
        }

        // Use this for initialization
        private void Start()
        {
            // Update reads this stack every frame, so it has to exist before the first Update,
            // which Unity runs after Start.
            _currentDownloadsAsked = new Stack<IEnumerator>();
            _simultaneousDownload = 2;

            NextPageTrigger.OnSelected = GoToNextPage;
            // Passes false so that, going backward, ShowPage focuses the last tile of the new page
            // instead of the first.
            PrevPageTrigger.OnSelected = delegate { GoToPreviousPage(false); };
            gotoOtherPartTrigger.OnSelected = GotoOtherPart;

            FromDiskButton.gameObject.SetActive(true);

            FromDiskButton.onClick.AddListener(() =>
            {
                StartCoroutine(GetFromDisk());
            });

            // Both page buttons stay hidden until ShowPage has shown a page.
            NextPageButton.SetActive(false);
            PreviousPageButton.SetActive(false);
        }

        private void Update()
        {
            DetectDigitPress();

            //Gestion File d'attente
            if (_currentDownloadsAsked.Count > 0 && _runningDownRequest < _simultaneousDownload)
            {
                StartCoroutine(PlayEnumerator(_currentDownloadsAsked.Pop()));
                _runningDownRequest++;
            }
        }

        /// <summary>
        /// Wraps a download so that the running counter goes down only once the inner coroutine has
        /// fully finished.
        /// </summary>
        private IEnumerator PlayEnumerator(IEnumerator methodToCoroutine)
        {
            yield return StartCoroutine(methodToCoroutine);
            _runningDownRequest--;
        }

        public IEnumerator Init()
        {
            SearchPictureResult searchResult = null;

            // The callback stores the result. Poster parts ask for PictureType.Poster and every
            // other type asks for Background.
            yield return StartCoroutine(ZappitiClient.SearchPictures(SelectedButton.Id, PictureResultType == PictureResultType.Poster ? PictureType.Poster : PictureType.Background, result => searchResult = result));

            Loader.SetActive(false);
            // A failed or empty search still sets IsInit so callers see the part as ready; it is
            // also flagged IsEmpty and no page or tiles are ever built.
            if (searchResult == null || searchResult.ErrorCode != ErrorCode.Success || searchResult.SearchEntities == null)
            {
                NoImageDiclaimer.gameObject.SetActive(true);
                IsInit = true;
                IsEmpty = true;
                yield break;
            }

            _view = Parent.GetComponent<ViewComponent>();

            // Must run before the page-size calculation, which reads Parent.ContainerSize.
            RetrieveParentContainerSize();
            CalculateBestElementsCountPerPage();

            // Set before sorting, so the ShowPage started at the end passes its IsInit guard.
            IsInit = true;

            PictureResult[] pictures = searchResult.SearchEntities;
            var sortedList = new List<PictureResult>();

            var language = new System.Globalization.CultureInfo(ZappitiBusiness.Instance.Settings.Language);
            // First bucket: images with ScraperPriority 0 tagged with the UI language, matched
            // either by full culture name (e.g. "fr-FR") or by two-letter code ("fr"),
            // case-insensitively. Every bucket is ordered by scraper priority, then by rating in
            // ascending order.
            var currentLanguageImages = pictures.Where(k => k.ScraperPriority == 0 && (k.CulturesName.Any(c => c != null && String.Equals(c, language.Name, StringComparison.OrdinalIgnoreCase)) ||
                                                                                       k.CulturesName.Any(c => c != null && String.Equals(c, language.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase))))
                                                 .OrderBy(k => k.ScraperPriority)
                                                 .ThenBy(k => k.Rating).ToArray();
            sortedList.AddRange(currentLanguageImages);
            // Removes the taken images so that a later bucket cannot list them a second time.
            pictures = pictures.Except(currentLanguageImages).ToArray();

            // Only fanart gets this bucket: images that carry a null or empty culture entry come
            // next. For posters, such images land in a later bucket or in the leftovers.
            if (PictureResultType == PictureResultType.Fanart)
            {
                //pas de language
                var noLanguageImages = pictures.Where(k => k.CulturesName.Any(c => string.IsNullOrEmpty(c)))
                                               .OrderBy(k => k.ScraperPriority)
                                               .ThenBy(k => k.Rating).ToArray();
                sortedList.AddRange(noLanguageImages);
                pictures = pictures.Except(noLanguageImages).ToArray();
            }

            // Images in the UI language with any scraper priority, now that the priority-0 ones
            // are gone.
            var tmdbMoreLanguageImages = pictures.Where(k => k.CulturesName.Any(c => c != null && String.Equals(c, language.Name, StringComparison.OrdinalIgnoreCase)) ||
                                                             k.CulturesName.Any(c => c != null && String.Equals(c, language.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase)))
                                                 .OrderBy(k => k.ScraperPriority)
                                                 .ThenBy(k => k.Rating).ToArray();
            sortedList.AddRange(tmdbMoreLanguageImages);
            pictures = pictures.Except(tmdbMoreLanguageImages).ToArray();

            //anglais
            var enLanguage = new System.Globalization.CultureInfo("en-US");

            // English ("en-US" or "en") comes after the UI language.
            var englishlanguageImages = pictures.Where(k => k.CulturesName.Any(c => c != null && String.Equals(c, enLanguage.Name, StringComparison.OrdinalIgnoreCase)) ||
                                                            k.CulturesName.Any(c => c != null && String.Equals(c, enLanguage.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase)))
                                                .OrderBy(k => k.ScraperPriority)
                                                .ThenBy(k => k.Rating).ToArray();

            sortedList.AddRange(englishlanguageImages);
            pictures = pictures.Except(englishlanguageImages).ToArray();

            //autres cultures
            var otherLanguageImages = pictures.Where(k => k.CulturesName.Any(c => !string.IsNullOrEmpty(c)))
                                              .OrderBy(k => k.ScraperPriority)
                                              .ThenBy(k => k.Rating).ToArray();
            sortedList.AddRange(otherLanguageImages);
            pictures = pictures.Except(otherLanguageImages).ToArray();

            // Leftovers, for example images whose culture list is empty, go last in their original
            // order.
            sortedList.AddRange(pictures);
            _pictureresults = sortedList.ToArray();

            // Started without waiting, so Init finishes before the first page has been built.
            StartCoroutine(ShowPage(0));
        }

        /// <summary>
        /// Picks between optimalNumber and optimalNumber-1 tiles, whichever yields a tile shape
        /// closer to the target ratio. Each tile is assumed to lose 12 units of width.
        /// </summary>
        private void CalculateBestElementsCountPerPage()
        {
            //Calcul de la largeur totale
            var optimalNumber = PictureResultType == PictureResultType.Poster ? PosterNumber : FanartNumber;
            var optinalRatio = PictureResultType == PictureResultType.Poster ? AspectRatioPoster : AspectRatioFanart;

            // Example, poster with TotalWidth 1010 and height 300: 5 tiles gives (202-12)/300 ≈
            // 0.633, off by 0.017; 4 tiles gives (252.5-12)/300 ≈ 0.802, off by 0.151; so 5 is
            // chosen.
            var ratioSup = ((TotalWidth / optimalNumber)- 12)/ Parent.ContainerSize.y;
            // When optimalNumber is 1, the float division by zero gives Infinity, so the
            // comparison below keeps optimalNumber.
            var ratioInf = ((TotalWidth / (optimalNumber - 1)) - 12) / Parent.ContainerSize.y;



            if (Mathf.Abs(ratioSup - optinalRatio) < Mathf.Abs(ratioInf - optinalRatio))
            {
                _nbelemPerPage = optimalNumber;
            }
            else
            {
                _nbelemPerPage = optimalNumber - 1;
            }
        }

        /// <summary>
        /// Only the poster part copies its own container size into the parent; a fanart part reads
        /// whatever size the parent already holds.
        /// </summary>
        private void RetrieveParentContainerSize()
        {
            if (PictureResultType == PictureResultType.Poster)
            {
                Parent.ContainerSize = PictureContainer.GetComponent<RectTransform>().sizeDelta;
            }
        }

        /// <summary>
        /// Leaves fullscreen while the native file dialog is open and restores it afterwards. A
        /// loading overlay covers the UI for that time.
        /// </summary>
        private IEnumerator GetFromDisk()
        {
            var wasFullScreen = false;

            if (Screen.fullScreen)
            {
                wasFullScreen = true;

                RootController.Instance.SwitchFullScreenMode();
            }

            LoadingOverlayComponent overlay = null;
            yield return
              StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay",
                              RootController.Instance.CurrentApplication.Canvas,
                              result => overlay = result)
                              );

            // If the overlay cannot be created, the file is not browsed.
            if (overlay == null)
                yield break;

            //browse local file
            var path = StandaloneFileBrowser.OpenFilePanel("Choose Image", "", "jpg", false);
            var fileName = path.FirstOrDefault();
            if (fileName != null)
            {
                fileName = Uri.UnescapeDataString(fileName.Replace("file://", ""));
                if (!string.IsNullOrEmpty(fileName))
                {
                    // Not awaited, so the overlay can be gone before the file has been read and
                    // sent.
                    StartCoroutine(GetBytesAndSendRequest(fileName));
                }
            }

            if (wasFullScreen)
                RootController.Instance.SwitchFullScreenMode();

            // Waits one frame before removing the overlay.
            yield return null;
            overlay.Destroy();
        }

        /// <summary>
        /// Reads the chosen file on a worker thread so the frame loop keeps running, checks the
        /// result, then hands the bytes to the parent.
        /// </summary>
        private IEnumerator GetBytesAndSendRequest(string fileName)
        {
            //Lecture du fichier
            byte[] bytes = null;

            //threaded operation that read the file
            var utilitaryThreadedMethod = new ThreadedMethod(() => bytes = File.ReadAllBytes(fileName));

            //waitng for the thread to finish before continue
            yield return StartCoroutine(utilitaryThreadedMethod.WaitThreadOver());

            //Pas de fichier lu, on arrete le process
            if (bytes == null)
            {
                // Reached when the thread never assigned bytes, i.e. the read did not succeed.
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("SetPicture.BadFile"), fileName), NotificationType.Error);
                yield break;
            }

            //Fichier trop gros
            if (bytes.Length > FILELIMITSIZE)
            {
                // Files over FILELIMITSIZE are refused with an error notice, and nothing is sent
                // to the parent.
                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("SetPicture.FileIsTooBig"), fileName), NotificationType.Error);
                yield break;
            }

            //Lancement du setpicture relatif
            Parent.SelectPictureRequest(null, bytes, PictureResultType);
        }

        /// <summary>
        /// Shows page pageIndex; IsNextPage chooses whether keyboard focus lands on the first tile
        /// or on the last filled tile. A call made while another ShowPage runs, or before IsInit,
        /// is silently dropped.
        /// </summary>
        private IEnumerator ShowPage(int pageIndex, bool IsNextPage = true)
        {
            if (!_isShowingPage && IsInit)
            {
                _isShowingPage = true;
                // Example: 23 results at 5 per page give ceil(4.6) = 5 pages. With no results this
                // is 0, so every index is refused below.
                _totalPage = (int)Math.Ceiling((double)(_pictureresults.Length) / (double)(_nbelemPerPage));

                if (pageIndex < 0 || pageIndex >= _totalPage)
                {
                    _isShowingPage = false;
                    yield break;
                }

                // Pending downloads from the previous page are dropped. Ones already running still
                // finish, but LoadPoster discards their textures because the page no longer
                // matches.
                RootController.Instance.UnloadUnusedAssets();

                //Enlever tous les evenements
                _currentDownloadsAsked.Clear();

                _currentPage = pageIndex;

                //Montrer ou non l'affichage de la page
                if (_totalPage > 1)
                {
                    PicturePageDisplayer.gameObject.SetActive(true);
                    PicturePageDisplayer.SetTexts(_currentPage + 1, _totalPage);
                }
                else
                {
                    PicturePageDisplayer.gameObject.SetActive(false);
                }

                NextPageButton.SetActive(true);
                PreviousPageButton.SetActive(true);

                if (NavigationController.Instance.HasFocus(_view) && Parent.IsCurrentlySelected(this))
                {
                    // Clears the selection so that no stale tile from the old page stays selected
                    // while the tiles are refilled.
                    EventSystem.current.SetSelectedGameObject(null);
                }

                //Instanciation des Posters d'aperçu
                if (_pictureResultComponents == null)
                {
                    // The first call builds the tile pool; every later call reuses it through
                    // ReloadPage.
                    yield return StartCoroutine(InstanciatePage(pageIndex));
                }
                else
                {
                    ReloadPage(pageIndex);
                }

                // In keyboard mode, focus goes to a tile directly if the view has focus; otherwise
                // the tile is stored as the view's selected element for when it regains focus.
                if (!RootController.Instance.IsMouseEnabled)
                {
                    if (NavigationController.Instance.HasFocus(_view) && Parent.IsCurrentlySelected(this))
                    {
                        EventSystem.current.SetSelectedGameObject(IsNextPage ? _pictureResultComponents[0].Button.gameObject : _pictureResultComponents[_currLast].Button.gameObject);
                    }
                    else if (Parent.IsCurrentlySelected(this))
                    {
                        _view.SelectedElement = IsNextPage ? _pictureResultComponents[0].Button.gameObject : _pictureResultComponents[_currLast].Button.gameObject;
                    }
                }

                // Reapplies the selected colour without moving focus again, since focus was
                // already handled above.
                if (Parent.IsCurrentlySelected(this))
                    SetSelected(false);

                _isShowingPage = false;
            }
        }

        /// <summary>
        /// Fills the existing tiles with the page's slice of results; tiles past the slice, as on a
        /// short last page, are hidden.
        /// </summary>
        private void ReloadPage(int pageIndex)
        {
            var itemsToDisplay = _pictureresults.Skip(pageIndex * _nbelemPerPage).Take(_nbelemPerPage).ToArray();
            PictureResultComponent prevPic = null;
            for (int i = 0; i < _nbelemPerPage; i++)
            {
                if (i < itemsToDisplay.Length)
                {
                    _pictureResultComponents[i].SetActive(true);
                    _pictureResultComponents[i].SetIdentity(itemsToDisplay[i]);
                    _currLast = i;

                    //Définition des liens de navigation des posters
                    var item = _pictureResultComponents[i].Button;

                    // Navigation is a struct, so the whole value is rebuilt. Left goes to the
                    // previous tile, or for the first tile to the previous-page trigger unless on
                    // page 0. Right is kept for now and patched when the next tile is processed.
                    // Posters reach the other part by going down, fanart by going up.
                    item.navigation = new Navigation()
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnLeft = prevPic != null ? prevPic.Button : pageIndex > 0 ? PrevPageTrigger.Selectable : null,
                        selectOnRight = _pictureResultComponents[i].Button.navigation.selectOnRight,
                        selectOnUp = PictureResultType == PictureResultType.Poster ? null : gotoOtherPartTrigger.Selectable,
                        selectOnDown = PictureResultType == PictureResultType.Poster ? gotoOtherPartTrigger.Selectable : null,
                    };

                    //definition des liens de navigation de l'item precedent
                    if (prevPic != null)
                    {
                        var itemPrev = prevPic.Button;
                        // Links the previous tile's right to this tile, keeping its other
                        // directions.
                        itemPrev.navigation = new Navigation()
                        {
                            mode = Navigation.Mode.Explicit,
                            selectOnLeft = itemPrev.navigation.selectOnLeft,
                            selectOnRight = _pictureResultComponents[i].Button,
                            selectOnUp = itemPrev.navigation.selectOnUp,
                            selectOnDown = itemPrev.navigation.selectOnDown,
                        };
                    }

                    prevPic = _pictureResultComponents[i];
                }
                else
                {
                    _pictureResultComponents[i].SetActive(false);
                }
            }

            //definition des liens de navigation de l'item precedent
            if (prevPic != null)
            {
                var itemPrev = prevPic.Button;
                // The last filled tile points right to the next-page trigger, except on the final
                // page.
                itemPrev.navigation = new Navigation()
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnLeft = itemPrev.navigation.selectOnLeft,
                    selectOnRight = pageIndex < _totalPage - 1 ? NextPageTrigger.Selectable : null,
                    selectOnUp = itemPrev.navigation.selectOnUp,
                    selectOnDown = itemPrev.navigation.selectOnDown,
                };
            }

            //Affectation de la texture
            for (int i = _pictureResultComponents.Length - 1; i >= 0; i--)
            {
                var item = _pictureResultComponents[i];
                if (item.IsActive)
                    SetInnerImage(item, _currentPage);
            }
        }

        /// <summary>
        /// Creates all _nbelemPerPage tiles even when this page has fewer results, hiding the
        /// extras so later pages can reuse them. The navigation and download steps are the same as
        /// in ReloadPage.
        /// </summary>
        private IEnumerator InstanciatePage(int pageIndex)
        {
            var itemsToDisplay = _pictureresults.Skip(pageIndex * _nbelemPerPage).Take(_nbelemPerPage).ToArray();
            _pictureResultComponents = new PictureResultComponent[_nbelemPerPage];
            PictureResultComponent prevPic = null;
            for (int i = 0; i < _nbelemPerPage; i++)
            {
                var pic = GUIHelper.Instanciate(PictureResultPrefab, PictureContainer).GetComponent<PictureResultComponent>();
                pic.Parent = Parent;
                pic.PictureResultType = PictureResultType;

                //définition des evenements et affectation d'identité

                if (i < itemsToDisplay.Length)
                {
                    pic.SetActive(true);
                    pic.SetIdentity(itemsToDisplay[i]);
                    _currLast = i;

                    //Définition des liens de navigation des posters
                    var item = pic.Button;

                    item.navigation = new Navigation()
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnLeft = prevPic != null ? prevPic.Button : pageIndex > 0 ? PrevPageTrigger.Selectable : null,
                        selectOnRight = pic.Button.navigation.selectOnRight,
                        selectOnUp = PictureResultType == PictureResultType.Poster ? null : gotoOtherPartTrigger.Selectable,
                        selectOnDown = PictureResultType == PictureResultType.Poster ? gotoOtherPartTrigger.Selectable : null,
                    };

                    //definition des liens de navigation de l'item precedent
                    if (prevPic != null)
                    {
                        var itemPrev = prevPic.Button;
                        itemPrev.navigation = new Navigation()
                        {
                            mode = Navigation.Mode.Explicit,
                            selectOnLeft = itemPrev.navigation.selectOnLeft,
                            selectOnRight = pic.Button,
                            selectOnUp = itemPrev.navigation.selectOnUp,
                            selectOnDown = itemPrev.navigation.selectOnDown,
                        };
                    }

                    prevPic = pic;
                }
                else
                {
                    pic.SetActive(false);
                }

                _pictureResultComponents[i] = pic;
            }

            //definition des liens de navigation de l'item precedent
            if (prevPic != null)
            {
                var itemPrev = prevPic.Button;
                itemPrev.navigation = new Navigation()
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnLeft = itemPrev.navigation.selectOnLeft,
                    selectOnRight = pageIndex < _totalPage - 1 ? NextPageTrigger.Selectable : null,
                    selectOnUp = itemPrev.navigation.selectOnUp,
                    selectOnDown = itemPrev.navigation.selectOnDown,
                };
            }

            //Affectation de la texture
            for (int i = _pictureResultComponents.Length - 1; i >= 0; i--)
            {
                var item = _pictureResultComponents[i];
                if (item.IsActive)
                    SetInnerImage(item, _currentPage);
            }

            // Does nothing of its own; the yield makes the method a coroutine that ShowPage can
            // wait on.
            yield break;
        }

        /// <summary>
        /// Detection du dernier nombre saisi par l'utilisateur pour aller a la page correspondante
        /// </summary>
        private void DetectDigitPress()
        {
            // Runs every frame from Update, and does nothing unless there are at least two pages.
            if (_totalPage <= 1)
            {
                return;
            }

            //Détection d'un chiffre
            int? nbsaisi = null;
            // Digit d stands for d*10 percent of the way through the pages. If several digits are
            // released in the same frame, the first one checked wins.
            if (Input.GetButtonUp(InputEnum.key_0.ToString()))
            {
                nbsaisi = 0;
            }
            else if (Input.GetButtonUp(InputEnum.key_1.ToString()))
            {
                nbsaisi = 10;
            }
            else if (Input.GetButtonUp(InputEnum.key_2.ToString()))
            {
                nbsaisi = 20;
            }
            else if (Input.GetButtonUp(InputEnum.key_3.ToString()))
            {
                nbsaisi = 30;
            }
            else if (Input.GetButtonUp(InputEnum.key_4.ToString()))
            {
                nbsaisi = 40;
            }
            else if (Input.GetButtonUp(InputEnum.key_5.ToString()))
            {
                nbsaisi = 50;
            }
            else if (Input.GetButtonUp(InputEnum.key_6.ToString()))
            {
                nbsaisi = 60;
            }
            else if (Input.GetButtonUp(InputEnum.key_7.ToString()))
            {
                nbsaisi = 70;
            }
            else if (Input.GetButtonUp(InputEnum.key_8.ToString()))
            {
                nbsaisi = 80;
            }
            else if (Input.GetButtonUp(InputEnum.key_9.ToString()))
            {
                nbsaisi = 90;
            }

            if (nbsaisi != null)
            {
                // Integer division, e.g. 7 pages and key 5 give 50*7/100 = 3, the fourth page. Key
                // 9 gives at most 90 percent, so the index always stays below _totalPage.
                var pagenum = ((int)nbsaisi * _totalPage) / 100;
                if (pagenum >= 0
                    && pagenum != _currentPage
                    && NavigationController.Instance.HasFocus(_view) && Parent.IsCurrentlySelected(this))
                {
                    StartCoroutine(ShowPage(pagenum));
                    // The notice shows the percentage, not the page number.
                    NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.GotoPage"), nbsaisi), NotificationType.Information);
                }
            }
        }

        /// <summary>
        /// Wraps from the first page to the last by setting _currentPage to _totalPage before
        /// subtracting one. isNext is true by default, as for scrolling; the previous trigger
        /// passes false.
        /// </summary>
        public void GoToPreviousPage(bool isNext = true)
        {
            if (IsInit)
            {
                if (_currentPage <= 0)
                {
                    _currentPage = _totalPage;
                }

                StartCoroutine(ShowPage(_currentPage - 1, isNext));
            }
        }

        public void GoToNextPage()
        {
            if (IsInit)
            {
                // Wraps from the last page back to page 0 through -1 + 1.
                if (_currentPage >= _totalPage - 1)
                {
                    _currentPage = -1;
                }

                StartCoroutine(ShowPage(_currentPage + 1));
            }
        }

        public void OnScroll(BaseEventData data)
        {
            // A negative vertical scroll (downward) moves forward; any other value, zero included,
            // moves backward.
            if ((data as PointerEventData).scrollDelta.y < 0)
            {
                GoToNextPage();
            }
            else
            {
                GoToPreviousPage();
            }
        }

        private void SetInnerImage(PictureResultComponent item, int pageIndex)
        {
            // Prefers the preview URI and falls back to the full URI.
            string fileUri = item.CurrentIdentity.PreviewUri ?? item.CurrentIdentity.Uri; //small

            // Creating the enumerator does not run LoadPoster; its body starts only when Update
            // pops it from the queue.
            _currentDownloadsAsked.Push(LoadPoster(item, pageIndex, fileUri));
        }

        /// <summary>
        /// Downloads one thumbnail and turns it into a sprite for the tile, but only if the user is
        /// still on targetPage when the download ends.
        /// </summary>
        public IEnumerator LoadPoster(PictureResultComponent item, int targetPage, string uri)
        {
            //on s'assure que le item  a précedemment été défini (première fois on passe)
            Sprite downloadedSprite = null;
            if (item.CurrentIdentity != null)
            {
                Texture2D texture = null;
                // Passes 186 for posters or 508 for fanart, together with 286, as the size
                // arguments of the download.
                yield return StartCoroutine(ZappitiBusiness.Instance.DownloadPicture(uri, PictureResultType == PictureResultType.Poster ? 186 : 508, 286, result => texture = result));

                if (texture != null)
                {
                    // The tile may have been refilled for another page in the meantime. Showing
                    // the image then would put a wrong picture on it, so the texture is destroyed
                    // to free its memory.
                    if (targetPage == _currentPage)
                    {
                        //si on se situe dans la bonne page (si pas le cas, l'image redevient temporaire, et peut être supprimée a no moment sans que je le contrôle)
                        downloadedSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
                        item.SetSprite(downloadedSprite);
                    }
                    else
                    {
                        Destroy(texture);
                    }
                }
            }
        }

        /// <summary>
        /// Lets the parent move the selection to its other picture part.
        /// </summary>
        private void GotoOtherPart()
        {
            Parent.SwitchSelection();
        }

        /// <summary>
        /// Highlights this part. In keyboard mode with refreshNavig set, it also moves focus to the
        /// first tile, or stores that tile if the view lacks focus.
        /// </summary>
        public void SetSelected(bool refreshNavig = true)
        {
            gameObject.GetComponent<Image>().color = new Color(0.18f, 0.17f, 0.18f, 1f);
            if (!RootController.Instance.IsMouseEnabled)
            {
                if (refreshNavig)
                {
                    if (NavigationController.Instance.HasFocus(_view))
                    {
                        EventSystem.current.SetSelectedGameObject(_pictureResultComponents[0].Button.gameObject);
                    }
                    else
                    {
                        _view.SelectedElement = _pictureResultComponents[0].Button.gameObject;
                    }
                }
            }
        }

        public void SetUnselected()
        {
            // Restores the translucent black background used when this part is not selected.
            gameObject.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0.78f);
        }
    }
}
