/*
 * Runs one text search across five categories (movies, shows, episodes, actors, directors) and
 * turns the hits into a tree of menus. Reload starts LoadSearch, which closes old search menus,
 * empties the result maps, shows a loading overlay and awaits each category search in turn through
 * the API client. Each hit passes through AddToSearchResult, which files items under one guid per
 * category and, for actors and directors, under a further guid per person, so _keyToGuid and
 * _results carry the state from the searches to the menus. After the searches a root menu with
 * five category tiles is built and the overlay is removed, and LoadSearchResultChild later opens
 * the buttons stored under a tile's guid.
 */
namespace Assets.Scripts.Components
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using Assets.Scripts.Business;
  using Assets.Scripts.Components.Menu;
  using Assets.Scripts.Components.PutInCache;
  using Assets.Scripts.Components.Search;
  using Assets.Scripts.Controllers.Applications;
  using Assets.Scripts.Helpers;
  using Assets.Scripts.Models;
  using Renvetec.Api.Common;
  using Renvetec.Api.Common.Results;
  using UnityEngine;

  public class SearchMenuComponent : MonoBehaviour
  {
    /// <summary>
    /// Text sent to every category search; when it is null or empty no search runs and every tile
    /// shows a count of zero.
    /// </summary>
    public string searchValue;

    /// <summary>
    /// True from the moment the overlay exists until the root menu is built; Reload and LoadSearch
    /// check it to avoid a second search.
    /// </summary>
    private bool _isLoading;
    protected MenuSettings _menuSettings;
    /// <summary>
    /// Maps a category key such as "Movie", or a person key such as "&lt;name&gt;_actor", to the
    /// guid its buttons are stored under.
    /// </summary>
    private Dictionary<string, Guid> _keyToGuid;
    /// <summary>
    /// Holds both category entries and person entries, keyed by the guids from _keyToGuid.
    /// </summary>
    private Dictionary<Guid, SearchCategorieResult> _results;
    /// <summary>
    /// Holds the last menu model built, whether root or result menu.
    /// </summary>
    private Renvetec.Api.Common.Menu _menu;
    private LoadingOverlayComponent _loadingOverlay;

    private void Start()
    {
      // _menuSettings stays null when no theme settings are loaded, or when no entry has the
      // SearchResult code. LoadSearchMenu then opens the scrolling menu.
      if (ZappitiBusiness.Instance.ThemeSettings != null)
        _menuSettings = ZappitiBusiness.Instance.ThemeSettings.MenuSettings.SingleOrDefault(k => k.MenuCode == MenuCode.SearchResult);
    }

    public void Reload()
    {
      // A search still loading keeps its overlay and results, so no second one is started.
      if (_isLoading)
        return;

      StartCoroutine(ReloadCoroutine());
      // By now the coroutine has already run up to its first yield, so any earlier search menu has
      // been closed.
      ZappitiController.Instance.FadeOutLastMenu();
    }


    public IEnumerator ReloadCoroutine()
    {
      yield return StartCoroutine(LoadSearch());
    }

    public IEnumerator LoadSearch()
    {
      CloseCurrentSearch();
      // Results are cleared before the loading check, so a new search starts from empty ones.
      _results = new Dictionary<Guid, SearchCategorieResult>();
      _keyToGuid = new Dictionary<string, Guid>();

      // When a search is already loading, no new search runs and the root is built from the
      // just-emptied maps.
      if (!_isLoading)
      {
        // Display loading popup
        LoadingOverlayComponent overlay = null;

        yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView("ContextualViews/PopupWindows/LoadingOverlay", ZappitiController.Instance.CanvasContextual, (LoadingOverlayComponent result) =>
        {
          overlay = result;
        }));

        // Without an overlay the loading flag stays false and no root menu is built, so a later
        // Reload can try again.
        if (overlay == null)
          yield break;

        _loadingOverlay = overlay;
        // Set only after the overlay exists, since the root step destroys that overlay when it
        // clears the flag.
        _isLoading = true;
        _loadingOverlay.Disclaimer.text = LocalizationComponent.TranslateText("Search.DigIntoMovies");
        // Each category search is awaited before the next starts, so hits are added in the order
        // movie, show, episode, actor, director.
        yield return StartCoroutine(SearchCoroutine(SearchType.Movie));

        _loadingOverlay.Disclaimer.text = LocalizationComponent.TranslateText("Search.DigIntoTvshows");
        yield return StartCoroutine(SearchCoroutine(SearchType.Show));
        yield return StartCoroutine(SearchCoroutine(SearchType.Episode));

        _loadingOverlay.Disclaimer.text = LocalizationComponent.TranslateText("Search.DigIntoActorsDirectors");
        yield return StartCoroutine(SearchCoroutine(SearchType.Actor));
        yield return StartCoroutine(SearchCoroutine(SearchType.Director));
      }

      yield return StartCoroutine(InstanciateSearchResultsRoot());
    }


    private IEnumerator SearchCoroutine(SearchType type)
    {
      if (string.IsNullOrEmpty(searchValue))
        yield break;

      SearchResult searchResult = null;

      yield return StartCoroutine(ZappitiClient.Search(searchValue, type, (SearchResult result) =>
      {
        searchResult = result;
      }));

      // A failed, empty or missing response leaves that category without an entry, and the root
      // then shows it with a zero count.
      if (searchResult == null || searchResult.ErrorCode != ErrorCode.Success || searchResult.Items == null || !searchResult.Items.Any())
        yield break;

      foreach (SearchObject so in searchResult.Items)
        this.AddToSearchResult(type.ToString(), so, type);
    }

    private IEnumerator InstanciateSearchResultsRoot()
    {
      // Slot i holds the tile for GetTypeFromIndex(i), so the tiles always come in the same order.
      var buttons = new Button[5];

      for (int i = 0; i < 5; i++)
      {
        // Person entries share the Actor or Director type but have IsPersonResult true, so only a
        // category entry fills the slot; a missing category gets a placeholder with no buttons and
        // Guid.Empty.
        var res = this._results.Values.FirstOrDefault(result => result.Type == this.GetTypeFromIndex(i)) ?? new SearchCategorieResult
        {
          Buttons = new List<Button>(),
          IsPersonResult = false,
          Type = this.GetTypeFromIndex(i),
          id = Guid.Empty
        };

        if (!res.IsPersonResult)
        {
          string currText = null;
          switch (res.Type)
          {
            case SearchType.Movie:
              // The count goes into the translated text, so a movie category with 12 items shows
              // that text with 12 in place of its placeholder.
              currText = String.Format(LocalizationComponent.TranslateText("Search.ResultMovies"), res.Buttons.Count);
              break;
            case SearchType.Show:
              currText = String.Format(LocalizationComponent.TranslateText("Search.ResultTvShow"), res.Buttons.Count);
              break;
            case SearchType.Episode:
              currText = String.Format(LocalizationComponent.TranslateText("Search.ResultEpisodes"), res.Buttons.Count);
              break;
            case SearchType.Actor:
              currText = String.Format(LocalizationComponent.TranslateText("Search.ResultActor"), res.Buttons.Count);
              break;
            case SearchType.Director:
              currText = String.Format(LocalizationComponent.TranslateText("Search.ResultDirector"), res.Buttons.Count);
              break;
          }

          string currIcon = null;
          // For actors and directors Buttons holds one button per person, so the count and the
          // random icon are per person rather than per title.
          var iconsButton = res.Buttons.Count > 0 ? res.Buttons[UnityEngine.Random.Range(0, res.Buttons.Count)] : null;
          if (iconsButton != null)
          {
            currIcon = iconsButton.Icon;
            // Only the movie tile asks the API for the chosen item's poster; if that request
            // fails, the button's own icon is kept.
            if (i == 0)
            {
              MediaResult iconsMedia = null;
              yield return StartCoroutine(ZappitiClient.GetMedia(iconsButton.Id, (MediaResult result) =>
              {
                iconsMedia = result;
              }));

              if (iconsMedia != null && iconsMedia.ErrorCode == ErrorCode.Success)
                currIcon = iconsMedia.MediaInfo.Poster;
            }
          }

          buttons[i] = new Button
          {
            Id = res.id,
            Text = currText,
            Type = res.Type == SearchType.Actor || res.Type == SearchType.Director ? ButtonType.PERSONS : ButtonType.MENU_CHILD,
            Icon = currIcon
          };
          currText = null;
          currIcon = null;
        }
      }

      // The flag is cleared and the overlay destroyed before the root menu is created, so Reload
      // works again once the tiles appear.
      this._isLoading = false;
      Destroy(this._loadingOverlay.gameObject);
      LoadRootMenu(Guid.NewGuid(), buttons.ToArray(), MenuCode.SearchRoot);
    }

    /// <summary>
    /// Maps the tile slot 0 to 4 onto a search type; any other index throws, and the root loop
    /// never passes one.
    /// </summary>
    private SearchType GetTypeFromIndex(int index)
    {
      switch (index)
      {
        case 0:
          return SearchType.Movie;
        case 1:
          return SearchType.Show;
        case 2:
          return SearchType.Episode;
        case 3:
          return SearchType.Actor;
        case 4:
          return SearchType.Director;
      }
      throw new Exception("index is invalid!");
    }

    /// <summary>
    /// Both button types open the buttons stored under the guid. A category guid gives its items,
    /// and a person guid gives that person's titles. The placeholder of a category with no hits
    /// (Guid.Empty) has no entry, so its tile opens nothing.
    /// </summary>
    public void LoadSearchResultChild(Guid guid, ButtonType type)
    {
      if (!_results.ContainsKey(guid))
        return;

      switch (type)
      {
        case ButtonType.MENU_CHILD:
          {
            // A result menu gets the guid of its entry as its menu id, so its buttons can be
            // matched back to _results.
            this.LoadSearchMenu(guid, _results[guid].Buttons.ToArray(), MenuCode.SearchResult);
            break;
          }

        case ButtonType.PERSONS:
          {
            this.LoadSearchMenu(guid, _results[guid].Buttons.ToArray(), MenuCode.SearchResult);
            break;
          }
      }
    }

    private void LoadSearchMenu(Guid guid, Button[] buttons, MenuCode code)
    {
      // The layout type "Page" selects the paged prefab. Any other value, or no settings, selects
      // the scrolling one, which reports missing settings itself.
      var newMenu = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab(_menuSettings?.MenuLayoutType == "Page" ? "Menu" : "ScrollMenu"), ZappitiController.Instance.MenusContainer).GetComponent<MenuComponent>();
      newMenu.gameObject.name = "SearchResults__" + Guid.NewGuid();

      _menu = new Renvetec.Api.Common.Menu
      {
        Id = guid,
        Buttons = buttons,
        Code = code,
      };

      newMenu.Menu = _menu;
      // The index is the list count before the add, so it equals the menu's position in
      // ZappitiController's list.
      newMenu.MenuIndex = ZappitiController.Instance.Menus.Count;
      ZappitiController.Instance.Menus.Add(newMenu);
      // The name includes a new guid, so each opened menu is registered under a distinct name.
      ZappitiController.Instance.InitSort(newMenu.gameObject.name, newMenu);
    }

    /// <summary>
    /// Same steps as LoadSearchMenu, but always uses the "SearchRoot" prefab, whatever the theme
    /// settings.
    /// </summary>
    private void LoadRootMenu(Guid guid, Button[] buttons, MenuCode code)
    {
      var newMenu = GUIHelper.Instanciate(GUIHelper.GetThemedPrefab("SearchRoot"), ZappitiController.Instance.MenusContainer).GetComponent<MenuComponent>();
      newMenu.gameObject.name = "SearchResults__" + Guid.NewGuid();

      _menu = new Renvetec.Api.Common.Menu
      {
        Id = guid,
        Buttons = buttons,
        Code = code,
      };

      newMenu.Menu = _menu;
      newMenu.MenuIndex = ZappitiController.Instance.Menus.Count;
      ZappitiController.Instance.Menus.Add(newMenu);
      ZappitiController.Instance.InitSort(newMenu.gameObject.name, newMenu);
    }

    private void AddToSearchResult(string key, SearchObject searchObj, SearchType type)
    {
      // Guids are created on first use, so repeated calls with one key reuse the same category
      // entry.
      if (!this._keyToGuid.ContainsKey(key))
      {
        this._keyToGuid.Add(key, Guid.NewGuid());
      }

      Guid guid = Guid.Empty;
      if (!this._keyToGuid.TryGetValue(key, out guid))
      {
        return;
      }

      if (!this._results.ContainsKey(guid))
      {
        this._results[guid] = new SearchCategorieResult
        {
          id = guid,
          Type = type,
          Buttons = new List<Button>(),
          IsPersonResult = false
        };
      }

      switch (type)
      {
        case SearchType.Actor:
          {
            // The suffix keeps an actor and a director with the same name in separate entries.
            string str = searchObj.key + "_actor";
            if (!this._keyToGuid.ContainsKey(str))
            {
              this._keyToGuid.Add(str, Guid.NewGuid());
            }

            Guid guid2 = Guid.Empty;
            if (!this._keyToGuid.TryGetValue(str, out guid2))
            {
              return;
            }

            if (!this._results.ContainsKey(guid2))
            {
              this._results[guid2] = new SearchCategorieResult
              {
                id = guid2,
                Type = type,
                Buttons = new List<Button>(),
                IsPersonResult = true
              };
            }

            // The actor category gets one button per search object, pointing at the person's guid;
            // an actor with three titles adds one button here and three to the person entry below.
            this._results[guid].Buttons.Add(this.SearchObjToButton(searchObj, guid2));

            // A person returned twice accumulates titles in one entry while the category gets a
            // second button with the same guid.
            foreach (SearchItem current in searchObj.values)
            {
              this._results[guid2].Buttons.Add(this.SearchItemToButton(current));
            }
            break;

          }

        case SearchType.Director:
          {
            string str2 = searchObj.key + "_director";
            if (!this._keyToGuid.ContainsKey(str2))
            {
              this._keyToGuid.Add(str2, Guid.NewGuid());
            }

            Guid guid3 = Guid.Empty;
            if (!this._keyToGuid.TryGetValue(str2, out guid3))
            {
              return;
            }

            if (!this._results.ContainsKey(guid3))
            {
              this._results[guid3] = new SearchCategorieResult
              {
                id = guid3,
                Type = type,
                Buttons = new List<Button>(),
                IsPersonResult = true
              };
            }

            this._results[guid].Buttons.Add(this.SearchObjToButton(searchObj, guid3));

            foreach (SearchItem current2 in searchObj.values)
            {
              this._results[guid3].Buttons.Add(this.SearchItemToButton(current2));
            }
            break;

          }

        case SearchType.Show:
        case SearchType.Movie:
        case SearchType.Episode:
          {
            // Non-person hits are flattened straight into the category, one button per item.
            foreach (SearchItem current3 in searchObj.values)
            {
              this._results[guid].Buttons.Add(this.SearchItemToButton(current3));
            }
            break;

          }
      }
    }

    private Button SearchObjToButton(SearchObject searchObj, Guid id)
    {
      // Unity's integer Random.Range excludes its upper bound, so the index stays within the
      // values; a null value gives a null icon.
      var value = searchObj.values[UnityEngine.Random.Range(0, searchObj.values.Length)];
      return new Button()
      {
        Id = id,
        Icon = value?.BackgroundHash,
        Text = searchObj.key,
        Type = ButtonType.MENU_CHILD
      };
    }

    private Button SearchItemToButton(SearchItem searchItem)
    {
      // Copies the item's id, display fields and soundtrack and background settings onto the
      // button used in result menus.
      return new Button()
      {
        Id = searchItem.Id,
        Icon = searchItem.BackgroundHash,
        Text = searchItem.Title,
        Type = searchItem.ButtonType,
        IsAllowedForChildren = searchItem.IsAllowedForChildren,
        PersonalSoundtrackId = searchItem.PersonalSoundtrackId,
        DefaultSoundtrackId = searchItem.DefaultSoundtrackId,
        LastTimeDefaultSoundtrackChecked = searchItem.LastTimeDefaultSoundtrackChecked,
        IsAnimatedBackgroundEnabled = searchItem.IsAnimatedBackgroundEnabled,
        AnimatedBackgroundId = searchItem.AnimatedBackgroundId,
        LastTimeAnimatedBackgroundChecked = searchItem.LastTimeAnimatedBackgroundChecked
      };
    }

    private void AddPersonToSearchResult(string actorName)
    {
    }

    private void CloseCurrentSearch()
    {
      // Clears any search menus left from a previous run before the new search fills the maps
      // again.
      ZappitiController.Instance.KillAnySearchMenu();
    }
  }
}
