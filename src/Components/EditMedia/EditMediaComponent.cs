/*
 * Runs the edit screen for one media record. SetMedia stores the caller's Media and builds a
 * working copy. Start then shows the file path, builds one row per visible option for the General
 * and Technical tabs, and opens the General tab. Each option object is bound to the working copy.
 * Clicking a row starts a coroutine that opens a popup, writes the popup's result through the
 * option's SetValue, re-enables scrolling and relabels the row. Cancel compares the copy with the
 * original. If any field differs, it saves and refreshes the synopsis, showcase and menu button;
 * otherwise it destroys the view. SetMedia must run before Start, because Start builds the options
 * around _editedMedia.
 */
using Assets.Scripts.Business;
using Assets.Scripts.Business.EditMediaOptions;
using Assets.Scripts.Components.Layout;
using Assets.Scripts.Components.Menu;
using Assets.Scripts.Components.NavigationHelpers;
using Assets.Scripts.Components.Popups;
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.Applications;
using Assets.Scripts.Framework;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Renvetec.Api.Common;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.EditMedia
{
    /// <summary>
    /// Arrow keys switch tabs, rows navigate vertically, and popups are chained by coroutines that
    /// each wait for their popup to close before updating the row.
    /// </summary>
    public class EditMediaComponent : MonoBehaviour
    {
        [SerializeField] private ViewComponent _altBodyView;
        [SerializeField] private CanvasGroup _body;
        [SerializeField] private CanvasGroup _altBody;
        [SerializeField] private Text _changesOnMediaText;
        /// <summary>
        /// Applied to the two tab images; the active tab gets _tabSelected and the other gets
        /// _tabUnselected.
        /// </summary>
        [SerializeField] private Color _tabUnselected;
        [SerializeField] private Color _tabSelected;
        [SerializeField] private Image _generalTab;
        [SerializeField] private Image _technicalTab;
        /// <summary>
        /// Every instantiated option row registers with this grid handler so it is placed in the
        /// layout.
        /// </summary>
        [SerializeField] private LayoutGridHandler _optionsHandler;
        [SerializeField] private Transform _viewPort;
        /// <summary>
        /// Parent transform of all option rows of both tabs; tab switching only toggles their
        /// active state.
        /// </summary>
        [SerializeField] private Transform _content;
        [SerializeField] private Text _mediaPathText;
        /// <summary>
        /// Disabled while any popup is open so the main list does not scroll underneath it, and
        /// re-enabled when the popup closes.
        /// </summary>
        [SerializeField] private MonoBehaviour[] _mainScrollbarComponents;
        /// <summary>
        /// Hidden as soon as Cancel starts so the exit cannot be triggered twice.
        /// </summary>
        [SerializeField] private UnityEngine.UI.Button _closeButton;

        /// <summary>
        /// The instance passed to SetMedia; the shown code only reads it, to compare against the
        /// edited copy.
        /// </summary>
        private Media _originalMedia;
        /// <summary>
        /// Working copy that every option object is constructed with; popups write into it and
        /// ValidateAction sends it to be saved.
        /// </summary>
        private Media _editedMedia;
        /// <summary>
        /// Current tab; Exiting stops Update from switching tabs once Cancel has begun.
        /// </summary>
        private EditMediaTab _editMediaTab;

        /// <summary>
        /// Maps each visible general option to its row; options that are not visible get no entry,
        /// so UpdateMediaOption cannot find them.
        /// </summary>
        private Dictionary<AbstractMediaOption, GameObject> _generalOptions;
        /// <summary>
        /// Same mapping for the Technical tab; the two dictionaries form separate navigation
        /// chains.
        /// </summary>
        private Dictionary<AbstractMediaOption, GameObject> _technicalOptions;

        /// <summary>
        /// The order matters: ShowGeneralContent reads both dictionaries, so InitAllOptions has to
        /// fill them first.
        /// </summary>
        void Start()
        {
            DisplayFilePath();
            InitAllOptions();
            ShowGeneralContent();
        }

        /// <summary>
        /// Keyboard input is handled only while this view is the navigation controller's active
        /// view, and never after Cancel.
        /// </summary>
        void Update()
        {
            if (NavigationController.Instance.CurrentActiveView != GetComponent<ViewComponent>())
                return;

            if (_editMediaTab == EditMediaTab.Exiting)
                return;

            // Left only acts from Technical and Right only from General, so pressing an arrow
            // toward the tab already shown does nothing.
            if (Input.GetKeyDown(KeyCode.LeftArrow) && _editMediaTab == EditMediaTab.Technical)
            {
                ShowGeneralContent();
            }
            if (Input.GetKeyDown(KeyCode.RightArrow) && _editMediaTab == EditMediaTab.General)
            {
                ShowTechnicalContent();
            }
        }

        /// <summary>
        /// Activating a group calls InitOption on each row before showing it, so rows are
        /// re-initialised every time their tab is shown; deactivating just hides them.
        /// </summary>
        void SetActiveGroup(bool active, GameObject[] objects)
        {
            foreach (var obj in objects)
            {
                if (active)
                    obj.GetComponent<EditMediaOptionButton>().InitOption();

                obj.SetActive(active);
            }
        }

        #region Menu

        /// <summary>
        /// Builds a copy field by field. TechnicalInfo gets a new instance, so technical edits do
        /// not touch the original's object. Other reference fields such as the Actors and Directors
        /// arrays are the same instances in both objects.
        /// </summary>
        public void SetMedia(Media media)
        {
            _originalMedia = media;

            // _originalMedia.TechnicalInfo is dereferenced here, so a media without TechnicalInfo
            // throws a NullReferenceException.
            _editedMedia = new Media
            {
                Actors = _originalMedia.Actors,
                AdditionalItem = _originalMedia.AdditionalItem,
                Aired = _originalMedia.Aired,
                AlbumId = _originalMedia.AlbumId,
                AllowedForChildren = _originalMedia.AllowedForChildren,
                Background = _originalMedia.Background,
                Directors = _originalMedia.Directors,
                Episode = _originalMedia.Episode,
                Id = _originalMedia.Id,
                Path = _originalMedia.Path,
                Poster = _originalMedia.Poster,
                Rating100 = _originalMedia.Rating100,
                Season = _originalMedia.Season,
                SeenState = _originalMedia.SeenState,
                Synopsis = _originalMedia.Synopsis,
                TechnicalInfo = new TechnicalInfo
                {
                    AudioChannels = _originalMedia.TechnicalInfo.AudioChannels,
                    AudioCodec = _originalMedia.TechnicalInfo.AudioCodec,
                    AudioFormatProfile = _originalMedia.TechnicalInfo.AudioFormatProfile,
                    AudioLanguages = _originalMedia.TechnicalInfo.AudioLanguages,
                    Container = _originalMedia.TechnicalInfo.Container,
                    HDR = _originalMedia.TechnicalInfo.HDR,
                    Height = _originalMedia.TechnicalInfo.Height,
                    Runtime = _originalMedia.TechnicalInfo.Runtime,
                    ScanType = _originalMedia.TechnicalInfo.ScanType,
                    Subtitles = _originalMedia.TechnicalInfo.Subtitles,
                    TechnicalInfoType = _originalMedia.TechnicalInfo.TechnicalInfoType,
                    VideoAspectRatio = _originalMedia.TechnicalInfo.VideoAspectRatio,
                    VideoCodec = _originalMedia.TechnicalInfo.VideoCodec,
                    VideoColorDepth = _originalMedia.TechnicalInfo.VideoColorDepth,
                    VideoDefinition = _originalMedia.TechnicalInfo.VideoDefinition,
                    VideoFramerate = _originalMedia.TechnicalInfo.VideoFramerate,
                    Width = _originalMedia.TechnicalInfo.Width,
                },
                Title = _originalMedia.Title,
                TrueTechnicalInfo = _originalMedia.TrueTechnicalInfo,
                TvShowName = _originalMedia.TvShowName,
                Type = _originalMedia.Type
            };
        }

        /// <summary>
        /// Shows the general rows, hides the technical ones, colours the tabs and gives focus to
        /// the first general row.
        /// </summary>
        public void ShowGeneralContent()
        {
            _editMediaTab = EditMediaTab.General;
            SetActiveGroup(true, _generalOptions.Values.ToArray());
            SetActiveGroup(false, _technicalOptions.Values.ToArray());
            _generalTab.color = _tabSelected;
            _technicalTab.color = _tabUnselected;
            SelectOption();
        }

        /// <summary>
        /// Mirror of ShowGeneralContent for the Technical tab; focus moves to the first technical
        /// row.
        /// </summary>
        public void ShowTechnicalContent()
        {
            _editMediaTab = EditMediaTab.Technical;
            SetActiveGroup(false, _generalOptions.Values.ToArray());
            SetActiveGroup(true, _technicalOptions.Values.ToArray());
            _generalTab.color = _tabUnselected;
            _technicalTab.color = _tabSelected;
            SelectOption();
        }

        /// <summary>
        /// Writes nothing when there is no media or no path, so the label keeps its prefab text.
        /// </summary>
        private void DisplayFilePath()
        {
            if (_editedMedia == null)
                return;
            if (string.IsNullOrEmpty(_editedMedia.Path))
                return;

            // A path that does not start with "<" is shown exactly as stored.
            if (!_editedMedia.Path.StartsWith("<"))
            {
                _mediaPathText.text = _editedMedia.Path;
                return;
            }

            // Splitting on '>' without empty entries turns "<X>dir/file.mkv" into "<X" and
            // "dir/file.mkv". The leading part is then replaced by the translated
            // "FolderSelect.Amovible" label, giving "<label>dir/file.mkv". Any other token count
            // leaves the label unchanged.
            string[] tokens = _editedMedia.Path.Split(new[] { '>' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length == 2)
                _mediaPathText.text = string.Format("<{0}>{1}", LocalizationComponent.TranslateText("FolderSelect.Amovible"), tokens[1]);
        }

        #endregion

        #region Options

        /// <summary>
        /// New dictionaries are created on each call, so rows from an earlier call would no longer
        /// be tracked.
        /// </summary>
        void InitAllOptions()
        {
            _generalOptions = new Dictionary<AbstractMediaOption, GameObject>();
            _technicalOptions = new Dictionary<AbstractMediaOption, GameObject>();

            InitOptions(GetGeneralOptions(), _generalOptions);
            InitOptions(GetTechnicalOptions(), _technicalOptions);
        }

        /// <summary>
        /// Builds one row per visible option and chains the rows vertically with explicit
        /// navigation. i counts only the rows created so far, so i &gt; 0 means optionsObjs.Last()
        /// is the previous row. For rows A, B and C the links end as A(up none, down B), B(up A,
        /// down C), C(up B, down none).
        /// </summary>
        void InitOptions(AbstractMediaOption[] options, Dictionary<AbstractMediaOption, GameObject> optionsObjs)
        {
            var basePath = "ContextualViews/EditMedia/EditMediaOption";
            var countMax = options.Length;
            var i = 0;

            foreach (var mediaOption in options)
            {
                // Invisible options get no row, no navigation link and no dictionary entry.
                if (!mediaOption.IsVisible)
                    continue;

                var view = Instantiate(Resources.Load(basePath), _content) as GameObject;

                var layoutGrid = view.GetComponent<LayoutGridElement>();
                layoutGrid.Handler = _optionsHandler;
                layoutGrid.RegisterToHandler();
                layoutGrid.Recalculate();

                var button = view.GetComponent<EditMediaOptionButton>();
                // The label format "<b>name</b> : value" is rebuilt the same way in
                // UpdateMediaOption after every edit.
                button.SetText("<b>" + LocalizationComponent.TranslateText(mediaOption.Name) + "</b> : " + mediaOption.DisplayValue);
                button.SetImage(mediaOption.Logo);
                // Left and right links are null, so in explicit mode only up and down move focus
                // between rows.
                button.navigation = new Navigation
                {
                    mode = Navigation.Mode.Explicit,
                    selectOnLeft = null,
                    selectOnRight = null,
                    selectOnDown = null,
                    selectOnUp = (i > 0) ? optionsObjs.Last().Value.GetComponent<EditMediaOptionButton>() : null
                };

                // Patches the previous row so that its down link points here while keeping the up
                // link it already had.
                if (i > 0 && i < countMax)
                {
                    var before = optionsObjs.Last().Value.GetComponent<EditMediaOptionButton>();
                    before.navigation = new Navigation
                    {
                        mode = Navigation.Mode.Explicit,
                        selectOnLeft = null,
                        selectOnRight = null,
                        selectOnUp = before.navigation.selectOnUp,
                        selectOnDown = button
                    };
                }

                // Each iteration's lambda captures its own mediaOption, so a click always opens
                // the popup for that row's option. A ButtonType missing from the switch makes the
                // click do nothing.
                button.OnClick += (n) =>
                {
                    switch (mediaOption.ButtonType)
                    {
                        case EditMediaOptionButtonType.InputFieldSingleLine:
                        case EditMediaOptionButtonType.InputFieldMultiLine:
                            // Single-line and multi-line fields both use the single-line namer.
                            // The current value serves as both placeholder and initial text, and
                            // becomes null if Value is not a string. Each submit stores the text
                            // and relabels the row.
                            StartCoroutine(ShowSimpleNamerCoroutine(mediaOption.Name, mediaOption.Value as string, mediaOption.Value as string, (z) => { mediaOption.SetValue(z); UpdateMediaOption(mediaOption); }));
                            break;
                        case EditMediaOptionButtonType.Choices:
                            StartCoroutine(ShowPopupWithChoices(mediaOption));
                            break;
                        case EditMediaOptionButtonType.DateField:
                            StartCoroutine(ShowDateSelect(mediaOption, _editedMedia));
                            break;
                        case EditMediaOptionButtonType.DurationField:
                            StartCoroutine(ShowDurationSelect(mediaOption, _editedMedia));
                            break;
                        case EditMediaOptionButtonType.NoteField:
                            StartCoroutine(ShowNoteSelect(mediaOption, _editedMedia));
                            break;
                        case EditMediaOptionButtonType.EditableList:
                        case EditMediaOptionButtonType.EditableListWithLanguagePicker:
                            StartCoroutine(ShowEditableListWindow(mediaOption));
                            break;
                        case EditMediaOptionButtonType.AdditionnalItems:
                            StartCoroutine(ShowAdditionalItemsChoices(mediaOption));
                            break;
                        case EditMediaOptionButtonType.SynopsisField:
                            StartCoroutine(ShowSynopsisSelect(mediaOption, _editedMedia));
                            break;
                    }

                };

                optionsObjs.Add(mediaOption, view);

                i++;
            }
        }

        /// <summary>
        /// Choice popup for the additional item. It remembers the focused object so focus can
        /// return to the row after the popup, and possibly the banner popup, have closed.
        /// </summary>
        IEnumerator ShowAdditionalItemsChoices(AbstractMediaOption mediaOption)
        {
            EditMediaChoicesPopup popup = null;
            var previousSelectedItem = EventSystem.current.currentSelectedGameObject;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<EditMediaChoicesPopup>("ContextualViews/EditMedia/EditMediaChoicesPopup", ZappitiController.Instance.CanvasGrid, (result) => popup = result));

            // If the popup could not be loaded, the coroutine ends before scrolling is disabled,
            // so nothing needs restoring.
            if (popup == null)
                yield break;

            SetMainScrollBarMovement(false);
            popup.Fill(mediaOption.Name, (mediaOption as IChoicesMediaOption).GetChoices());
            var needToOpenHeadersPopup = false;

            popup.OnChoice += (choice) =>
            {
                // Only the last dot-separated segment is checked against AdditionalItemType names,
                // case-sensitively. For "a.b.Header" it is "Header". A blank or unknown segment
                // ignores the choice.
                var lastString = choice.Split('.').LastOrDefault();
                if (string.IsNullOrWhiteSpace(lastString) || !Enum.IsDefined(typeof(AdditionalItemType), lastString))
                    return;

                // Header is not stored here; it only sets a flag so the banner popup opens after
                // this popup has closed, rather than on top of it.
                if (lastString == AdditionalItemType.Header.ToString())
                {
                    needToOpenHeadersPopup = true;
                    return;
                }

                mediaOption.SetValue(choice);
            };

            yield return popup.WaitForClose();
            // The nested popup disables and re-enables scrolling itself and refreshes the row,
            // then this method repeats both steps.
            if (needToOpenHeadersPopup)
                yield return ShowAdditionnalItemsPopup(mediaOption, _editedMedia);

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
            EventSystem.current.SetSelectedGameObject(previousSelectedItem);
        }

        /// <summary>
        /// Banner selection popup, pre-filled from the edited media's AdditionalItem; every
        /// selection is written to the option as it happens.
        /// </summary>
        IEnumerator ShowAdditionnalItemsPopup(AbstractMediaOption mediaOption, Media editedMedia)
        {
            TopBannerPopupComponent popup = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<TopBannerPopupComponent>("ContextualViews/EditMedia/TopBannerPopup", ZappitiController.Instance.CanvasGrid, (k) => popup = k));

            if (popup == null)
                yield break;

            SetMainScrollBarMovement(false);

            popup.Init(editedMedia.AdditionalItem);

            popup.OnSelect += (k) => mediaOption.SetValue(k);

            yield return popup.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Editable list popup for string-array options. Entries are added or edited through a
        /// nested namer or language picker, and the list present when the popup closes becomes the
        /// option value.
        /// </summary>
        IEnumerator ShowEditableListWindow(AbstractMediaOption mediaOption)
        {
            EditableChoicesComponent popup = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<EditableChoicesComponent>("ContextualViews/EditMedia/EditableChoicesWindow", ZappitiController.Instance.CanvasGrid, (k) => popup = k));

            if (popup == null)
                yield break;

            SetMainScrollBarMovement(false);

            // Prepare is called one frame after the popup was instantiated and scrolling was
            // disabled.
            yield return null;
            // Value is cast with as, so a value that is not a string[] reaches Prepare as null.
            // The third argument enables the language-picker mode.
            popup.Prepare(mediaOption.Name, mediaOption.Value as string[], mediaOption.ButtonType == EditMediaOptionButtonType.EditableListWithLanguagePicker);
            popup.SetClickNewEditableChoice(() =>
            {
                if (mediaOption.ButtonType == EditMediaOptionButtonType.EditableListWithLanguagePicker)
                    StartCoroutine(ShowLanguagePicker(popup, (k) => popup.AddNewEditableChoice(k)));
                else
                    StartCoroutine(ShowSimpleNamerCoroutine("EditMedia.NewEntry", "EditMedia.NewEntryPlaceHolder", "", (k) => { if (!string.IsNullOrWhiteSpace(k)) popup.AddNewEditableChoice(k); }));
            });

            popup.SetClickEditChoice((model) =>
            {
                if (mediaOption.ButtonType == EditMediaOptionButtonType.EditableListWithLanguagePicker)
                    StartCoroutine(ShowLanguagePicker(popup, (k) => popup.UpdateEditableChoice(model, k)));
                else
                    StartCoroutine(ShowSimpleNamerCoroutine("EditMedia.NewEntry", "EditMedia.NewEntryPlaceHolder", model.Text, (k) => { if (!string.IsNullOrWhiteSpace(k)) popup.UpdateEditableChoice(model, k); }));
            });

            // The option receives the whole list once, when the popup closes, not after each add
            // or edit.
            popup.OnClose += (k) => mediaOption.SetValue(k);

            yield return popup.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Relabels the row of an option after its value changed. The option must have a row: for
        /// one without, kvp stays default and its null Value would be dereferenced.
        /// </summary>
        void UpdateMediaOption(AbstractMediaOption mediaOption)
        {
            KeyValuePair<AbstractMediaOption, GameObject> kvp = default(KeyValuePair<AbstractMediaOption, GameObject>);

            // The general tab is searched first; an option object belongs to only one dictionary,
            // so Single finds exactly one entry.
            if (_generalOptions.Any(k => k.Key == mediaOption))
                kvp = _generalOptions.Where(k => k.Key == mediaOption).Single();
            else if (_technicalOptions.Any(k => k.Key == mediaOption))
                kvp = _technicalOptions.Where(k => k.Key == mediaOption).Single();

            kvp.Value.GetComponent<CustomButton>().SetText("<b>" + LocalizationComponent.TranslateText(mediaOption.Name) + "</b> : " + mediaOption.DisplayValue);
        }

        /// <summary>
        /// Public so that other components can also freeze or release the main list.
        /// </summary>
        public void SetMainScrollBarMovement(bool canMove)
        {
            foreach (var scrollBarComponent in _mainScrollbarComponents)
            {
                scrollBarComponent.enabled = canMove;
            }
        }

        #endregion

        #region Popup Select

        /// <summary>
        /// Generic text prompt. Unlike the other popups, it loads through this component's own
        /// StartCoroutine, so the load is tied to this object's lifetime. It does not relabel any
        /// row; callers do that in onResult.
        /// </summary>
        private IEnumerator ShowSimpleNamerCoroutine(string title, string placeholder, string text, Action<string> onResult)
        {
            SimpleNamer simpleNamerComponent = null;
            yield return StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<SimpleNamer>("ContextualViews/PopupWindows/PopupInputFieldSingle", ZappitiController.Instance.CanvasGrid, (result) => simpleNamerComponent = result));

            if (simpleNamerComponent == null)
                yield break;

            SetMainScrollBarMovement(false);

            // Title and placeholder are assigned as given, with no translation, so callers pass
            // either ready text or a key that is shown raw.
            simpleNamerComponent.Title.text = title;
            simpleNamerComponent.PlaceHolder.text = placeholder;
            simpleNamerComponent.Input.text = text;
            // onResult runs on every submit with the field's current text and may be null.
            simpleNamerComponent.OnSubmit.AddListener(delegate
            {
                onResult?.Invoke(simpleNamerComponent.Input.text);
            });

            yield return simpleNamerComponent.WaitForClose();

            SetMainScrollBarMovement(true);
        }

        /// <summary>
        /// The multi-line popup starts from editedMedia.Synopsis rather than from the option's
        /// Value, and each save writes through the option.
        /// </summary>
        IEnumerator ShowSynopsisSelect(AbstractMediaOption mediaOption, Media editedMedia)
        {
            InputFieldMultilinePopupComponent inputFieldMultilinePopupComponent = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<InputFieldMultilinePopupComponent>("ContextualViews/EditMedia/InputFieldMultilinePopup", ZappitiController.Instance.CanvasGrid, (result) => inputFieldMultilinePopupComponent = result));

            if (inputFieldMultilinePopupComponent == null)
                yield break;

            SetMainScrollBarMovement(false);

            inputFieldMultilinePopupComponent.InitPopup(mediaOption.Name, editedMedia.Synopsis);

            inputFieldMultilinePopupComponent.OnSave += (k) => mediaOption.SetValue(k);

            yield return inputFieldMultilinePopupComponent.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Language chooser opened from the editable list. It is prepared with the list's current
        /// entries, and each selected language goes to onResult, which adds or replaces an entry.
        /// </summary>
        IEnumerator ShowLanguagePicker(EditableChoicesComponent popup, Action<string> onResult)
        {
            LanguageSelectComponent languageSelectComponent = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<LanguageSelectComponent>("ContextualViews/EditMedia/LanguageSelectView", ZappitiController.Instance.CanvasGrid, (result) => languageSelectComponent = result));

            languageSelectComponent.Prepare(popup.GetChoicesAsDataEntries());
            languageSelectComponent.OnLanguageSelected += onResult;

            yield return languageSelectComponent.WaitForClose();
        }

        /// <summary>
        /// The popup starts from TechnicalInfo.Runtime of the edited copy, which the comparison
        /// code treats as seconds.
        /// </summary>
        IEnumerator ShowDurationSelect(AbstractMediaOption mediaOption, Media editedMedia)
        {
            DurationPopupComponent durationPopupComponent = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<DurationPopupComponent>("ContextualViews/EditMedia/DurationPopup", ZappitiController.Instance.CanvasGrid, (result) => durationPopupComponent = result));

            if (durationPopupComponent == null)
                yield break;

            SetMainScrollBarMovement(false);

            durationPopupComponent.InitDuration(editedMedia.TechnicalInfo.Runtime);

            durationPopupComponent.OnSave += (k) => mediaOption.SetValue(k);

            yield return durationPopupComponent.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// The popup starts from Rating100, and each save writes through the option.
        /// </summary>
        IEnumerator ShowNoteSelect(AbstractMediaOption mediaOption, Media editedMedia)
        {
            NotePopupComponent notePopupComponent = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<NotePopupComponent>("ContextualViews/EditMedia/NotePopup", ZappitiController.Instance.CanvasGrid, (result) => notePopupComponent = result));

            if (notePopupComponent == null)
                yield break;

            SetMainScrollBarMovement(false);

            notePopupComponent.InitNote(editedMedia.Rating100);

            notePopupComponent.OnSave += (k) => mediaOption.SetValue(k);

            yield return notePopupComponent.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// The popup title is the option Name as given, and the date starts from the edited media's
        /// Aired value.
        /// </summary>
        IEnumerator ShowDateSelect(AbstractMediaOption mediaOption, Media editedMedia)
        {
            DatePopupComponent datePopupComponent = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<DatePopupComponent>("ContextualViews/EditMedia/DatePopup", ZappitiController.Instance.CanvasGrid, (k) => datePopupComponent = k));

            if (datePopupComponent == null)
                yield break;

            SetMainScrollBarMovement(false);

            datePopupComponent.SetTitle(mediaOption.Name);
            datePopupComponent.InitDate(editedMedia.Aired);

            datePopupComponent.OnSave += (k) => mediaOption.SetValue(k);

            yield return datePopupComponent.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        /// <summary>
        /// Method used to display a popup window listing the choices of an option
        /// </summary>
        IEnumerator ShowPopupWithChoices(AbstractMediaOption mediaOption)
        {
            EditMediaChoicesPopup popup = null;
            yield return RootController.Instance.StartCoroutine(Prefabs.Instance.InstanciateAssetBundleView<EditMediaChoicesPopup>("ContextualViews/EditMedia/EditMediaChoicesPopup", ZappitiController.Instance.CanvasGrid, (result) => popup = result));

            if (popup == null)
                yield break;

            SetMainScrollBarMovement(false);

            // The option must implement IChoicesMediaOption; otherwise the as cast gives null and
            // the GetChoices call throws.
            popup.Fill(mediaOption.Name, (mediaOption as IChoicesMediaOption).GetChoices());

            // Each choice is written immediately, so several choices before closing leave only the
            // last one.
            popup.OnChoice += (choice) => mediaOption.SetValue(choice);

            yield return popup.WaitForClose();

            SetMainScrollBarMovement(true);
            UpdateMediaOption(mediaOption);
        }

        #endregion

        #region Enumerable ressources

        /// <summary>
        /// Array order sets row order and the up/down chain. Each call creates new option objects
        /// bound to the current _editedMedia.
        /// </summary>
        AbstractMediaOption[] GetGeneralOptions()
        {
            return new AbstractMediaOption[]
            {
                new TitleMediaOption(_editedMedia),
                new DurationMediaOption(_editedMedia),
                new ReleaseDateMediaOption(_editedMedia),
                new NoteMediaOption(_editedMedia),
                new AdditionalItemOption(_editedMedia),
                new SynopsisMediaOption(_editedMedia),
                new DirectorsMediaOption(_editedMedia),
                new ActorsMediaOption(_editedMedia),
            };
        }

        /// <summary>
        /// Same as GetGeneralOptions for the Technical tab.
        /// </summary>
        AbstractMediaOption[] GetTechnicalOptions()
        {
            return new AbstractMediaOption[]
            {
                new RatioMediaOption(_editedMedia),
                new FrequencyMediaOption(_editedMedia),
                new ContainerMediaOption(_editedMedia),
                new ResolutionMediaOption(_editedMedia),
                new HDRMediaOption(_editedMedia),
                new CodecAudioMediaOption(_editedMedia),
                new ChannelsMediaOption(_editedMedia),
                new CodecVideoMediaOption(_editedMedia),
                new LanguageMediaOption(_editedMedia),
                new SubtitlesMediaOption(_editedMedia),
            };
        }

        #endregion

        #region Save and exit actions

        /// <summary>
        /// Gives navigation focus to the first row of the current tab; with Exiting nothing
        /// happens. First throws if every option of the tab was invisible and no row exists.
        /// </summary>
        void SelectOption()
        {
            switch (_editMediaTab)
            {
                case EditMediaTab.General:
                    NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), _generalOptions.First().Value);
                    break;
                case EditMediaTab.Technical:
                    NavigationController.Instance.SetCurentlyActive(GetComponent<ViewComponent>(), _technicalOptions.First().Value);
                    break;
            }
        }

        /// <summary>
        /// Despite its name, this saves when anything changed and discards only when nothing did.
        /// Exiting is set before either path so Update stops switching tabs.
        /// </summary>
        public void Cancel()
        {
            _closeButton.gameObject.SetActive(false);
            _editMediaTab = EditMediaTab.Exiting;

            if (GetDataChangedComparedToOriginal().Any())
                SaveAndExit();
            else
                DiscardAndExit();
        }

        /// <summary>
        /// Builds one readable line per changed field, mostly "old =&gt; new". Synopsis, Directors
        /// and Actors only add their translated field name. Cancel uses nothing but whether the
        /// list is empty.
        /// </summary>
        private string[] GetDataChangedComparedToOriginal()
        {
            var differences = new List<string>();
            if (_editedMedia.Title != _originalMedia.Title)
                differences.Add(CompareStrings(_originalMedia.Title, _editedMedia.Title));

            // Runtime is shown as total hours:minutes. For 93784 seconds (1 day 2 h 3 min 4 s) the
            // result is 2 + 24 = 26 hours and 3 minutes, giving "26:03". Seconds are dropped, so
            // 3600 and 3630 both display "1:00" while still counting as a change.
            if (_editedMedia.TechnicalInfo.Runtime != _originalMedia.TechnicalInfo.Runtime)
                differences.Add(CompareStrings(String.Format("{0}:{1:D2}", TimeSpan.FromSeconds(_originalMedia.TechnicalInfo.Runtime).Hours + TimeSpan.FromSeconds(_originalMedia.TechnicalInfo.Runtime).Days * 24, TimeSpan.FromSeconds(_originalMedia.TechnicalInfo.Runtime).Minutes),
                                               String.Format("{0}:{1:D2}", TimeSpan.FromSeconds(_editedMedia.TechnicalInfo.Runtime).Hours + TimeSpan.FromSeconds(_editedMedia.TechnicalInfo.Runtime).Days * 24, TimeSpan.FromSeconds(_editedMedia.TechnicalInfo.Runtime).Minutes)));

            // Aired holds ticks. A null value is formatted as a fixed fallback date in the current
            // language's short date pattern.
            if (_editedMedia.Aired != _originalMedia.Aired)
                differences.Add(CompareStrings((new DateTime(_originalMedia.Aired ?? new DateTime(1800, 1, 1).Ticks)).ToString("d", LanguageDictionary.Current.Culture), (new DateTime(_editedMedia.Aired ?? new DateTime(1800, 1, 1).Ticks)).ToString("d", LanguageDictionary.Current.Culture)));

            if (_editedMedia.Rating100 != _originalMedia.Rating100)
                differences.Add(CompareStrings(_originalMedia.Rating100.ToString(), _editedMedia.Rating100.ToString()));

            // The label is looked up as "EditMovie." plus the enum name, falling back to the raw
            // name when the translation is null.
            if (_editedMedia.AdditionalItem != _originalMedia.AdditionalItem)
                differences.Add(CompareStrings(LocalizationComponent.TranslateText("EditMovie." + _originalMedia.AdditionalItem.ToString()) ?? _originalMedia.AdditionalItem.ToString(),
                                               LocalizationComponent.TranslateText("EditMovie." + _editedMedia.AdditionalItem.ToString()) ?? _editedMedia.AdditionalItem.ToString()));

            if (_editedMedia.Synopsis != _originalMedia.Synopsis)
                differences.Add(LocalizationComponent.TranslateText("EditMedia.Synopsis"));

            bool differenceDirectors = false;

            // Lengths that differ, including exactly one of the two arrays being null, count as a
            // change. Two null arrays count as equal.
            if (_editedMedia.Directors?.Length != _originalMedia.Directors?.Length)
                differenceDirectors = true;
            else if (_editedMedia.Directors != null && _originalMedia.Directors != null)
            {
                // Every edited name must exist in the original at the same first index. ["A","B"]
                // against ["B","A"] differs because A is at index 0 in one and 1 in the other.
                foreach (var director in _editedMedia.Directors)
                {
                    if (!_originalMedia.Directors.Any(k => k == director))
                        differenceDirectors = true;
                    else if (Array.IndexOf(_editedMedia.Directors, director) != Array.IndexOf(_originalMedia.Directors, director))
                        differenceDirectors = true;
                }
            }

            if (differenceDirectors)
                differences.Add(LocalizationComponent.TranslateText("EditMedia.Directors"));

            bool differenceActors = false;

            // Same length, presence and position rules as for directors, applied to actors.
            if (_editedMedia.Actors?.Length != _originalMedia.Actors?.Length)
                differenceActors = true;
            else if (_editedMedia.Actors != null && _originalMedia.Actors != null)
            {
                foreach (var actor in _editedMedia.Actors)
                {
                    if (!_originalMedia.Actors.Any(k => k == actor))
                        differenceActors = true;
                    else if (Array.IndexOf(_editedMedia.Actors, actor) != Array.IndexOf(_originalMedia.Actors, actor))
                        differenceActors = true;
                }
            }

            if (differenceActors)
                differences.Add(LocalizationComponent.TranslateText("EditMedia.Actors"));

            // The technical fields are strings compared by value; each change is shown through
            // CompareStrings.
            if (_editedMedia.TechnicalInfo.VideoAspectRatio != _originalMedia.TechnicalInfo.VideoAspectRatio)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.VideoAspectRatio, _editedMedia.TechnicalInfo.VideoAspectRatio));

            if (_editedMedia.TechnicalInfo.VideoFramerate != _originalMedia.TechnicalInfo.VideoFramerate)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.VideoFramerate, _editedMedia.TechnicalInfo.VideoFramerate));

            if (_editedMedia.TechnicalInfo.Container != _originalMedia.TechnicalInfo.Container)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.Container, _editedMedia.TechnicalInfo.Container));

            if (_editedMedia.TechnicalInfo.VideoDefinition != _originalMedia.TechnicalInfo.VideoDefinition)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.VideoDefinition, _editedMedia.TechnicalInfo.VideoDefinition));

            if (_editedMedia.TechnicalInfo.HDR != _originalMedia.TechnicalInfo.HDR)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.HDR, _editedMedia.TechnicalInfo.HDR));

            if (_editedMedia.TechnicalInfo.AudioCodec != _originalMedia.TechnicalInfo.AudioCodec)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.AudioCodec, _editedMedia.TechnicalInfo.AudioCodec));

            if (_editedMedia.TechnicalInfo.AudioChannels != _originalMedia.TechnicalInfo.AudioChannels)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.AudioChannels, _editedMedia.TechnicalInfo.AudioChannels));

            if (_editedMedia.TechnicalInfo.VideoCodec != _originalMedia.TechnicalInfo.VideoCodec)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.VideoCodec, _editedMedia.TechnicalInfo.VideoCodec));

            if (_editedMedia.TechnicalInfo.AudioLanguages != _originalMedia.TechnicalInfo.AudioLanguages)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.AudioLanguages, _editedMedia.TechnicalInfo.AudioLanguages));

            if (_editedMedia.TechnicalInfo.Subtitles != _originalMedia.TechnicalInfo.Subtitles)
                differences.Add(CompareStrings(_originalMedia.TechnicalInfo.Subtitles, _editedMedia.TechnicalInfo.Subtitles));

            return differences.ToArray();
        }

        /// <summary>
        /// A null or empty side is shown as the translated "EditMedia.None". CompareStrings(null,
        /// "16:9") gives "&lt;None text&gt; =&gt; 16:9".
        /// </summary>
        private string CompareStrings(string toCompareOne, string toCompareTwo)
        {
            return (string.IsNullOrEmpty(toCompareOne) ? LocalizationComponent.TranslateText("EditMedia.None") : toCompareOne) + " => " +
                             (string.IsNullOrEmpty(toCompareTwo) ? LocalizationComponent.TranslateText("EditMedia.None") : toCompareTwo);
        }

        /// <summary>
        /// Public entry to the save path; the actual work runs in the ValidateAction coroutine.
        /// </summary>
        public void SaveAndExit()
        {
            StartCoroutine(ValidateAction());
        }

        /// <summary>
        /// Drops the edited copy by destroying the view; nothing is sent to the server.
        /// </summary>
        public void DiscardAndExit()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Sends the edited copy and, only on success, closes the view and pushes the new values to
        /// the synopsis, the showcase and the originating menu button.
        /// </summary>
        private IEnumerator ValidateAction()
        {
            ErrorCodeResult resultat = null;
            yield return StartCoroutine(ZappitiClient.SaveEditMedia(_editedMedia, (result) =>
            {
                resultat = result;
            }));

            // A null result or any code other than Success ends here, and the view stays open.
            if (resultat?.ErrorCode != ErrorCode.Success)
                yield break;

            // Unity destroys the object at the end of the frame and no yield follows, so the
            // refresh steps below still run.
            Destroy(gameObject);

            var synopsis = ZappitiController.Instance.CurrentSynopsis;
            if (synopsis != null)
            {
                synopsis.Refresh(_editedMedia);
            }

            // ask to reload the showcase
            if (ShowcaseMenuComponent.IsShowcaseActive())
            {
                ShowcaseMenuComponent.Instance.AskToReloadShowcase();
            }

            // The button is found by the media Id in the last menu; if it is missing, nothing else
            // is refreshed.
            var menuComponent = ZappitiController.Instance.LastMenuComponent.GetComponent<MenuComponent>();
            if (menuComponent != null)
            {
                var originButton = menuComponent.GetButton(_editedMedia.Id);
                if (originButton == null)
                    yield break;

                UpdateButtonValues(originButton);
                // Observers of OnTopCoverChanged are told about the updated button after its
                // values have been copied.
                RefreshButtonObservable.Instance.OnTopCoverChanged?.Invoke(originButton);
            }
        }

        /// <summary>
        /// Copies only these four fields onto the menu button; other edited fields reach it only if
        /// the menu reloads.
        /// </summary>
        private void UpdateButtonValues(Renvetec.Api.Common.Button button)
        {
            button.AdditionalItem = _editedMedia.AdditionalItem;
            button.Rating100 = _editedMedia.Rating100;
            button.VideoDefinition = _editedMedia.TechnicalInfo.VideoDefinition;
            button.Container = _editedMedia.TechnicalInfo.Container;
        }

        #endregion
    }
}
