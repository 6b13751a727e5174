/*
 * Finds YouTube bonus videos for one media item, sorts them into categories and lists them in a
 * menu that fills in while the user browses. Start creates one entry per category in each result
 * dictionary and shows the category menu. It then shuffles the category order and starts three
 * coroutines that run side by side. SearchCoroutine loads the media and its titles, seeds
 * temporary results from the backend's stored statuses and runs one YouTube query per category,
 * queuing every title that scores above 1 into _ratedResults. ValidationCoroutineWorker moves
 * queued items into _finalResults and updates each category button's count, while
 * SyncToCloudCoroutine sends queued video statuses to the backend in batches. IsWorking keeps the
 * loops and the searching indicator alive, and OnDestroy sets the cancel flag those loops poll.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.Youtube.Api;
using Assets.Scripts.Business.Youtube.Api.Results;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PlayerHelpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.Youtube
{
    #region Object Structures

    /// <summary>
    /// Source must be set before Start runs. The menu system drives this component through
    /// GoToCategoryResults, CategoryMenuGotFocusBack, IsCategoryMenuFocused and SetExtraBonus.
    /// </summary>
    public class SearchBonusComponent : MonoBehaviour
    {
        /// <summary>
        /// Number of results asked from YouTube by each category search in GetResults.
        /// </summary>
        private const int NbYoutubeResultsPerRequest = 50;
        /// <summary>
        /// Upper bound on how many statuses one save call sends; anything beyond it stays in
        /// _updatedElements for the next pass.
        /// </summary>
        private const int MaxStatusToSyncToCloud = 50;
        /// <summary>
        /// Seconds SyncToCloudCoroutine waits before each save attempt, so at most one batch is
        /// sent per interval.
        /// </summary>
        private readonly float _waitBetweenEachCloudSync = 5;

        /// <summary>
        /// Distinct titles gathered while building title parts. CalculateRating scores with their
        /// words, and FormatForButton removes them from button text.
        /// </summary>
        private readonly HashSet<string> _searchTitles = new HashSet<string>();
        /// <summary>
        /// The media button being searched for; its Id, Type, Text and Aired drive the media fetch,
        /// the topic choice and the title parts.
        /// </summary>
        public Button Source;


        /// <summary>
        /// One menu button per category. AddThisAsFinalResult rewrites its label with the result
        /// count, and GoToCategoryResults maps a pressed button back to its category.
        /// </summary>
        private readonly Dictionary<YoutubeBonusType, Button> _buttons = new Dictionary<YoutubeBonusType, Button>();
        private Renvetec.Api.Common.Menu _categoryMenu;
        private Media _media;
        /// <summary>
        /// Air date of the source; its year adds one point in CalculateRating and is removed from
        /// button text in FormatForButton.
        /// </summary>
        private DateTime? _aired;
        /// <summary>
        /// Every YoutubeBonusType value. The menu is built in enum order, and the list is only
        /// shuffled after that, so only the search and validation order is random.
        /// </summary>
        private List<YoutubeBonusType> _categories;


        /// <summary>
        /// True while a category results menu is open; it suppresses button refreshes and hides the
        /// searching indicator.
        /// </summary>
        private bool _isLookingAtACategory;
        private bool _youtubeSearchRunning;
        private bool _cancelledByUser;
        private GameObject _visualSearching;
        private Menu.MenuComponent _currentMenu;
        /// <summary>
        /// Work continues while the search coroutine runs or while any category queue still holds
        /// items for ValidationCoroutineWorker.
        /// </summary>
        private bool IsWorking { get { return _youtubeSearchRunning || _ratedResults.Values.Any(category => category.Any()); } }

        private IEnumerator Start()
        {
            // All four dictionaries get an entry for every category below, so later lookups by
            // category never miss a key.
            _ratedResults = new Dictionary<YoutubeBonusType, Queue<VideoItem>>();
            _tempFinalResults = new Dictionary<YoutubeBonusType, Dictionary<string, Button>>();
            _finalResults = new Dictionary<YoutubeBonusType, Dictionary<string, Button>>();
            _bannedResults = new Dictionary<YoutubeBonusType, Dictionary<string, Button>>();

            // Set before any coroutine starts so IsWorking is true from the first frame; every
            // exit path of SearchCoroutine clears it.
            _youtubeSearchRunning = true;
            _cancelledByUser = false;
            _isLookingAtACategory = false;

            _categories = Enum.GetValues(typeof(YoutubeBonusType)).Cast<YoutubeBonusType>().ToList();
            foreach (var categorie in _categories)
            {
                _ratedResults.Add(categorie, new Queue<VideoItem>());
                _tempFinalResults.Add(categorie, new Dictionary<string, Button>());
                _finalResults.Add(categorie, new Dictionary<string, Button>());
                _bannedResults.Add(categorie, new Dictionary<string, Button>());
            }

            // A single long argument builds the DateTime from ticks; an _aired that is already set
            // is kept.
            if (Source.Aired.HasValue && !_aired.HasValue)
                _aired = new DateTime(Source.Aired.Value);

            // The menu and _currentMenu must exist before any result arrives, because
            // AddThisAsFinalResult refreshes buttons through _currentMenu.
            yield return StartCoroutine(PrepareCategoryMenuAndStart());

            // Mélange la liste des catégories
            _categories = Shuffle(_categories);

            // Validation consumes the queues that the search fills. Sync sends whatever has been
            // added to _updatedElements.
            StartCoroutine(ValidationCoroutineWorker());
            StartCoroutine(SearchCoroutine());
            StartCoroutine(SyncToCloudCoroutine());
        }

		/// <summary>
		/// Each pass waits, then takes up to MaxStatusToSyncToCloud of the oldest pending statuses
		/// and removes them before the save call. Statuses added during the call are kept for the
		/// next pass.
		/// </summary>
		private IEnumerator SyncToCloudCoroutine()
        {
            while (IsWorking || _updatedElements.Any() || _ratedResults.Count > 0)
            {
                yield return new WaitForSeconds(_waitBetweenEachCloudSync);

                // Once cancelled, the loop ends only after the pending list is empty, so queued
                // statuses are still sent.
                if (_cancelledByUser && !_updatedElements.Any())
                {
                    yield break;
                }

                // Example: with 120 pending statuses, successive passes send 50, 50 and then 20.
                var statusesToSync = _updatedElements.Take(MaxStatusToSyncToCloud).ToArray();
                _updatedElements.RemoveRange(0, statusesToSync.Length);

                SaveYoutubeSearchResult saveResult = null;
                yield return StartCoroutine(ZappitiClient.SaveYoutubeSearch(ZappitiBusiness.Instance.AuthKey, _media.Id, statusesToSync, r => saveResult = r));
                // A failed save is only logged; the statuses removed above are not put back.
                if (saveResult == null || saveResult.ErrorCode != ErrorCode.Success)
                {
                    Debug.LogError("Save has failed");
                }
            }
        }

        /// <summary>
        /// Shows the searching indicator only while no category results are open, and destroys it
        /// once IsWorking turns false.
        /// </summary>
        private void Update()
        {
            if (_visualSearching != null && _visualSearching.activeSelf == _isLookingAtACategory)
                _visualSearching.SetActive(!_isLookingAtACategory);

            if (!IsWorking && _visualSearching != null)
                Destroy(_visualSearching);
        }

        /// <summary>
        /// Builds one button per category with a translated label and themed icon, fades out the
        /// previous menu and shows the bonus menu. The shown menu component is kept for later
        /// refreshes.
        /// </summary>
        private IEnumerator PrepareCategoryMenuAndStart()
        {
            foreach (var categorie in _categories)
            {
                // Dictionary.Add throws on a repeated key, so this must run only once per
                // component.
                _buttons.Add(categorie, new Button
                {
                    Id = Guid.NewGuid(),
                    Text = LocalizationComponent.TranslateText($"Bonus.{categorie}"),
                    Type = ButtonType.YoutubeBonus,
                    Icon = $"component/Themes/MenuBonus/{categorie}"
                });
            }


            _categoryMenu = new Renvetec.Api.Common.Menu { Id = Guid.NewGuid(), Buttons = _buttons.Values.ToArray(), Code = MenuCode.YoutubeCategoryMenu };
            ZappitiController.Instance.FadeOutLastMenu();
            yield return StartCoroutine(ZappitiController.Instance.ShowBonusMenu(_categoryMenu));
            _currentMenu = ZappitiController.Instance.LastMenuComponent;
        }

        private IEnumerator SearchCoroutine()
        {
            // The user's language is always searched; en-US is searched as well unless it is the
            // same culture.
            var cultureScrap = CultureInfo.CreateSpecificCulture(ZappitiBusiness.Instance.Settings.Language);
            var cultureEnglish = CultureInfo.CreateSpecificCulture("en-US");

            var aired = default(string);
            // Builds the year tag used in movie title parts; for example, a 1999 air date gives
            // "(1999)". A date whose text equals the fixed string gets no tag.
            if (_aired.HasValue && _aired.ToString() != "01/01/0001 00:00:00")
            {
                aired = $"({_aired.Value.Year})";
            }

            MediaResult mediaResult = null;
            // If the media is missing, has null info or has an empty Id, the search ends; clearing
            // _youtubeSearchRunning lets IsWorking turn false.
            yield return StartCoroutine(ZappitiClient.GetMedia(Source.Id, result => mediaResult = result));
            if (mediaResult == null || mediaResult.MediaInfo == null)
            {
                _youtubeSearchRunning = false;
                yield break;
            }

            if (mediaResult.MediaInfo.Id == Guid.Empty)
            {
                _youtubeSearchRunning = false;
                yield break;
            }

            _media = mediaResult.MediaInfo;

            var TitlesByCulture = new Dictionary<CultureInfo, List<string>>();
            // For the user's culture, the title parts come from the source button or the media
            // record. For the English culture, they come from a title lookup.
            yield return GetTitleForScrapCulture(cultureScrap, aired,
            k =>
            {
                TitlesByCulture.Add(cultureScrap, k);
            });

            // This check keeps a culture from being added twice, which would make Dictionary.Add
            // throw.
            if (cultureScrap.Name != cultureEnglish.Name)
            {
                yield return StartCoroutine(GetTitleForOtherCulture(cultureEnglish, aired,
                k =>
                {
                    TitlesByCulture.Add(cultureEnglish, k);
                }));
            }

            // Stored statuses from the backend are loaded before any YouTube query runs.
            yield return StartCoroutine(EarlySearchRequest());

            // Categories are searched one after another in the shuffled order; each query finishes
            // before the next one starts.
            foreach (var categorie in _categories)
                yield return StartCoroutine(GetResults(categorie, TitlesByCulture));

            _youtubeSearchRunning = false;
        }
        
        /// <summary>
        /// Asks the backend for stored video statuses in the user's language and in en-US, merges
        /// all non-empty successful answers and turns them into temporary results.
        /// </summary>
        private IEnumerator EarlySearchRequest()
        {
            var languages = new List<string>();

            languages.Add(ZappitiBusiness.Instance.Settings.Language);
            if (ZappitiBusiness.Instance.Settings.Language != "en-US")
            {
                languages.Add("en-US");
            }

            var youtubeVideoStatus = new List<YoutubeVideoStatus>();
            foreach (var language in languages)
            {
                YoutubeStartSearchResult youtubeStartSearchResult = null;
                yield return ZappitiClient.YoutubeStartSearchRequest(
                    ZappitiBusiness.Instance.AuthKey,
                    _media.Id,
                    language,
                    result => youtubeStartSearchResult = result);

                // Only successful, non-empty answers are kept; for admin users, any other outcome
                // shows a numbered warning.
                if(youtubeStartSearchResult != null && youtubeStartSearchResult.ErrorCode == ErrorCode.Success && youtubeStartSearchResult.Status != null && youtubeStartSearchResult.Status.Length > 0)
                {
                    youtubeVideoStatus.AddRange(youtubeStartSearchResult.Status);
                }
                else
                {
                    if(ZappitiBusiness.Instance.IsAdminUser)
                    {
                        if (youtubeStartSearchResult == null) NotifierHelper.Show($"1: youtubeStartSearchResult == null", NotificationType.Warning);
                        else if (youtubeStartSearchResult.ErrorCode == ErrorCode.Success) NotifierHelper.Show($"2: youtubeStartSearchResult.ErrorCode est {youtubeStartSearchResult.ErrorCode}", NotificationType.Warning);
                        else if (youtubeStartSearchResult.Status == null) NotifierHelper.Show($"3: youtubeStartSearchResult.Status == null", NotificationType.Warning);
                        else if (youtubeStartSearchResult.Status.Length == 0) NotifierHelper.Show($"4: youtubeStartSearchResult.Status.Length == 0", NotificationType.Warning);
                    }
                }
            }

            EarlyPopulateCategories(youtubeVideoStatus);
        }

        /// <summary>
        /// Each stored status becomes a button, rated with the current titles and year, and is
        /// stored in _tempFinalResults under its category. An item that throws, such as one with an
        /// unknown language name, is logged and skipped, and the remaining items are still
        /// processed.
        /// </summary>
        private void EarlyPopulateCategories(IEnumerable<YoutubeVideoStatus> youtubeVideoStatus)
        {
            foreach (var item in youtubeVideoStatus)
            {
                try
                {
                    var culture = CultureInfo.CreateSpecificCulture(item.Language);
                    var button = new Button
                    {
                        Id = Guid.NewGuid(),
                        Icon = item.ThumbnailUrl,
                        Rating100 = CalculateRating( _searchTitles, _aired, item.VideoTitle, culture, item.Category),
                        Text = FormatForButton(item.VideoTitle),
                        YoutubeVideoId = item.VideoId,
                        Type = ButtonType.YoutubeVideo,
                        IsAllowedForChildren = false
                    };
                    AddThisAsTempFinalResult(button, item.Category);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        /// <summary>
        /// Finds the category whose button was pressed and loads a menu built from that category's
        /// final results at that moment. Results added later do not appear in the open menu.
        /// </summary>
        public IEnumerator GoToCategoryResults(Button buttonSource)
        {
            // If no button matches, FirstOrDefault yields the enum's default value as the
            // category.
            var category = _buttons.Where(p => p.Value == buttonSource).Select(p => p.Key).FirstOrDefault();
            var menu = new Renvetec.Api.Common.Menu { Id = Guid.NewGuid(), Buttons = _finalResults[category].Values.ToArray(), Code = MenuCode.YoutubeCategoryResults };

            // Set before loading so that AddThisAsFinalResult stops refreshing category buttons
            // and Update hides the indicator.
            _isLookingAtACategory = true;
            yield return StartCoroutine(ZappitiController.Instance.LoadMenu(menu, MenuType.None));
        }

        #region Validation Check

        /// <summary>
        /// Each pass waits until any queue has an item, then dequeues at most one item per category
        /// in shuffled order, so categories fill at a similar pace. The loop ends when work stops
        /// or the component is cancelled.
        /// </summary>
        private IEnumerator ValidationCoroutineWorker()
		{
			PlayerHelperFactory.Create();
            while (IsWorking && !_cancelledByUser)
            {
                yield return new WaitUntil(() => _ratedResults.Values.Any(category => category.Any()));
                foreach (var category in _categories)
                {
                    if (_ratedResults[category].Count == 0)
						continue;

					var item = _ratedResults[category].Dequeue();
					// Items move straight from the queue into the final results, where they are
					// deduplicated by video id within their category.
					AddThisAsFinalResult(ItemToButton(item, category), category);
				}
            }
        }

		private IEnumerator ProcessWithYoutubeExtractor(
			YoutubeBonusType category,
			VideoItem videoToValidate,
			AbstractPlayerHelper playerHelper)
		{
			var video = BuildVideoStatuseFromResult(videoToValidate, category);
			var url = (string)null;
			var error = ErrorCode.Failed;
			yield return StartCoroutine(playerHelper.GetYoutubeExtractedLaunchUrl(video.VideoId, (launchUrl, errorCode) =>
			{
				url = launchUrl;
				error = errorCode;
			}));

			if (error != ErrorCode.Success)
				yield break;

			if (string.IsNullOrEmpty(url))
			{
				video.Readability = YoutubeVideoReadability.NotFound;
				_bannedResults[category].Add(videoToValidate.Item.id.videoId, ItemToButton(videoToValidate, category));
			}
			else
			{
				video.Readability = YoutubeVideoReadability.Valid;
				AddThisAsFinalResult(ItemToButton(videoToValidate, category), category);
			}

			_updatedElements.Add(video);
		}

        #region Dictionaries
        private Dictionary<YoutubeBonusType, Queue<VideoItem>> _ratedResults; // resultats temporaires qui n'ont pas encore ete verifies pour savoir si ils sont bien classes
        private Dictionary<YoutubeBonusType, Dictionary<string, Button>> _tempFinalResults; // resultat temporaires qui seront tries en sauvegarde.
        /// <summary>
        /// Pairs a YouTube search item with the name of the culture whose title matched it;
        /// ItemToButton rates the item again in that culture.
        /// </summary>
        private struct VideoItem
        {
            public string Language;
            public Item Item;
        }
        private Dictionary<YoutubeBonusType, Dictionary<string, Button>> _bannedResults; // resultats verifies et banni de la liste. Permet de forcer le reclassement si besoin
        private Dictionary<YoutubeBonusType, Dictionary<string, Button>> _finalResults; // resultats verifies. On ajoute les videos YouTube directement dans cette liste
        #endregion

        private readonly List<YoutubeVideoStatus> _updatedElements = new List<YoutubeVideoStatus>(); // Elements qui seront enregistres dans la base

        private bool IsAlreadyChecked(YoutubeBonusType category, VideoItem videoToValidate) =>
            _finalResults[category].ContainsKey(videoToValidate.Item.id.videoId)     // placee en resultat finaux
            || _bannedResults[category].ContainsKey(videoToValidate.Item.id.videoId) // placee dans les bannies
            || _finalResults.Values.Any(k => k.ContainsKey(videoToValidate.Item.id.videoId))  // placee dans une autre categories comme resultat final
            || _bannedResults.Values.Any(k => k.ContainsKey(videoToValidate.Item.id.videoId));// placee dans une autre categories comme resultat bannis

        private bool IsVideoAlreadyMutualized(YoutubeBonusType category, VideoItem videoToValidate) =>
            _tempFinalResults[category].ContainsKey(videoToValidate.Item.id.videoId); // placee en resultat temporaire finaux
        #endregion

        #region Results handling
        /// <summary>
        /// Skips a video that is already in this category, although the same video can still appear
        /// in other categories. It strips symbols from the text, then relabels the category button
        /// as "label : count".
        /// </summary>
        private void AddThisAsFinalResult(Button result, YoutubeBonusType category)
        {
            if (_finalResults[category].ContainsKey(result.YoutubeVideoId))
                return;

            result.Text = RemoveOtherSymbols(result.Text);
            _finalResults[category].Add(result.YoutubeVideoId, result);
            _buttons[category].Text = $"{LocalizationComponent.TranslateText($"Bonus.{category}")} : {_finalResults[category].Count}";

            // While a results menu is open, no refresh happens; CategoryMenuGotFocusBack refreshes
            // every button when focus returns.
            if (!_isLookingAtACategory)
                _currentMenu.RefreshButton(_buttons[category]);
        }

        /// <summary>
        /// The first button stored for a video id wins; later ones are dropped.
        /// </summary>
        private void AddThisAsTempFinalResult(Button result, YoutubeBonusType category)
        {
            if (_tempFinalResults[category].ContainsKey(result.YoutubeVideoId))
                return;

            _tempFinalResults[category].Add(result.YoutubeVideoId, result);
        }

        /// <summary>
        /// Copies the text but drops characters in the OtherSymbol, Surrogate and PrivateUse
        /// categories. Surrogate pairs are classified as one code point; for example, "Trailer ★"
        /// becomes "Trailer " because ★ is an OtherSymbol.
        /// </summary>
        private static string RemoveOtherSymbols(string text)
        {
            var stringBuilder = new StringBuilder();

            // The index moves past a whole surrogate pair, so its low half is never visited on its
            // own.
            for (var i = 0; i < text.Length; i += char.IsSurrogatePair(text, i) ? 2 : 1)
            {
                var unicodeCategory = char.GetUnicodeCategory(text, i);
                var num = char.IsSurrogatePair(text, i) ? char.ConvertToUtf32(text, i) : text[i];
                if (unicodeCategory != UnicodeCategory.OtherSymbol &&       // 28
                    unicodeCategory != UnicodeCategory.Surrogate &&         // 29
                    unicodeCategory != UnicodeCategory.PrivateUse)          // 16
                {
                    stringBuilder.Append(text, i, char.IsSurrogate(text, i) ? 2 : 1);
                }
            }

            return stringBuilder.ToString();
        }
        #endregion

        /// <summary>
        /// Clears the flag, then refreshes every category button so it shows the counts reached
        /// while a results menu was open.
        /// </summary>
        public void CategoryMenuGotFocusBack()
        {
            _isLookingAtACategory = false;
            foreach (var categorie in _categories)
                _currentMenu.RefreshButton(_buttons[categorie]);
        }

        public bool IsCategoryMenuFocused() => _isLookingAtACategory;

        /// <summary>
        /// Maps a search item to a status marked NotChecked, using the high-resolution thumbnail
        /// and the language the item matched.
        /// </summary>
        private YoutubeVideoStatus BuildVideoStatuseFromResult(VideoItem videoItem, YoutubeBonusType youtubeBonusType)
        {
            var youtubeVideoStatus = new YoutubeVideoStatus
            {
                VideoId = videoItem.Item.id.videoId,
                VideoTitle = videoItem.Item.snippet.title,
                ThumbnailUrl = videoItem.Item.snippet.thumbnails.high.url,
                Readability = YoutubeVideoReadability.NotChecked,
                Language = videoItem.Language,
                Category = youtubeBonusType
            };

            return youtubeVideoStatus;
        }
        #endregion

        #region Utility functions
        /// <summary>
        /// Fisher–Yates shuffle in place: it walks from the last slot down, swapping each one with
        /// a random index at or below it, and returns the same list instance.
        /// </summary>
        private List<YoutubeBonusType> Shuffle(List<YoutubeBonusType> list)
        {
            var n = list.Count;
            var rng = new System.Random();
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                YoutubeBonusType value = list[k];
                list[k] = list[n];
                list[n] = value;
            }

            return list;
        }
        #endregion

        #region Youtube Results Processing

        /// <summary>
        /// Builds a video button from a search item, rating its title in the culture the item
        /// matched.
        /// </summary>
        private Button ItemToButton(VideoItem videoItem, YoutubeBonusType category)
		{
			var culture = CultureInfo.CreateSpecificCulture(videoItem.Language);
			return new Button
			{
				Id = Guid.NewGuid(),
				Icon = videoItem.Item.snippet.thumbnails.high.url,
				Rating100 = CalculateRating(_searchTitles, _aired, videoItem.Item.snippet.title, culture, category),
				Text = FormatForButton(videoItem.Item.snippet.title),
				YoutubeVideoId = videoItem.Item.id.videoId,
                Type = ButtonType.YoutubeVideo,
                IsAllowedForChildren = false
			};
		}

		/// <summary>
		/// Stores the searching indicator; Update shows or hides it and destroys it when work ends.
		/// </summary>
		public void SetExtraBonus(GameObject extraBonus)
		{
			_visualSearching = extraBonus;
		}

		/// <summary>
		/// The title is lowercased and hyphens become spaces. Any excluded term gives 0; otherwise
		/// each category term found adds 1, and no term found gives 0. Each word of each search
		/// title found then adds 1, with 0 if no word matches, and the air year adds 1. Example:
		/// title "The Matrix - Official Trailer (1999)", search title "the matrix", term "trailer",
		/// year 1999: 1 + 2 + 1 = 4.
		/// </summary>
		private static int CalculateRating(IEnumerable<string> titles, DateTime? aired, string titleToRate, CultureInfo culture, YoutubeBonusType category)
		{
			var rating = 0;
			var rawTitle = titleToRate.ToLowerInvariant().Replace('-', ' ');

            foreach (var excluded in GetExcludedTerms(culture))
            {
                if (!string.IsNullOrWhiteSpace(excluded) && rawTitle.Contains(excluded.ToLowerInvariant()))
                {
                    return 0;
                }
            }

            foreach (var searchTerm in GetSearchTerms(category, culture))
            {
                if (!string.IsNullOrWhiteSpace(searchTerm) && rawTitle.Contains(searchTerm.ToLowerInvariant()))
                {
                    rating++;
                }
            }

            if (rating == 0)
                return rating;

			// Matching is by substring, so the word "the" also counts inside "other", and each
			// search title is scored separately.
			var score = 0;
			foreach (var title in titles)
			{
				if (!string.IsNullOrWhiteSpace(title))
				{
					var tokens = title.ToLowerInvariant().Split(' ');
					score += tokens.Count(token => rawTitle.Contains(token));
				}
			}

			if (score == 0)
				return 0;

			rating += score;

			if (aired.HasValue && rawTitle.Contains(aired.Value.Year.ToString()))
				rating++;

			return rating;
		}

		/// <summary>
		/// Produces a short button label: lowercases the title, removes search titles and the air
		/// year, strips punctuation, collapses spaces and capitalizes the first letter.
		/// </summary>
		private string FormatForButton(string title)
		{
			// Rend tout minuscule, facilitera le remplacement de texte
			title = title.ToLowerInvariant();

			// Retrait du titre principal ou de la série
			foreach (var searchTitle in _searchTitles)
			{
				title = title.Replace(searchTitle, string.Empty);
			}

			// Retrait de la date de sortie
			if (_aired.HasValue)
			{
				title = title.Replace(_aired.Value.Year.ToString(), string.Empty);
			}

			// Caractères spéciaux à nettoyer
			title = Regex.Replace(title, "[\"\'\\[\\]():;.,()=|-]+", "");
			title = Regex.Replace(title, @"\ {2,}", " ").Trim();

			// Mets la première lettre en majuscule
			char ch = title.First();
            // Only the first character is uppercased; an empty title makes First() throw.
            title = char.ToUpper(ch) + title.Substring(1);

			// Longer titles are cut to 27 characters plus "...", so no label exceeds 30
			// characters; for example, a 35-character title becomes 27 + 3.
			if (title.Length < 30)
				return title;

			return $"{title.Substring(0, 27)}...";
		}

		/// <summary>
		/// Runs one YouTube query per category across all cultures. Each result is queued once for
		/// every culture in which it rates above 1, so the same video can be queued twice with
		/// different languages.
		/// </summary>
		private IEnumerator GetResults(YoutubeBonusType categorie, Dictionary<CultureInfo, List<string>> culture)
		{
			var searchTerms = PrepareYoutubeSearchString(culture, categorie);
			if (searchTerms == null)
				yield break;

			var topicId = GetTopicID(categorie);
			YoutubeSearchResult searchResult = null;
			yield return StartCoroutine(YoutubeApiClient.SearchRequest(searchTerms, topicId, NbYoutubeResultsPerRequest, r => searchResult = r));
			if (searchResult == null || searchResult.items == null || !searchResult.items.Any())
				yield break;

			foreach (var item in searchResult.items)
			{
				foreach(var x in culture)
				{
					if (CalculateRating(_searchTitles, _aired, item.snippet.title, x.Key, categorie) > 1)
						AddToSearchResult(item, categorie, x.Key.Name);
				}
			}
		}

		/// <summary>
		/// Movies use the film topic and every other source type uses the series topic; Bloopers
		/// overrides both.
		/// </summary>
		private string GetTopicID(YoutubeBonusType categorie)
		{
			const string FilmTopic = "/m/02vxn";
			const string SeriesTopic = "/m/0f2f9";

			var topic = Source.Type == ButtonType.Movie ? FilmTopic : SeriesTopic;
			if (categorie == YoutubeBonusType.Bloopers)
				topic = "/m/04rlf";

			return topic;
		}

		/// <summary>
		/// Builds a query of the form "title parts" ("title A"|"title B" when there are several), a
		/// space, then "term1"|"term2". Example: parts Matrix, movie, (1999) and terms
		/// trailer,teaser give "Matrix movie (1999)" "trailer"|"teaser". It returns null, so the
		/// category is skipped, when no culture has both terms and titles.
		/// </summary>
		private string PrepareYoutubeSearchString(Dictionary<CultureInfo, List<string>> culture, YoutubeBonusType categorie)
		{
			var titles = new List<string>();
			var searchTerms = new List<string>();
			var normalSearchTerms = new List<string>();
			foreach(var x in culture)
			{
                // A culture with no search terms also contributes no title to the query.
                var normalizedTerms = GetSearchTerms(categorie, x.Key);
                if (normalizedTerms == null || !normalizedTerms.Any())
                    continue;

                normalSearchTerms.AddRange(normalizedTerms.ToList());
				if (x.Value.Any() && !string.IsNullOrEmpty(x.Value.ToString()))
					titles.Add("\"" + string.Join(" ", x.Value) + "\"");
			}

            if (!normalSearchTerms.Any() || !titles.Any())
                return null;

            var allTitles = "";
			if (titles.Count > 1)
				allTitles = string.Join("|", titles);
			else
				allTitles = titles.First();

			foreach(var term in normalSearchTerms)
			{
                if (string.IsNullOrWhiteSpace(term))
                    continue;
				searchTerms.Add("\"" + term + "\"");
			}
            if (!searchTerms.Any())
                return null;

            return allTitles + " " + string.Join("|", searchTerms);
		}

        /// <summary>
        /// Reads the localized "BonusSearchTerms.&lt;category&gt;" string. An empty string, or one
        /// equal to the key itself, counts as missing and gives an empty array; otherwise the
        /// string is split on commas, semicolons and pipes without trimming.
        /// </summary>
        private static string[] GetSearchTerms(YoutubeBonusType categorie, CultureInfo culture)
        {
            var searchTermsKey = $"BonusSearchTerms.{categorie}";
            var sepatators = new[] { ',', ';', '|' };

            var searchTerms = LocalizationComponent.TranslateText(culture, searchTermsKey);
            if (string.IsNullOrEmpty(searchTerms) || searchTerms == searchTermsKey)
                return new string[0];

            return searchTerms.Split(sepatators);
        }

        /// <summary>
        /// Same lookup as GetSearchTerms, but for the single excluded-terms key shared by all
        /// categories.
        /// </summary>
        private static string[] GetExcludedTerms(CultureInfo culture)
        {
            var searchTermsKey = $"BonusSearchTerms.ExcludedTerms";
            var sepatators = new[] { ',', ';', '|' };

            var searchTerms = LocalizationComponent.TranslateText(culture, searchTermsKey);
            if (string.IsNullOrEmpty(searchTerms) || searchTerms == searchTermsKey)
                return new string[0];

            return searchTerms.Split(sepatators);
        }

		/// <summary>
		/// Queues an item for ValidationCoroutineWorker, tagged with the culture name it matched
		/// in.
		/// </summary>
		private void AddToSearchResult(Item item, YoutubeBonusType category, string language)
		{
			_ratedResults[category].Enqueue(new VideoItem
			{
				Item = item,
				Language = language
			});
		}

		/// <summary>
		/// Builds title parts for the user's culture and registers the main title in _searchTitles.
		/// The title lookup is used only for Seasons. For a movie, "movie" is added when the title
		/// is a single word, followed by the year tag. Other source types end without calling
		/// onCompleted, so the culture gets no entry.
		/// </summary>
		private IEnumerator GetTitleForScrapCulture(CultureInfo culture, string aired, Action<List<string>> onCompleted)
		{
			TitleByItemIdResult titleByItemIdResult = null;
			yield return ZappitiClient.GetTitleByItemId(
				ZappitiBusiness.Instance.AuthKey,
				_media.Id,
				culture.Name,
				k => titleByItemIdResult = k);

			var titleParts = new List<string>();

			switch (Source.Type)
			{
				case ButtonType.SeriesSeason:
					AddTitleToList(_media.TvShowName);
					titleParts.Add(_media.TvShowName);
					break;
				case ButtonType.TvShow:
					AddTitleToList(Source.Text);
					titleParts.Add(Source.Text);
					break;
				case ButtonType.Seasons:
					AddTitleToList(titleByItemIdResult.Title);
					titleParts.Add(titleByItemIdResult.Title);
					break;
				case ButtonType.Movie:
					AddTitleToList(Source.Text);
					titleParts.Add(Source.Text);
					if (Source.Text.Split(' ').Length < 2)
						titleParts.Add("movie");
					if (aired != null)
						titleParts.Add(aired);
					break;
				default:
					yield break;
			}

			if (onCompleted != null)
				onCompleted(titleParts);
		}


		/// <summary>
		/// Every part comes from the title lookup for this culture. A missing result or null title
		/// still delivers an empty list, while an unhandled source type delivers nothing.
		/// </summary>
		private IEnumerator GetTitleForOtherCulture(CultureInfo culture, string aired, Action<List<string>> onCompleted)
		{
			var titleParts = new List<string>();

			TitleByItemIdResult titleByItemIdResult = null;
			yield return ZappitiClient.GetTitleByItemId(
				ZappitiBusiness.Instance.AuthKey,
				_media.Id,
				culture.Name,
				k => titleByItemIdResult = k);

			if (titleByItemIdResult != null && titleByItemIdResult.Title != null)
			{
				AddTitleToList(titleByItemIdResult.Title);
				switch (Source.Type)
				{
					case ButtonType.SeriesSeason:
						titleParts.Add(titleByItemIdResult.Title);
						break;
					case ButtonType.TvShow:
					case ButtonType.Seasons:
						titleParts.Add(titleByItemIdResult.Title);
						break;
					case ButtonType.Movie:
						titleParts.Add(titleByItemIdResult.Title);
						if (titleByItemIdResult.Title.Split(' ').Length < 2)
							titleParts.Add("movie");
						if (aired != null)
							titleParts.Add(aired);
						break;
					default:
						yield break;
				}
			}

			if (onCompleted != null)
				onCompleted(titleParts);
		}

		/// <summary>
		/// Adds a title to the shared set, so later scoring and label cleanup see it.
		/// </summary>
		private void AddTitleToList(string title)
		{
			if (_searchTitles.Contains(title))
				return;
			_searchTitles.Add(title);
		}
		#endregion

		/// <summary>
		/// Sets the flag that ValidationCoroutineWorker and SyncToCloudCoroutine poll to stop their
		/// loops.
		/// </summary>
		private void OnDestroy()
        {
            _cancelledByUser = true;
        }
    }
}
