/*
 * Manages the application's open menus and the popups launched from them. The Menus list is what
 * the button methods edit, and the coroutines here switch collection, toggle children mode, set
 * the parental code, run the blind test picture game and look up subtitles. Button edits never
 * change a menu's Buttons array in place; they rebuild a list and assign a new array. Most flows
 * start with a public method that calls StartCoroutine on a matching IEnumerator. That coroutine
 * loads a popup view from an asset bundle, fills it and waits until it closes. _userCollections is
 * filled by SwapCollectionCoroutine from the auth result and read by UpdateCollectionAlias when
 * GoToCollection switches collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Business;
using Assets.Scripts.Components;
using Assets.Scripts.Components.Auth;
using Assets.Scripts.Components.Background;
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.OpenSubtitles;
using Assets.Scripts.Components.PinCode;
using Assets.Scripts.Components.PutInCache;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Components.TaskList;
using Assets.Scripts.Components.VirtualRemote;
using Assets.Scripts.Framework;
using Assets.Scripts.Helpers;
using Assets.Scripts.Helpers.PathHelpers;
using Assets.Scripts.Models.Popups;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;
using Assets.Scripts.Components.UI;
using Button = Renvetec.Api.Common.Button;
using Assets.Scripts.Components.Game;

namespace Assets.Scripts.Controllers.Applications
{
    public partial class ZappitiController : AbstractApplicationController
    {

        #region Public members

        /// <summary>
        /// Open menus in order. LaunchBlindTestPictureCoroutine treats the last entry as the
        /// current menu. GetMenu and GetActiveMenusGuid look only at MenuComponent entries, while
        /// CloseSynopsis removes synopsis components from the same list.
        /// </summary>
        public readonly List<AbstractMenuComponent> Menus = new List<AbstractMenuComponent>();


        #endregion

        #region Public methods

        /// <summary>
        /// Inserts a button into a menu by rebuilding its Buttons array. A negative indexInList
        /// appends. In the Episodes menu, indexInList is read as an episode number; in any other
        /// menu it is a list position.
        /// </summary>
        public void AddButton(Button selected, MenuComponent menu, int indexInList)
        {
            if (menu != null)
            {
                // The edit works on a copy, and the result is written back as a new array at the
                // end.
                var buttons = menu.Menu.Buttons.ToList();

                if (indexInList < 0)
                {
                    buttons.Add(selected);
                }
                else if (menu.Menu.Code == MenuCode.Episodes)
                {
                    // Sorts a copy by the number after the 'x' in Episode, so "2x05" gives 5.
                    // Values that are not in season-x-episode form sort first as -1.
                    var orderedButton = buttons.OrderBy(x =>
                    {
                        var episode = x.Episode.Split('x');
                        var episodeValue = -1;
                        return (episode.Length == 2 && Int32.TryParse(episode[1], out episodeValue)) ? episodeValue : -1;
                    }).ToList();

                    // Finds the first episode in the sorted copy whose number is strictly greater
                    // than indexInList. For example, with episodes 1x03, 1x04 and 1x07 and
                    // indexInList 5, the match is 1x07 at index 2.
                    int index = orderedButton.FindIndex(k =>
                    {
                        var episode = k.Episode.Split('x');
                        var episodeValue = -1;
                        return (episode.Length == 2 && Int32.TryParse(episode[1], out episodeValue) && episodeValue > indexInList);
                    });

                    // No later episode exists, so the button goes at the end.
                    if (index < 0)
                    {
                        buttons.Add(selected);
                    }
                    else
                    {
                        buttons.Insert(index, selected);
                    }
                }
                else
                {
                    // In non-episode menus indexInList must not exceed the list length, or
                    // List.Insert throws.
                    buttons.Insert(indexInList, selected);
                }

                menu.Menu.Buttons = buttons.ToArray();
            }
        }

        /// <summary>
        /// Removes every button with the selected Id from the menu identified by menuId. Returns
        /// false when the menu is unknown, has no buttons, or holds no matching button.
        /// </summary>
        public bool DeleteButton(Button selected, Guid menuId)
        {
            var menuComponent = GetMenu(menuId);
            if (menuComponent == null)
            {
                return false;
            }

            if (menuComponent.Menu.Buttons == null || !menuComponent.Menu.Buttons.Any())
            {
                return false;
            }
            // Comparing lengths tells whether the filter dropped anything. For example, 5 buttons
            // with one match leave 4, so the method returns true.
            int initialLength = menuComponent.Menu.Buttons.Length;
            menuComponent.Menu.Buttons = menuComponent.Menu.Buttons.Where(button => button.Id != selected.Id).ToArray();
            return initialLength > menuComponent.Menu.Buttons.Length;
        }

        /// <summary>
        /// Refreshes a button's display and moves it within its menu. It uses the same position
        /// rules as AddButton, except that episodes match on a number greater than or equal to
        /// indexInList. Nothing happens when the menu is null or no button has the selected Id.
        /// </summary>
        public void UpdateButton(Button selected, MenuComponent menu, int indexInList)
        {
            if (menu == null)
            {
                return;
            }

            // The visual refresh happens before the array is rebuilt, and regardless of whether
            // the button is then found.
            menu.RefreshButton(selected);
            var buttons = menu.Menu.Buttons.ToList();

            // The loop walks the original array while editing the copy, so index i still points at
            // the matched button when RemoveAt runs. Only the first match is handled, because the
            // method returns right after.
            for (var i = 0; i < menu.Menu.Buttons.Length; i++)
            {
                if (menu.Menu.Buttons[i].Id == selected.Id)
                {
                    buttons.RemoveAt(i);

                    if (indexInList < 0)
                    {
                        buttons.Add(selected);
                    }
                    else if (menu.Menu.Code == MenuCode.Episodes)
                    {
                        // This copy is ordered by the raw Episode string, not by the parsed number
                        // used in AddButton.
                        var orderedButton = buttons.OrderBy(x => x.Episode).ToList();
                        // The button takes the place of the first episode numbered at least
                        // indexInList; when there is none, it is appended.
                        int index = orderedButton.FindIndex(k =>
                        {
                            var episode = k.Episode.Split('x');
                            var episodeValue = -1;
                            return (episode.Length == 2 && Int32.TryParse(episode[1], out episodeValue) && episodeValue >= indexInList);
                        });

                        if (index < 0)
                        {
                            buttons.Add(selected);
                        }
                        else
                        {
                            buttons.Insert(index, selected);
                        }
                    }
                    else
                    {
                        buttons.Insert(indexInList, selected);
                    }

                    // The rebuilt array replaces the old one only when a match was found.
                    menu.Menu.Buttons = buttons.ToArray();
                    return;
                }
            }
        }

        /// <summary>
        /// Linear search of Menus for the MenuComponent whose menu Id equals menuId; returns null
        /// when none matches.
        /// </summary>
        private MenuComponent GetMenu(Guid menuId)
        {
            for (int i = 0; i < Menus.Count; i++)
            {
                var menu = Menus[i] as MenuComponent;
                if (menu != null && menu.Menu.Id == menuId)
                {
                    return menu;
                }
            }
            return null;
        }

        /// <summary>
        /// Collects the Ids of all MenuComponent entries in Menus order, skipping other menu
        /// component types.
        /// </summary>
        public Guid[] GetActiveMenusGuid()
        {
            var menus = new List<Guid>();
            for (int i = 0; i < Menus.Count; i++)
            {
                var menu = Menus[i] as MenuComponent;
                if (menu != null)
                {
                    menus.Add(menu.Menu.Id);
                }
            }
            return menus.ToArray();
        }

        /// <summary>
        /// Clears the previous entries of the collection popup before the coroutine fills it again.
        /// </summary>
        public void SwapCollection()
        {
            SwitchCollectionPopup.Clear();
            StartCoroutine(SwapCollectionCoroutine());
        }

        /// <summary>
        /// Shows a loading overlay, authenticates with the stored email and auth key, then fills
        /// and shows the collection picker from the returned collections. If the overlay view fails
        /// to load, the coroutine ends before authenticating.
        /// </summary>
        public IEnumerator SwapCollectionCoroutine()
        {
            LoadingOverlayComponent overlay = null;
            yield return StartCoroutine(
                Prefabs.Instance.InstanciateAssetBundleView<LoadingOverlayComponent>("ContextualViews/PopupWindows/LoadingOverlay", Canvas, result => overlay = result));
            if (overlay == null)
            {
                yield break;
            }

            // Kept in a field so the finally block can destroy the same overlay.
            _overlay = overlay;

            AuthResult auth = null;

            yield return StartCoroutine(ZappitiClient.Auth(
                ZappitiBusiness.Instance.Configuration.Email, ZappitiBusiness.Instance.Configuration.AuthKey, result => auth = result));

            //This try finally block is here because we want the ability to end the sequence even if something fails along the way.
            try
            {

                // A failed or incomplete auth ends the coroutine inside the try, so the overlay is
                // still removed and no popup appears.
                if (auth == null || auth.Products == null || auth.ErrorCode != ErrorCode.Success)
                {
                    yield break;
                }

                // Both the popup source and _userCollections are keyed by collection name.
                // Dictionary.Add throws on a repeated name, and the finally block still destroys
                // the overlay in that case.
                var dict = new Dictionary<string, Components.Auth.Collection>();
                if (auth.CollectionInfos != null && auth.CollectionInfos.Length > 0)
                {
                    // Cleared only when the auth result carries collections, so an empty result
                    // keeps the previous aliases.
                    _userCollections.Clear();
                    foreach (var collection in auth.CollectionInfos)
                    {
                        dict.Add(collection.Collection, Components.Auth.Collection.From(collection));
                        _userCollections.Add(collection.Collection, Components.Auth.Collection.From(collection));
                    }
                }

                SwitchCollectionPopup.ActionElements = new List<UiElement>
                {
                    new UiElement
                        {
                             Type = UiElementTypes.Header,
                             Caption = "SwitchCollection.Actions",
                        },
                    new UiElement
                        {
                             Caption = "SwitchCollection.ManageCollections",
                             Type = UiElementTypes.Button,
                             OnClickAction = GoToLogin,
                             IsVisible = () => { 
                                // The manage-collections action stays hidden in Hotel and Solution
                                // behaviour modes and is shown in every other mode. The check is
                                // re-run whenever the popup evaluates visibility.
                                var behaviour = ZappitiBusiness.Instance.CurrentBehaviour;
                                switch (behaviour) {
                                    case RenvetecBehaviourModeEnum.Hotel:
                                    case RenvetecBehaviourModeEnum.Solution:
                                        return false;
                                    default:
                                        return true;
                                }
                            }
                        }
                };

                SwitchCollectionPopup.Fill(dict, "Connect.Collection");
                // Pre-selects the collection currently in use.
                SwitchCollectionPopup.SetSelectedKey(ZappitiBusiness.Instance.Collection);
                SwitchCollectionPopup.Show();
            }
            finally
            {
                Destroy(_overlay.gameObject);
            }
        }

        /// <summary>
        /// Switches to another collection. It resets the offline and forced server-selection flags,
        /// records the collection and its alias, saves the configuration and then instantiates the
        /// media center controller. Choosing the current collection does nothing.
        /// </summary>
        private void GoToCollection(string collection)
        {
            if (ZappitiBusiness.Instance.Collection == collection)
            {
                return;
            }

            ZappitiBusiness.Instance.Configuration.IsOffline = false;
            ZappitiBusiness.Instance.Configuration.ForceSelectServer = false;

            ZappitiBusiness.Instance.Configuration.LastCollectionUsed = collection;

            UpdateCollectionAlias(collection);

            // Saving comes after the alias update so the stored configuration holds both the
            // collection and its alias.
            ZappitiBusiness.Instance.SaveConfiguration();

            RootController.Instance.InstanciateRenvetecMediaCenterController();
        }

        /// <summary>
        /// Copies the alias of a collection known from the last SwapCollectionCoroutine run. For an
        /// unknown name, the previously stored alias is left unchanged.
        /// </summary>
        private void UpdateCollectionAlias(string collectionInput)
        {
            if (_userCollections.ContainsKey(collectionInput))
            {
                ZappitiBusiness.Instance.Configuration.LastCollectionUsedAlias =
                    _userCollections[collectionInput].Alias;
            }
        }


        public void SwitchChildrenMode(bool enable)
        {
            StartCoroutine(SwitchChildrenModeCoroutine(enable));
        }

        /// <summary>
        /// Turns children mode on directly. Turning it off needs the parental PIN, or a new code
        /// when none is configured yet. The home menu is shown afterwards, except when code
        /// registration runs or the PIN view fails to load.
        /// </summary>
        public IEnumerator SwitchChildrenModeCoroutine(bool enable)
        {
            // An active showcase is asked to reload first, since the visible content may change
            // with parental control.
            if (ShowcaseMenuComponent.IsShowcaseActive())
            {
                ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }

            if (enable)
            {
                ZappitiBusiness.Instance.ActiveParentalControl(true);
            }
            else
            {
                if (!ZappitiBusiness.Instance.IsParentalControlConfigured)
                {
                    // With no code configured, the user is asked to create one. Parental control
                    // then stays active only if a code now exists, and the coroutine returns
                    // without going home.
                    yield return StartCoroutine(RegisterParentalCodeCoroutine());

                    ZappitiBusiness.Instance.ActiveParentalControl(ZappitiBusiness.Instance.IsParentalControlConfigured);
                    yield break;
                }

                SimpleFlexiblePinCodeComponent pin = null;

                yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexiblePinCodeComponent>(
                    "ContextualViews/PopupWindows/SimpleFlexiblePinCodeView", RootController.Instance.CurrentApplication.Canvas, result => pin = result));

                if (pin == null)
                {
                    yield break;
                }

                // Choosing the "connect as child" answer or closing the popup leaves parental
                // control on. Only a code accepted by CheckParentalCode turns it off. A wrong code
                // resets the popup with an error message and keeps waiting.
                pin.Init(new[]
                {
                    new SimpleFlexibleAnswerModel {
                        AnswerValue = "ParentalControl.ConnectAsChild",
                        DestroyOnSelect = true
                    }
                }, "ParentalControl.EnterPin", "ParentalControl.UnlockParentalControlDisclaimer", () =>
                    {
                        pin.DestroyThis();
                    }, (result) =>
                    {
                        if (ZappitiBusiness.Instance.CheckParentalCode(result))
                        {
                            ZappitiBusiness.Instance.ActiveParentalControl(false);
                            pin.DestroyThis();
                        }
                        else
                        {
                            pin.Reset("ParentalControl.WrongCode");
                        }
                    });

                // Waits until one of the callbacks above destroys the popup before going to the
                // home menu.
                yield return RootController.Instance.StartCoroutine(pin.WaitForClose());
            }

            GoToHomeMenu();
        }

        public void RegisterParentalCode()
        {
            StartCoroutine(RegisterParentalCodeCoroutine());
        } 

        /// <summary>
        /// Opens the PIN view in setup mode. Both the cancel answer and the close callback clear
        /// the parental code with SetParentalCode(null), and a completed code is handled by the
        /// view's own OnCodeComplete.
        /// </summary>
        public IEnumerator RegisterParentalCodeCoroutine()
        {
            SimpleFlexiblePinCodeComponent pin = null;

            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleFlexiblePinCodeComponent>(
                    "ContextualViews/PopupWindows/SimpleFlexiblePinCodeView", RootController.Instance.CurrentApplication.Canvas, result => pin = result));

            if (pin == null)
            {
                yield break;
            }

            pin.Init(new[]
            {
                new SimpleFlexibleAnswerModel {
                    AnswerValue = "Button.Cancel",
                    OnSelected = () => {
                        ZappitiBusiness.Instance.SetParentalCode(null);
                    },
                    DestroyOnSelect = true
                }
            }, "ParentalControl.SetupParentalCode", "ParentalControl.SetupParentalCodeDisclaimer", () =>
            {
                ZappitiBusiness.Instance.SetParentalCode(null);
                pin.DestroyThis();
            }, pin.OnCodeComplete);

            // Returns only after the popup has closed, so callers can read
            // IsParentalControlConfigured right after this coroutine.
            yield return RootController.Instance.StartCoroutine(pin.WaitForClose());
        }


        /// <summary>
        /// Acts only on a synopsis that is in Menus. It destroys the synopsis object, drops it from
        /// the list and then asks RootController to unload unused assets.
        /// </summary>
        public void CloseSynopsis(SynopsisComponent synoToDestroy)
        {
            if (Menus.Contains(synoToDestroy))
            {
                Destroy(synoToDestroy.gameObject);
                Menus.Remove(synoToDestroy);

                RootController.Instance.UnloadUnusedAssets();
            }
        }

        #endregion

        /// <summary>
        /// Returns the position of the menu whose GameObject is target, or -1. Null entries are
        /// skipped but still counted, so a target in the third slot gives 2 even when the first
        /// slot is null.
        /// </summary>
        public int GetMenuIndex(GameObject target)
        {
            var counter = 0;
            foreach (var menu in Menus)
            {
                if (menu != null && menu.gameObject == target)
                {
                    return counter;
                }
                counter++;
            }
            return -1;
        }

        public void ShowVirtualRemote()
        {
            VirtualRemote.HideOrShow(false);
        }

        /// <summary>
        /// Cancels the client's internal scan first, then waits for the server-side cancel, and
        /// only then asks the task notificator, if one exists, to refresh.
        /// </summary>
        public IEnumerator CancelScasTask()
        {
            ClientTasksController.Instance.CancelInternalScanIfNecessary();
            yield return StartCoroutine(ZappitiClient.CancelScasTask());
            TaskNotificatorComponent.Instance?.AskToRefresh();
        }

        public void LaunchBlindTestPicture()
        {
            StartCoroutine(LaunchBlindTestPictureCoroutine());
        }

        /// <summary>
        /// Fades out the current menu, runs the blind test picture view on CanvasGrid, and after it
        /// closes resets the background materials and fades the menu back in. Menus.Last() throws
        /// when Menus is empty.
        /// </summary>
        private IEnumerator LaunchBlindTestPictureCoroutine()
        {
            var currentMenu = Menus.Last();
            currentMenu.FadeOut();
            BlindTestPictureComponent blindTestPictureComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<BlindTestPictureComponent>(
                "ContextualViews/Games/BlindTestPictureView", CanvasGrid, result => blindTestPictureComponent = result));

            // When the game view fails to load, the coroutine ends without calling FadeIn.
            if (blindTestPictureComponent == null)
            {
                yield break;
            }
            yield return blindTestPictureComponent.WaitForClose();
            BackgroundManager.ResetMaterials();

            currentMenu.FadeIn();
        }

        /// <summary>
        /// Returns true only when a navigation controller exists, it has an active view and that
        /// view carries a SynopsisComponent. Any missing link yields false through the
        /// null-conditional chain.
        /// </summary>
        public bool IsSynopsisOpened()
        {
            if (NavigationController.Instance?.CurrentActiveView?.GetComponent<SynopsisComponent>() == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up OpenSubtitles subtitles for a movie or episode button in the interface language
        /// and English. It then shows a popup listing, for each language, the most downloaded file.
        /// The using block disposes the LoadingItem on every exit, including each yield break.
        /// </summary>
        public IEnumerator GetSubtitleCoroutine(Button button)
        {
            using (var loadingItem = new LoadingItem())
            {
                if (button == null)
                {
                    yield break;
                }

                NotifierHelper.Show(string.Format(LocalizationComponent.TranslateText("Messages.StartGetSubtitle"), button.Text), NotificationType.Information);

                SubtitleResult getElementSubtitle = null;
                var collectionDate = ZappitiBusiness.Instance.Configuration.GetCollectionDate(ZappitiBusiness.Instance.Collection);
                // An empty subtitle language for the current collection is set to "eng" on the
                // stored collection data.
                if (string.IsNullOrEmpty(collectionDate.SubtitleLanguage))
                {
                    collectionDate.SubtitleLanguage = "eng";
                }

                // The interface language code is read from the language dictionary of the
                // interface culture, under the "Language" key and "ISO639".
                var interfaceLanguage = LanguageDictionary.GetDictionary(new CultureInfo(ZappitiBusiness.Instance.Settings.InterfaceLanguage)).Translate("Language", "ISO639");
                ZappitiBusiness.Instance.Configuration.SetSubtitleLanguagesComparer(interfaceLanguage, ZappitiBusiness.Instance.Settings.InterfaceLanguage);
                ZappitiBusiness.Instance.Configuration.SetSubtitleLanguagesComparer("eng", "en-US");

                // Languages are searched in this order: interface language first, then English.
                // For example, an interface code of "fre" gives ["fre", "eng"], while "eng" gives
                // only ["eng"].
                var languages = new List<string>();
                if (!languages.Contains(interfaceLanguage))
                {
                    languages.Add(interfaceLanguage);
                }
                if (!languages.Contains("eng"))
                {
                    languages.Add("eng");
                }

                ItemType itemType;
                // ItemType is parsed from the ButtonType name, so a button type with no ItemType
                // of the same name stops the lookup.
                if (!System.Enum.TryParse(button.Type.ToString(), out itemType))
                {
                    yield break;
                }

                yield return StartCoroutine(ZappitiClient.GetElementSubtitle(button.Id, itemType, subtitleResult => getElementSubtitle = subtitleResult));

                if (getElementSubtitle == null)
                {
                    yield break;
                }

                var databasePath = getElementSubtitle.Path;
                var subtitlesInfos = new SubtitlesInfo[0];
                var availableLanguages = new Dictionary<string, object>();
                var openSubtitltesDownload = new OpenSubtitlesScraper();

                GetIdsFromItemIdResult idsResult = null;
                yield return ZappitiClient.GetIdsFromItemId(button.Id, itemType, ids => idsResult = ids);

                if (idsResult == null || idsResult.ErrorCode != ErrorCode.Success)
                {
                    yield break;
                }

                // The OpenSubtitles query runs on a separate thread, and the coroutine waits for
                // it to finish. Movies are searched by IMDb id alone. Episodes also pass the
                // series name and the season and episode split from Position, so "3x12" gives "3"
                // and "12". Any other button type leaves subtitlesInfos as the empty array.
                var threadedMethod = new ThreadedMethod(() =>
                {
                    switch (button.Type)
                    {
                        case ButtonType.Movie:
                            subtitlesInfos = openSubtitltesDownload.GetAvailableLanguage(idsResult.ImdbId, languages.ToArray(), ItemType.Movie, null, null, null);
                            return;
                        case ButtonType.Episode:
                            var position = new Regex("x").Split(getElementSubtitle.Position);
                            var season = position[0];
                            var episode = position[1];
                            subtitlesInfos = openSubtitltesDownload.GetAvailableLanguage(idsResult.ImdbId, languages.ToArray(), ItemType.Episode, getElementSubtitle.Name, season, episode);
                            return;
                    }
                }, null);

                yield return StartCoroutine(threadedMethod.WaitThreadOver());

                // The explicit Dispose ends the loading indicator before the using block would,
                // right after the "no subtitle" notice.
                if (subtitlesInfos == null || subtitlesInfos.Length == 0)
                {
                    NotifierHelper.Show(LocalizationComponent.TranslateText("Messages.NoSubtitleAvailable"), NotificationType.Information);
                    loadingItem.Dispose();
                    yield break;
                }

                // The most downloaded files come first, and a non-numeric download count counts as
                // 0.
                subtitlesInfos = subtitlesInfos.OrderByDescending(x =>
                {
                    int downloads;
                    return int.TryParse(x.SubDownloadsCnt, out downloads) ? downloads : 0;
                }).ToArray();

                // For each language, only the first, most downloaded file is kept. The popup key
                // is the subtitle file id and the shown value is the language name. A language
                // with no result is left out.
                foreach (var language in languages)
                {
                    var subtitle = subtitlesInfos.Where(x => language == x.SubLanguageID).FirstOrDefault();
                    if (subtitle != null)
                    {
                        availableLanguages.Add(subtitle.IDSubtitleFile, subtitle.LanguageName);
                    }
                }

                var popup = new Popup();
                popup.Fill(availableLanguages, LocalizationComponent.TranslateText("Subtitles.LanguageAvailable"));
                popup.Show(Canvas.gameObject, true);
                // The chosen file id is read from popup.SelectedKey when the selection changes and
                // passed to OnLangChoosenCoroutine with the sorted results.
                popup.SelectedValueChanged += selected =>
                {
                    StartCoroutine(OnLangChoosenCoroutine(button, subtitlesInfos, collectionDate, databasePath, popup.SelectedKey));
                };
            }
        }

        #region Private members

        /// <summary>
        /// Static, so this lock object is shared by every controller instance.
        /// </summary>
        private static readonly object Lock = new object();

        /// <summary>
        /// Created once per controller by PathHelperFactory.
        /// </summary>
        private readonly AbstractPathHelper _pathHelper = PathHelperFactory.Create();
        private readonly object _lockBuffer = new object();
        private readonly object _lockBufferFile = new object();
        private readonly object _lockScan = new object();
        private readonly int _maxLenghtCategoryTitle = 15;

        #endregion
    }
}
