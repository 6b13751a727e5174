/*
 * Drives a rescrape dialog for a TV show: it fetches every season and episode for a scraper id,
 * lets the user tick episodes, and reports the ticked ones as one code string. Init stores the id
 * and starts InitCoroutine, which hides the content behind a loading group, calls the API and
 * builds one RescrapEpisodeEntity per returned episode. BuildContent then creates one season
 * button per distinct season and wires their navigation. Selecting a season button calls
 * ShowEpidodesFromSeason, which refills the episode scroll list and scrolls the seasons list.
 * Episode buttons call SelectOrRemoveEpisode to toggle the Selected flags in _episodes, which
 * Validate reads before raising OnValidate.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.ScrollList;
using Assets.Scripts.Components.TriggerSelectable;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.RescrapView
{
    /// <summary>
    /// Holds the episode entities as the single store of selection state; both the season buttons
    /// and the episode rows read and change it through this component.
    /// </summary>
    public class RescrapTvShowComponent : MonoBehaviour
    {
        [SerializeField]
        private GameObject _seasonButtonPrefab;
        [SerializeField]
        private GameObject _scrollListEpisodePrefab;
        [SerializeField]
        private Transform _seasonsContainer;
        [SerializeField]
        private ScrollRect _scrollSeasons;
        [SerializeField]
        private ScrollListRescrapTvShow _scrollListEpisodes;
        [SerializeField]
        private GameObject _entranceListTrigger;
        [SerializeField]
        private TriggerSelectableComponent _triggerSeasonsButtonsArea;
        [SerializeField]
        private RectTransform _container;
        [SerializeField]
        private CanvasGroup _content;
        [SerializeField]
        private CanvasGroup _loading;
        [SerializeField]
        private Selectable _validateButton;
        [SerializeField]
        private Text _mediumTitle;
        /// <summary>
        /// Fetched in Init; used to hand navigation focus to a season button and to close the view
        /// after validation.
        /// </summary>
        private ViewComponent _view;
        /// <summary>
        /// Passed to the API to fetch the show's seasons and episodes.
        /// </summary>
        private string _scrapperId;
        /// <summary>
        /// Filled by BuildContent in the order each season first appears in the API result; every
        /// season lookup searches it by season number.
        /// </summary>
        private List<RescrapTvShowSeasonButtonComponent> _seasonsButtons;
        /// <summary>
        /// Null until the API call succeeds; each entity's Selected flag is the state that Validate
        /// turns into the result string.
        /// </summary>
        private List<RescrapEpisodeEntity> _episodes;
        /// <summary>
        /// Season whose episodes are currently listed; ShowEpidodesFromSeason uses it to skip
        /// reloading the same season and to reset the previous button.
        /// </summary>
        private RescrapTvShowSeasonButtonComponent _lastSeasonSelected;

        public Selectable ValidateButton { get => _validateButton; }
        /// <summary>
        /// Receives the selected episodes as a string such as "s01e03,s02e10"; with no subscriber,
        /// Validate only closes the view.
        /// </summary>
        public event Action<string> OnValidate;

        /// <summary>
        /// Must run before any season or episode interaction, since _view is set here and _episodes
        /// by the coroutine it starts; each call adds another OnSelected handler to the trigger.
        /// </summary>
        public void Init(string scrapperId, string mediumName, SeasonEpisodeNumber[] episodes)
        {
            _view = GetComponent<ViewComponent>();

            _mediumTitle.text = mediumName;
            // When the seasons area trigger is selected, focus is sent back to a season button.
            _triggerSeasonsButtonsArea.OnSelected += SelectLastSeasonSelected;

            _scrapperId = scrapperId;
            StartCoroutine(InitCoroutine(episodes));
        }

        private void SelectLastSeasonSelected()
        {
            // Focus goes to the last shown season, or to the first created button when no season
            // has been shown yet.
            NavigationController.Instance.SetCurentlyActive(_view, _lastSeasonSelected != null ? _lastSeasonSelected.gameObject : _seasonsButtons.First().gameObject);
            _lastSeasonSelected.Selected();
        }

        public void Validate()
        {
            var episodesSelected = string.Empty;
            foreach (var entity in _episodes)
            {
                if (entity.Selected)
                {
                    // D2 pads to at least two digits, so season 1 episode 3 gives "s01e03,".
                    // Episodes appear in _episodes order, not sorted by selection.
                    episodesSelected += "s" + entity.SeasonNumber.ToString("D2") + "e" + entity.Number.ToString("D2") + ",";
                }
            }
            // Strips the trailing comma. With nothing selected the string stays empty, LastIndexOf
            // returns -1, and OnValidate receives an empty string.
            if (episodesSelected.LastIndexOf(",") >= 0)
            {
                episodesSelected = episodesSelected.Remove(episodesSelected.LastIndexOf(","));
            }
            if (OnValidate != null)
            {
                OnValidate(episodesSelected);
            }
            // The view closes after the event, whether or not anything was selected.
            _view.FocusOut();
        }

        // RETRIEVE DATA

        private IEnumerator InitCoroutine(SeasonEpisodeNumber[] episodes)
        {
            // SET LOADING

            _content.interactable = _content.blocksRaycasts = false;
            // Content is hidden and non-interactive while loading, so no season or episode can be
            // picked before _episodes exists.
            _content.alpha = 0.0f;
            _loading.interactable = _loading.blocksRaycasts = true;
            _loading.alpha = 1.0f;

            // REQUEST API

            TVShowEpisodesResult result = new TVShowEpisodesResult() { ErrorCode = ErrorCode.Failed };
            // result starts as a failure, so if the callback never assigns it, the error branch
            // runs. The null check covers a callback that passes null.
            yield return StartCoroutine(ZappitiClient.GetTVShowSeasonsAndEpisodes(_scrapperId, (k) => result = k));

            // An empty episode list is treated as a failure too, because BuildContent and the
            // season lookups need at least one season.
            if (result != null && result.ErrorCode == ErrorCode.Success && result.Episodes.Count > 0)
            {
                // PREPARE DATA

                _episodes = new List<RescrapEpisodeEntity>();
                foreach (var episodeResult in result.Episodes)
                {

                    _episodes.Add(new RescrapEpisodeEntity
                    {
                        Name = episodeResult.EpisodeName,
                        Number = episodeResult.EpisodeNumber,
                        SeasonNumber = episodeResult.SeasonNumber,
                        Selected = episodes.Any(k => int.Parse(k.Episode) == episodeResult.EpisodeNumber && int.Parse(k.Season) == episodeResult.SeasonNumber)
                    });
                }

                BuildContent();
            }
            else
            {
                // On failure an error is shown and the view closed; the content is still made
                // visible at the end of the coroutine.
                NotifierHelper.Show(LocalizationComponent.TranslateText("RescrapTVShow.FailedRetrievingData"), NotificationType.Error);
                GetComponent<ViewComponent>().FocusOut();
            }

            // SET CONTENT

            _content.interactable = _content.blocksRaycasts = true;
            _content.alpha = 1.0f;
            _loading.interactable = _loading.blocksRaycasts = false;
            _loading.alpha = 0.0f;
        }

        // DATA MANAGEMENT

        private void BuildContent()
        {
            // Rebuilt on each call, with one button per distinct season number.
            _seasonsButtons = new List<RescrapTvShowSeasonButtonComponent>();
            Transform specialSeasonTransform = null;
            foreach (var episode in _episodes)
            {
                // A button is created only for the first episode of each season, so button order
                // follows the order in which seasons first appear in _episodes.
                if (!_seasonsButtons.Any(k => k.GetSeasonNumber() == episode.SeasonNumber))
                {
                    var seasonButtonGO = Instantiate(_seasonButtonPrefab, _seasonsContainer);
                    var seasonButtonComponent = seasonButtonGO.GetComponent<RescrapTvShowSeasonButtonComponent>();
                    // Links the button's grid layout to _container when the prefab carries a
                    // GridElement.
                    seasonButtonComponent.AttachTransformToGridElement(_container);
                    var seasonDisplayText = string.Empty;
                    if (episode.SeasonNumber == 0)
                    {
                        // Season 0 is labelled as the special season and remembered so it can be
                        // moved after the others.
                        specialSeasonTransform = seasonButtonGO.transform;
                        seasonDisplayText = LocalizationComponent.TranslateText("RescrapTVShow.SpecialSeason");
                    }
                    else
                    {
                        // The localized format receives the season number as its only argument.
                        seasonDisplayText = string.Format(LocalizationComponent.TranslateText("RescrapTVShow.Season"), episode.SeasonNumber);
                    }
                    _seasonsButtons.Add(seasonButtonComponent);

                    // Gives the button this component, which its OnSelect calls back into.
                    seasonButtonComponent.Prepare(this, seasonDisplayText, episode.SeasonNumber);
                }
            }

            // Navigation links buttons by season number, not by sibling position, so it does not
            // depend on the move below.
            SetNavigationForSeasonsButtons();

            if (specialSeasonTransform != null)
            {
                // Moves season 0's button after all other season buttons in the container, which
                // also changes the sibling index UpdateSeasonsScroll receives for it.
                specialSeasonTransform.SetAsLastSibling();
            }

            // SELECT SEASON ONE BUTTON

            var firstSeasonNumber = (_seasonsButtons.Where(k => k.GetSeasonNumber() != 0).OrderBy(k => k.GetSeasonNumber()).FirstOrDefault() ?? _seasonsButtons.First()).GetSeasonNumber();
            // This picks the lowest non-zero season. If only season 0 exists, the special season
            // button is used instead.
            var firstSeasonButton = _seasonsButtons.Where(k => k.GetSeasonNumber() == firstSeasonNumber).First();
            // With seasons {0, 1, 2} the chosen number is 1; with only {0} it is 0.
            if (firstSeasonButton != null)
            {
                // Select hands focus to the Unity event system, which calls the button's OnSelect
                // and so loads that season's episodes.
                firstSeasonButton.Select();
            }
            else
            {
                Debug.LogError("Associated season button is missing.");
            }
        }

        /// <summary>
        /// Scrolls the seasons list so the row at the given index comes into view. It finds the
        /// viewport's center in content units measured from the top. If the row lies above the
        /// viewport, the row is aligned to the top edge; if it lies below, it is aligned to the
        /// bottom edge. Otherwise the position is left as it is.
        /// </summary>
        private void UpdateSeasonsScroll(int index)
        {
            // Get the height of the seasons list elements
            float elementHeight = _seasonsButtons.FirstOrDefault().GetComponent<RectTransform>().sizeDelta.y;

            // Calculate the scrollable area's height
            float maxScrollSize = Mathf.Max(0, _scrollSeasons.content.sizeDelta.y - _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y);

            // End the process in case there is no scrolling
            if (Mathf.Approximately(maxScrollSize, 0f))
            {
                // The content fits inside the viewport, so the list is pinned to its top.
                _scrollSeasons.verticalNormalizedPosition = 1.0f;
                return;
            }


            // Calculate the desired element's center with respect to the scrollable area.
            // It is necessary to include the paddings of the scrollbar both in the top and the bottom in the calculations.
            float seasonListPaddingTop = _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2f;
            // The viewport's center can range from half a viewport below the content's top to half
            // a viewport above its bottom.
            float seasonListPaddingBottom = Mathf.Max(_scrollSeasons.content.sizeDelta.y - _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2f, _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2f);
            // Example with content 1000 high, viewport 300 and rows 100: maxScrollSize is 700. At
            // the top (position 1) the center is 150, so row 5 (500 to 600) is below it; the
            // second branch gives 1000 - 500 - 100 = 400, and 400 / 700 ≈ 0.57 shows 300 to 600.
            // At the bottom the center is 850, so row 2 is above; the first branch gives 1000 -
            // 200 - 300 = 500, and 500 / 700 ≈ 0.71 shows 200 to 500.
            float elementCenter = Mathf.Lerp(seasonListPaddingTop, seasonListPaddingBottom, 1 - _scrollSeasons.verticalNormalizedPosition);

            // Calculate the desired element's distance to the end of the scrollable list
            float desiredEndOfListDistance = _scrollSeasons.content.sizeDelta.y - (index * elementHeight);

            // Determine whether the element is either in the upper portion or in the lower portion of the list
            if (elementCenter - _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2f > index * elementHeight) // If the element's center is in the lower half
            {
                // We want to position the element into the lower half of the list
                desiredEndOfListDistance -= _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y;
            }
            else if (elementCenter + _scrollSeasons.GetComponent<RectTransform>().sizeDelta.y / 2f < (index + 1) * elementHeight) // If the element's center is in the upper half
            {
                // We want to position the element into the upper half of the list
                desiredEndOfListDistance -= elementHeight;
            }
            else
            {
                // The element is within the visible area, so we ignore it
                return;
            }

            // Calculate the new vertical normalized position and make sure it is between 0 and 1
            float newVerticalNormalizedPosition = Mathf.Clamp(desiredEndOfListDistance / maxScrollSize, 0.0f, 1.0f);

            // Set the new position
            _scrollSeasons.verticalNormalizedPosition = newVerticalNormalizedPosition;
        }

        /// <summary>
        /// Builds explicit links for the season buttons. Right always enters the episode list, and
        /// up and down step between adjacent numbered seasons, with season 0 outside that chain.
        /// Example with seasons {0, 1, 2}: season 1 has no up link and goes down to 2. Season 2
        /// goes up to 1 and down to 0. Season 0 goes up to 2 and down to the validate button.
        /// </summary>
        private void SetNavigationForSeasonsButtons()
        {
            // Intermediate seasons
            foreach (var seasonButton in _seasonsButtons)
            {
                // Numbered seasons first get links to their neighbors by number. In Explicit mode,
                // a null link means no move in that direction.
                seasonButton.navigation = new Navigation()
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnRight = _entranceListTrigger.GetComponent<Selectable>(),
                    selectOnUp = GetPreviousSeasonSelectable(seasonButton.GetSeasonNumber()),
                    selectOnDown = GetNextSeasonSelectable(seasonButton.GetSeasonNumber())
                };
            }

            // First and last season (in case there are more than 1) or special season (Season 0) if only exists one and last
            var firstSeason = _seasonsButtons.Where(k => k.GetSeasonNumber() == 0).FirstOrDefault();
            // The highest season number. If season 0 is the only button, this is season 0 itself
            // and its links are overwritten below.
            var lastSeason = _seasonsButtons.OrderByDescending(k => k.GetSeasonNumber()).FirstOrDefault();

            // First season
            if (firstSeason != null)
            {
                // Season 0 wraps up to the highest season and leads down out of the list to the
                // validate button.
                firstSeason.navigation = new Navigation()
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnRight = _entranceListTrigger.GetComponent<Selectable>(),
                    selectOnUp = lastSeason,
                    selectOnDown = _validateButton
                };
            }

            // Last season
            if (lastSeason != null)
            {
                // Assigned after season 0, so when both are the same button these links are the
                // ones kept.
                lastSeason.navigation = new Navigation()
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnRight = _entranceListTrigger.GetComponent<Selectable>(),
                    selectOnUp = GetPreviousSeasonSelectable(lastSeason.GetSeasonNumber()),
                    selectOnDown = firstSeason != null ? firstSeason : _validateButton // close the loop with the first season button
                };
            }
        }

        private Selectable GetNextSeasonSelectable(int sourceSeason)
        {
            // Season 0 is excluded, so it is never reached by stepping through the numbered
            // seasons.
            var nextSeasonButton = _seasonsButtons.Where(k => k.GetSeasonNumber() > sourceSeason && k.GetSeasonNumber() != 0).OrderBy(k => k.GetSeasonNumber()).FirstOrDefault();
            if (nextSeasonButton != null)
            {
                return nextSeasonButton.GetComponent<Selectable>();
            }
            return null;
        }

        private Selectable GetPreviousSeasonSelectable(int sourceSeason)
        {
            // Mirrors GetNextSeasonSelectable: returns the nearest lower non-zero season, or null
            // for the lowest one.
            var previousSeasonButton = _seasonsButtons.Where(k => k.GetSeasonNumber() < sourceSeason && k.GetSeasonNumber() != 0).OrderByDescending(k => k.GetSeasonNumber()).FirstOrDefault();
            if (previousSeasonButton != null)
            {
                return previousSeasonButton.GetComponent<Selectable>();
            }
            return null;
        }

        // INIT ONE SEASON

        public void ShowEpidodesFromSeason(int seasonNumber)
        {
            // Repeated OnSelect calls for the season already shown do nothing, so the list is not
            // rebuilt on every focus change.
            if (_lastSeasonSelected != null && _lastSeasonSelected.GetSeasonNumber() == seasonNumber)
            {
                return;
            }

            // INIT LIST

            _scrollListEpisodes.Clear();
            // Re-initialized with this component as its data context, which episode rows use to
            // call SelectOrRemoveEpisode.
            _scrollListEpisodes.Init(_scrollListEpisodePrefab, this);

            // FEED LIST

            var episodes = _episodes.Where(k => k.SeasonNumber == seasonNumber).ToArray();
            _scrollListEpisodes.Add(episodes.ToArray());

            // SELECT SEASON BUTTON

            if (_lastSeasonSelected != null)
            {
                // Only the previous button is reset; other buttons keep their state.
                _lastSeasonSelected.Unselect();
            }

            var targetSeason = _seasonsButtons.Where(k => k.GetSeasonNumber() == seasonNumber).FirstOrDefault();
            // Marks the button Selected, so its OnSelect no longer reloads this season.
            targetSeason.Selected();
            _lastSeasonSelected = targetSeason;

            //// PRE SELECT ITEMS

            PreselectSeasonsCheckmarks();
            // The sibling index serves as the row index, and for season 0 it reflects the move to
            // the end made in BuildContent.
            UpdateSeasonsScroll(targetSeason.transform.GetSiblingIndex());
        }

        /// <summary>
        /// Refreshes every season's checkmark from the current selection, not just the checkmark of
        /// the season shown.
        /// </summary>
        private void PreselectSeasonsCheckmarks()
        {
            foreach (var seasonButton in _seasonsButtons)
            {
                CheckIfSeasonMustBeChecked(seasonButton);
            }
        }

        /// <summary>
        /// A season is checked when any of its episodes is selected. A null argument is ignored,
        /// which covers a season lookup that finds no button.
        /// </summary>
        private void CheckIfSeasonMustBeChecked(RescrapTvShowSeasonButtonComponent seasonButton)
        {
            if (seasonButton == null)
            {
                return;
            }

            if (_episodes.Any(k => k.SeasonNumber == seasonButton.GetSeasonNumber() && k.Selected))
            {
                seasonButton.ActivateCheckmark();
            }
            else
            {
                seasonButton.DeactivateCheckmark();
            }
        }

        /// <summary>
        /// Toggles one episode's Selected flag and its row's checkmark, then refreshes its season's
        /// checkmark. The entity is matched by name, number and season rather than by reference.
        /// The flag changes only when a row in the list's pool is showing the matched entity.
        /// </summary>
        public void SelectOrRemoveEpisode(RescrapEpisodeEntity entity)
        {
            if (entity == null)
            {
                return;
            }

            // GET EPISODE DATA
            var targetEpisode = _episodes.Where(k => k.Name == entity.Name && k.Number == entity.Number && k.SeasonNumber == entity.SeasonNumber).FirstOrDefault();
            if (targetEpisode == null)
            {
                Debug.LogError("Target episode is missing while trying to select it");
                return;
            }

            // GET ASSOCIATED COMPONENT
            var episodeComponent = (RescrapTvShowEpisodeButtonComponent)_scrollListEpisodes.GetPool().Where(k => k.Model == targetEpisode).FirstOrDefault();
            // Without a pooled row showing this entity, the call returns before the flag changes.
            if(episodeComponent == null)
            {
                return;
            }

            // SELECT / REMOVE
            if (targetEpisode.Selected)
            {
                episodeComponent.DeactivateCheckmark();
            }
            else
            {
                episodeComponent.ActivateCheckmark();
            }
            // Flipped after the checkmark was set, so the two end up in agreement.
            targetEpisode.Selected = !targetEpisode.Selected;

            // Re-evaluates only the toggled episode's season.
            CheckIfSeasonMustBeChecked(_seasonsButtons.Where(k => k.GetSeasonNumber() == entity.SeasonNumber).FirstOrDefault());
        }
    }
}
