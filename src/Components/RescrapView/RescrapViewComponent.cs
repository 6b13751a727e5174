/*
 * Lets the user re-identify a media item against the online scraper. On start it derives a search
 * text from the file name, then runs an id search and a title search together and lists their
 * combined results. Picking a result downloads its poster and enables Save. Save may first ask for
 * a season and episode through a popup, then sends the rescrap request under a loading overlay,
 * shows the outcome and closes the view on success. SeasonEpisodeNumber extracts season/episode
 * pairs from a title with four patterns, and the first pair found is used to cut the title before
 * searching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Object = UnityEngine.Object;
using Assets.Scripts.Business;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Helpers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using PathHelpers = Assets.Scripts.Helpers.PathHelpers;

namespace Assets.Scripts.Components.RescrapView
{
   public class RescrapViewComponent : MonoBehaviour
   {
      /// <summary>
      /// The item being rescrapped; when null, Start skips the open animation and the title and
      /// header setup.
      /// </summary>
      public MediaScas Media;

      [Header("Global")]
      public RectTransform MainContainerRectTransform;
      public GameObject Loader;
      public GameObject PopupSeasonEpisodePrefab;

      [Header("Header")]
      public Text Path;
      public Text HeaderValueText;

      private ViewComponent _view;

      [Header("Search section")]
      public ViewComponent SearchPanel;
      public InputField SearchByTitleInput;
      private Text _placeholderInput;
      private bool _started;

      [Header("Result ScrollList")]
      public ViewComponent ResultPanel;
      public GameObject SearchResultContainer;
      public GameObject RescrapSearchResultPrefab;
      private ScrollListComponent<SearchEntity, RescrapViewComponent> _scrollListScrapResult;

      private string _title;
      private Coroutine _currCoroutine;
      /// <summary>
      /// The poster's inspector sprite, captured in Start; it is shown whenever no downloaded
      /// poster is loaded, and it is never destroyed when the poster changes.
      /// </summary>
      private Sprite DefaultSprite;

      /// <summary>
      /// Season and episode text returned by the popup; while empty, Save for an episode asks
      /// again, and SaveCoroutine clears it after a failed rescrap.
      /// </summary>
      private string _seasonEpisode;

      [Header("Poster")]
      public GameObject PosterEpisodeContainer;
      public Image Poster;

      [Header("Footer")]
      public GameObject Footer;
      public Renvetec.Api.Common.Button CurrButton;
      public UnityEngine.UI.Button SaveButton;

      /// <summary>
      /// Filled in Start only for TV show versions and folders, and kept to seed the season/episode
      /// popup.
      /// </summary>
      public SeasonEpisodeNumber[] _saison;
      
      public LayoutElement PosterSpace;

      void Start()
      {
         _view = GetComponent<ViewComponent>();
         _view.DefaultNavigation = false;
         _view.FocusIn();
         InitPlaceHolder();
         // Keeps a 3:4 poster slot. The container height is truncated to an integer and then
         // scaled, so a height of 800.6 gives a width of 600.
         PosterSpace.preferredWidth = ((int)MainContainerRectTransform.rect.height)*0.75f;
         DefaultSprite = Poster.sprite;
         SearchByTitleInput.onValidateInput = InputFieldExtension.ValidateNoNewLine;
         Loader.SetActive(false);
         if (Media != null)
         {
            GetComponent<Animator>().SetTrigger("Open");
            if (!string.IsNullOrEmpty(Media.Path))
            {
               var titleCleaner = new TitleCleaner();
               // Passing false selects replace mode, so every excluded word is removed from the
               // title instead of the title being cut at the first one.
               titleCleaner.InitExclusionList(ZappitiBusiness.Instance.Settings.ExcludedWords, false);
               string filename = null;
               filename = Media.Path;
               // Folders show their title in the path line instead of their path.
               if (Media.Type == ItemType.Folder)
               {
                  _title = Media.Path;
                  filename = Media.Title;
               }
               // Fake path pour cacher le chemin utilisateur
               Path.text = PathHelpers.AbstractPathHelper.GetFakePath(filename);

               try
               {
                  // Takes the last non-empty segment for either separator, so
                  // C:\Videos\Show.Name.S01E02.mkv yields Show.Name.S01E02.mkv, which becomes
                  // Show.Name.S01E02 once the extension is dropped.
                  string fileName = Media.Path.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
                  fileName = System.IO.Path.GetFileNameWithoutExtension(fileName);

                  _title = titleCleaner.CleanMovieTitle(fileName);
                  // For episodes and folders, season/episode markers are parsed so the search text
                  // can stop before them. "Show Name S01E02" finds "S01E02" at index 10 and
                  // becomes "Show Name".
                  if (Media.Type == ItemType.TvShowVersion || Media.Type == ItemType.Folder)
                  {
                     HeaderValueText.text = LocalizationComponent.TranslateText("RescrapView.CurrentTitle");
                     _saison = SeasonEpisodeNumber.ParseNumbers(_title);
                     if (_saison != null && _saison.Any())
                     {
                        var index = _title.IndexOf(_saison[0].DataFound, StringComparison.OrdinalIgnoreCase);
                        // A marker at index 0 leaves the title whole, since cutting there would
                        // leave nothing to search for.
                        if (index > 0 && index < _title.Length)
                        {
                           _title = _title.Substring(0, index).Trim();
                        }

                     }
                  }
               }
               catch (Exception e)
               {
                  // An error here is only logged. If it comes before cleaning finishes, _title
                  // keeps its earlier value: the full path for a folder and null otherwise. A null
                  // title leaves the input text untouched.
                  Debug.LogError(e.Message);
               }

               if (!string.IsNullOrEmpty(_title))
               {
                  SearchByTitleInput.text = _title;
               }

            }
         }
         // Start requires the result list component on SearchResultContainer.
         _scrollListScrapResult = SearchResultContainer.GetComponent<ScrollListComponent<SearchEntity, RescrapViewComponent>>();
         if (_scrollListScrapResult.EmptyListMessage != null)
         {
            _scrollListScrapResult.EmptyListMessage.text = LocalizationComponent.TranslateText("RescrapView.NoResultDisclaimer");
         }
         // EndEdit starts no search until Start has finished.
         _started = true;
      }

      private void Update()
      {
         PosterSpace.preferredWidth = ((int)MainContainerRectTransform.rect.height)*0.75f;
      }

      /// <summary>
      /// Public void entry point that runs the combined search as a coroutine on this component;
      /// EndEdit goes through it.
      /// </summary>
      public void SearchByByIdAndTitleCoroutine()
      {
         StartCoroutine(SearchByIdAndTitleCoroutine());
      }


      /// <summary>
      /// Set while a combined search runs; a search requested in the meantime is dropped, not
      /// queued.
      /// </summary>
      private bool _isSearching;
      /// <summary>
      /// The result picked in the list. It is null until a selection is made, and each new search
      /// clears it and disables Save.
      /// </summary>
      private SearchEntity _currentSearchEntity;

      public IEnumerator SearchByIdAndTitleCoroutine()
      {
         if (!_isSearching)
         {
            _isSearching = true;
            ResetState();
            InitScrollList(RescrapSearchResultPrefab);
            if (_scrollListScrapResult.EmptyListMessage != null)
            {
               _scrollListScrapResult.EmptyListMessage.text = LocalizationComponent.TranslateText("RescrapView.Searching");
               _scrollListScrapResult.EmptyListMessage.enabled = true;
            }

            // Both searches append here as they finish, so the list holds their results in
            // completion order, with no duplicate removal.
            var result = new List<SearchEntity>();

            // Both coroutines are started before either is awaited, so the id and title requests
            // run at the same time. A failed search adds nothing, and the other search's results
            // still show.
            var id = StartCoroutine(SearchById(k =>
            {
               if (k != null)
               {
                  result.AddRange(k);
               }
            }, true));
            var titleResult = StartCoroutine(SearchByTitle(k =>
            {
               if (k != null)
               {
                  result.AddRange(k);
               }
            }));

            // Waiting on each started Coroutine resumes only after that search has completed.
            yield return id;
            yield return titleResult;

            AddToScrollList(result.ToArray());
            if (_scrollListScrapResult.EmptyListMessage != null)
            {
               _scrollListScrapResult.EmptyListMessage.text = LocalizationComponent.TranslateText("RescrapView.NoResultDisclaimer");
            }

            _isSearching = false;
         }

      }

      /// <summary>
      /// Sends the input text as a title query with a null id, filtered by the media type; the
      /// callback receives the entities only on a success code.
      /// </summary>
      IEnumerator SearchByTitle(Action<SearchEntity[]> titleResult, bool purge = false)
      {
         ScrapSearchResult searchResults = null;

         yield return StartCoroutine(ZappitiClient.ScrapSearch(null, SearchByTitleInput.text, Media.Type, result =>
         {
            searchResults = result;
         }));

         if (searchResults != null && searchResults.ErrorCode == ErrorCode.Success && titleResult != null)
         {
            titleResult.Invoke(searchResults.SearchEntities);
         }
      }

      /// <summary>
      /// Mirrors SearchByTitle but sends the same input text as the id with a null title, so one
      /// text field serves both id and title lookups.
      /// </summary>
      IEnumerator SearchById(Action<SearchEntity[]> idResult, bool purge = false)
      {
         ScrapSearchResult searchResults = null;

         yield return StartCoroutine(ZappitiClient.ScrapSearch(SearchByTitleInput.text, null, Media.Type, result =>
         {
            searchResults = result;
         }));

         if (searchResults != null && searchResults.ErrorCode == ErrorCode.Success && idResult != null)
         {
            idResult.Invoke(searchResults.SearchEntities);
         }
      }

      /// <summary>
      /// Binds the list to the prefab and this view and routes selection changes to
      /// OnSelectSearchResult; without a list, nothing is bound.
      /// </summary>
      private void InitScrollList(GameObject prefab)
      {
         if (_scrollListScrapResult == null)
            return;

         _scrollListScrapResult.Init(prefab, this);
         _scrollListScrapResult.OnSelectionChanged = OnSelectSearchResult;
      }


      private void AddToScrollList(SearchEntity[] searchResult)
      {
         if (_scrollListScrapResult != null)
            _scrollListScrapResult.Add(searchResult);
      }

      /// <summary>
      /// Switches the poster back to the default and destroys the previous downloaded sprite and
      /// its texture. It also cancels any poster download still running, so an earlier, slower
      /// download can't replace the poster of the newer selection.
      /// </summary>
      public void OnSelectSearchResult(SearchEntity selectedEntity)
      {
         _currentSearchEntity = selectedEntity;
         var previousSprite = Poster.sprite;
         Poster.sprite = DefaultSprite;
         if (previousSprite != null && previousSprite != DefaultSprite)
         {
            Destroy(previousSprite.texture);
            Destroy(previousSprite);
         }
         if (_currCoroutine != null)
         {
            StopCoroutine(_currCoroutine);
            _currCoroutine = null;
            Loader.SetActive(false);
         }
         // Any selection, even one without a poster, makes Save available.
         SaveButton.interactable = true;

         // Without a poster URL, the default image stays.
         if (!string.IsNullOrEmpty(selectedEntity.Poster))
         {
            _currCoroutine = StartCoroutine(OnSelectSearchResultCoroutine(selectedEntity.Poster));
         }

         NavigationController.Instance.Refresh();

      }

      /// <summary>
      /// Downloads the poster at 300×400 and shows it as a sprite; if no texture comes back, the
      /// poster stays at the default.
      /// </summary>
      private IEnumerator OnSelectSearchResultCoroutine(string poster)
      {
         Loader.SetActive(true);

         Texture2D texture = null;

         yield return StartCoroutine(
             ZappitiBusiness.Instance.DownloadPicture(poster, 300, 400, result => texture = result)
         );

         if (texture == null)
         {
            yield break;
         }

         // This is normally the default texture, because OnSelectSearchResult has already swapped
         // the sprite back; the check below keeps the default texture alive.
         var previousTexture = Poster.sprite.texture;

         yield return null;

         // Wraps the whole texture with a centre pivot and one pixel per unit.
         var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1);
         Poster.sprite = sprite;

         //Destroy old texture if different from default sprite
         if (previousTexture != DefaultSprite.texture)
         {
            Destroy(previousTexture);
         }

         Loader.SetActive(false);
      }

      public void Cancel()
      {
         Destroy(gameObject);
      }

      /// <summary>
      /// Episodes need a season and episode before saving. The first Save opens the popup, whose
      /// validation stores the value and calls Save again, and that call goes on to SaveCoroutine.
      /// </summary>
      public void Save()
      {
         if (Media.Type == ItemType.TvShowVersion && string.IsNullOrEmpty(_seasonEpisode))
         {
             StartCoroutine(ShowSeasonEpisodePopup());
         }
         else
         {
             StartCoroutine(SaveCoroutine());
         }
      }

      /// <summary>
      /// Loads the popup view onto the grid canvas; if loading fails, nothing happens and Save can
      /// be pressed again. It uses the selected result's id and title, so a result must be selected
      /// first.
      /// </summary>
      private IEnumerator ShowSeasonEpisodePopup()
      {
         RescrapTvShowComponent rescrapTvShowComponent = null;

         yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<RescrapTvShowComponent>(
            "ContextualViews/Rescrap/RescrapTvShow",
            ZappitiController.Instance.CanvasGrid,
            result => rescrapTvShowComponent = result
         ));

         if (rescrapTvShowComponent == null)
         {
            yield break;
         }

         // The pairs parsed in Start, possibly none, seed the popup.
         rescrapTvShowComponent.Init(_currentSearchEntity.Id, _currentSearchEntity.Title, _saison);
         rescrapTvShowComponent.OnValidate += SetSeasonEpisode;
      }

      private void SetSeasonEpisode(string value)
      {
         _seasonEpisode = value;
         Save();
      }

      /// <summary>
      /// Runs the rescrap under a loading overlay. On failure it shows the error, clears the
      /// season/episode and leaves the view open. On success it refreshes the affected button, the
      /// showcase and the error count, fires OnSave, shows thanks and closes the view.
      /// </summary>
      private IEnumerator SaveCoroutine()
      {
         // Starts as a failure, so a media type outside the switch ends in the error branch with
         // the generic scrap error message.
         var scrapResult = new RescrapVideoResult { ErrorCode = ErrorCode.INVALID_PATH };

         if (Media.Type.Equals(ItemType.TvShowVersion))
         {
            // Only episodes send the popup's value to the server with the selected entity.
            _currentSearchEntity.SeasonAndEpisode = _seasonEpisode;
         }

         LoadingOverlayComponent overlay = null;
         yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<LoadingOverlayComponent>(
            "ContextualViews/PopupWindows/LoadingOverlay",
            ZappitiController.Instance.Canvas,
            result => overlay = result
         ));

         // If the overlay can't be loaded, nothing is sent.
         if (overlay == null)
         {
            yield break;
         }

         string hashToSend = null;
         switch (Media.Type)
         {
            // Movies and trailers are both sent as movies, each with the hash stored for its
            // database path.
            case ItemType.Movie:
            case ItemType.Trailer:

               yield return StartCoroutine(ZappitiBusiness.Instance.GetHashFromDatabasePath(Media.Path, s => hashToSend = s));

               yield return StartCoroutine(ZappitiClient.RescrapVideo(Media.Path,
                                                                      hashToSend,
                                                                      _currentSearchEntity,
                                                                      Media.Size,
                                                                      ItemType.Movie,
                                                                      result => scrapResult = result));
               break;
            case ItemType.TvShowVersion:

               yield return StartCoroutine(ZappitiBusiness.Instance.GetHashFromDatabasePath(Media.Path, s => hashToSend = s));

               yield return StartCoroutine(ZappitiClient.RescrapVideo(Media.Path,
                                                                      hashToSend,
                                                                      _currentSearchEntity,
                                                                      Media.Size,
                                                                      ItemType.TvShowVersion,
                                                                      result => scrapResult = result));
               break;
            // Shows and folders are rescrapped by ids, without a file hash.
            case ItemType.TvShow:
            case ItemType.Folder:
               yield return StartCoroutine(RescrapTvShow(result => scrapResult = result));
               break;
         }

         if (scrapResult == null || scrapResult.ErrorCode != ErrorCode.Success)
         {
            DisplayResultMessage(scrapResult);
            _seasonEpisode = "";
            overlay.Destroy();
            yield break;
         }

         if (scrapResult != null)
         {
            ZappitiController.Instance.ApplyButtonRefresh(scrapResult.ButtonToRefresh);
            if (ShowcaseMenuComponent.IsShowcaseActive())
            {
               ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }
         }

         CountMediaScasErrorResult count = null;
         // Updates the shared count of media with scrap errors; a failed count request leaves the
         // old value.
         yield return StartCoroutine(ZappitiClient.CountScasMediaError(result => count = result));
         if (count != null && count.ErrorCode == ErrorCode.Success)
            ZappitiController.Instance.MediaScasErrorCount = count.CountMedias;

         // Listeners run before the overlay is removed; after a show rescrap, they include the
         // notifier listener added in RescrapTvShow.
         if (OnSave != null)
         OnSave.Invoke();

         overlay.Destroy();
         DisplayResultMessage(scrapResult);
         Destroy(gameObject);
      }

      /// <summary>
      /// Checks run in order: a null result and any unlisted error share the generic message, two
      /// codes get their own messages, and only success thanks the user.
      /// </summary>
      private void DisplayResultMessage(RescrapVideoResult scrapResult)
      {
         if (scrapResult == null)
         {
            NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.ScrapRequestError"), NotificationType.Error);
         }
         else if (scrapResult.ErrorCode == ErrorCode.EPISODE_NOT_FOUND)
         {
            NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.EpisodeNotFound"), NotificationType.Error);
         }
         else if (scrapResult.ErrorCode == ErrorCode.MOVE_FILE_ERROR)
         {
            NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.CantMoveFile"), NotificationType.Error);
         }
         else if (scrapResult.ErrorCode != ErrorCode.Success)
         {
            NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.ScrapRequestError"), NotificationType.Error);
         }
         else if (scrapResult.ErrorCode == ErrorCode.Success)
         {
            NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.ThanksForScraping"), NotificationType.Information);
         }
      }

      /// <summary>
      /// Sends the selected entity's year, title and id with the media's id. It then turns the show
      /// result into a RescrapVideoResult so SaveCoroutine treats both paths alike; a null response
      /// stays null.
      /// </summary>
      private IEnumerator RescrapTvShow(Action<RescrapVideoResult> onResult)
      {
         RescrapTvShowResult res = null;
         yield return StartCoroutine(ZappitiClient.RescrapTvShow(_currentSearchEntity.Year,
                                                                 _currentSearchEntity.Title,
                                                                 Media.Id,
                                                                 _currentSearchEntity.Id,
                                                                 result => res = result));

         // Added before the result is known, so the notifier shows when SaveCoroutine fires OnSave
         // after a success.
         OnSave.AddListener(() =>
         {
            ZappitiController.Instance.NotificatorShow();
         });

         if (onResult != null)
         {
            if (res == null)
            {
               onResult.Invoke(null);
            }
            else
            {
               onResult.Invoke(new RescrapVideoResult { ButtonToRefresh = res.ButtonToRefresh, ErrorCode = res.ErrorCode });
            }
         }
      }

      /// <summary>
      /// Called before each search so Save stays disabled until the user picks one of the new
      /// results.
      /// </summary>
      private void ResetState()
      {
         Loader.SetActive(false);
         SaveButton.interactable = false;
         _currentSearchEntity = null;
      }

      /// <summary>
      /// The placeholder's inspector text is used as a localization key, and the kinds of id the
      /// search accepts are appended. For a movie with the TMDB scraper it reads
      /// "&lt;translation&gt;, TMDb, IMDb ID".
      /// </summary>
      private void InitPlaceHolder()
      {
         _placeholderInput = SearchByTitleInput.placeholder.GetComponent<Text>();
         var finalText = new StringBuilder();
         finalText.Append(LocalizationComponent.TranslateText(_placeholderInput.text));
         finalText.Append(", ");

         if (Media != null)
         {
            // Episodes get a hint only for the TheTVDB scraper; other media get one for IMDB or
            // TMDB.
            if (ItemType.TvShowVersion.Equals(Media.Type))
            {
               if (ZappitiBusiness.Instance.Settings.TvShowInfoScraper.Equals("TheTVDB"))
               {
                  finalText.Append("TheTVdb, IMDb, Zap2it Id");
               }
            }
            else if (ZappitiBusiness.Instance.Settings.MovieInfoScraper.Equals("IMDB"))
            {
               finalText.Append("IMDb ID");
            }
            else if (ZappitiBusiness.Instance.Settings.MovieInfoScraper.Equals("TMDB"))
            {
               finalText.Append("TMDb, IMDb ID");
            }
         }

         _placeholderInput.text = finalText.ToString();
      }

      /// <summary>
      /// Searches when editing ends, unless the user cancelled the edit or Start hasn't finished
      /// yet.
      /// </summary>
      public void EndEdit()
      {
         if (!SearchByTitleInput.wasCanceled && _started)
         {
            SearchByByIdAndTitleCoroutine();
         }
      }

      /// <summary>
      /// Fired after a successful save, before the view destroys itself.
      /// </summary>
      public UnityEvent OnSave;
   }

   /// <summary>
   /// One season/episode pair found in a title, with both numbers kept as text.
   /// </summary>
   public class SeasonEpisodeNumber
   {
      public string Episode;
      public string Season;
      /// <summary>
      /// The exact text that matched, used by the caller to locate the marker in the title.
      /// </summary>
      public string DataFound;

      /// <summary>
      /// Returns true only when both values parse; if Season fails, Episode isn't parsed and
      /// episodePos stays 0.
      /// </summary>
      public bool TryParse(out int seasonPos, out int episodePos)
      {
         seasonPos = 0;
         episodePos = 0;
         return int.TryParse(Season, out seasonPos) && int.TryParse(Episode, out episodePos);
      }

      /// <summary>
      /// Tries four patterns in turn and keeps the first occurrence of each season/episode text
      /// pair, so matches from earlier patterns come first; a null title gives an empty array.
      /// </summary>
      public static SeasonEpisodeNumber[] ParseNumbers(string title)
      {
         var result = new List<SeasonEpisodeNumber>();
         // Matches the S01E02 form with leading zeros dropped, so "S01E02" gives season "1" and
         // episode "2".
         System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match((title ?? string.Empty), @"[sS]0*([0-9]+)[\s-_]*[eE]0*([0-9]+)");
         while (m.Success)
         {
            var newOne = new SeasonEpisodeNumber
            {
               Season = m.Result("$1"),
               Episode = m.Result("$2"),
               DataFound = m.Value
            };
            // Pairs are compared as text, so a pair found by several patterns is kept once, from
            // the earliest pattern.
            if (!result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
               result.Add(newOne);
            m = m.NextMatch();
         }
         // Matches the 1x02 form; "1x02" also gives season "1" and episode "2".
         m = System.Text.RegularExpressions.Regex.Match((title ?? string.Empty), @"0*([0-9]+)[xX]0*([0-9]+)");
         while (m.Success)
         {
            var newOne = new SeasonEpisodeNumber
            {
               Season = m.Result("$1"),
               Episode = m.Result("$2"),
               DataFound = m.Value
            };
            if (!result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
               result.Add(newOne);
            m = m.NextMatch();
         }
         // Matches digits, e, digits. Inside "S01E02" this finds "01E02", whose pair already came
         // from the first pattern, so it is skipped.
         m = System.Text.RegularExpressions.Regex.Match((title ?? string.Empty), @"0*([0-9]+)[eE]0*([0-9]+)");
         while (m.Success)
         {
            var newOne = new SeasonEpisodeNumber
            {
               Season = m.Result("$1"),
               Episode = m.Result("$2"),
               DataFound = m.Value
            };
            if (!result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
               result.Add(newOne);
            m = m.NextMatch();
         }
         m = System.Text.RegularExpressions.Regex.Match((title ?? string.Empty), @"[\s-_]+([0-1]?[0-9])[\s-_]*([0-9][0-9])[\s-_]+");
         while (m.Success)
         {
            var newOne = new SeasonEpisodeNumber
            {
               Season = m.Result("$1"),
               Episode = m.Result("$2"),
               DataFound = m.Value
            };
            if (!result.Any(k => k.Season == newOne.Season && k.Episode == newOne.Episode))
               result.Add(newOne);
            m = m.NextMatch();
         }
         return result.Distinct().ToArray();
      }
   }
}
