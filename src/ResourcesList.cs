/*
 * Holds asset paths as compile-time string constants, split into two nested groups, Prefabs and
 * Sprites, reached as ResourcesList.Prefabs.X or ResourcesList.Sprites.X. Each value is a
 * slash-separated path that starts with "ContextualViews/" and has no file extension, which is the
 * form Unity's Resources.Load takes relative to a Resources folder. Nothing here runs: there are
 * no methods, no mutable state and no required order of calls. The rules to keep are that each
 * string matches an asset's folder and file name exactly and that each constant name is unique
 * within its own group.
 */
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// ResourcesList has no members of its own apart from the two nested classes, so it acts only
    /// as a qualifier. Because every member is const, the compiler copies each string into every
    /// place that uses it. If callers are built into another assembly, a changed value reaches them
    /// only after they are recompiled. Renaming a constant breaks callers at compile time. Changing
    /// only a value still compiles, so a mistyped path is not caught by the compiler.
    /// </summary>
    public class ResourcesList
    {
        /// <summary>
        /// Entries are grouped by the subfolder that follows "ContextualViews/", and within a
        /// folder they are mostly sorted by file name. Most paths are two levels deep, as in
        /// "ContextualViews/Auth/AuthView". A few go one level further, for example
        /// "ContextualViews/Settings/FolderSelect/FileValue". So a new entry should be placed by
        /// its full folder first and then by file name. Some names here also exist in Sprites with
        /// a different value, so the qualifier decides which path a caller gets.
        /// </summary>
        public class Prefabs
        {
            /// <summary>
            /// The constant names drop the folder, so the folder cannot be read from the name.
            /// MemberLine, for example, lives under About even though it has no About prefix. When
            /// adding an entry, copy the folder from the asset's real location rather than from a
            /// similar constant name.
            /// </summary>
            public const string AboutTechnology = "ContextualViews/About/AboutTechnology";
            public const string AboutRenvetec = "ContextualViews/About/AboutRenvetec";
            public const string MemberLine = "ContextualViews/About/MemberLine";
            /// <summary>
            /// ClufView, LogInPopup, NewAccount and ResetPasswordPopup form the Account group.
            /// Their constant names match their file names exactly, so the last segment of each
            /// string and the identifier can be checked against each other by eye.
            /// </summary>
            public const string ClufView = "ContextualViews/Account/ClufView";
            public const string LogInPopup = "ContextualViews/Account/LogInPopup";
            public const string NewAccount = "ContextualViews/Account/NewAccount";
            public const string ResetPasswordPopup = "ContextualViews/Account/ResetPasswordPopup";
            /// <summary>
            /// The Auth folder holds PopupInputFieldComponent. The similarly named
            /// PopupInputFieldSingle and PopupInputFieldView sit further down under PopupWindows,
            /// so entries that share a name prefix can still point into different folders.
            /// </summary>
            public const string AuthView = "ContextualViews/Auth/AuthView";
            public const string CheckSecurity = "ContextualViews/Auth/CheckSecurity";
            public const string ConnectView = "ContextualViews/Auth/ConnectView";
            public const string PopupInputFieldComponent = "ContextualViews/Auth/PopupInputFieldComponent";
            /// <summary>
            /// The folder segment is spelled "Crossbar" with a lowercase b, while the file names
            /// use "CrossBar". The string keeps both spellings as written, and the constant names
            /// follow the file names, not the folder.
            /// </summary>
            public const string CrossBar = "ContextualViews/Crossbar/CrossBar";
            public const string CrossBarElement = "ContextualViews/Crossbar/CrossBarElement";
            public const string CrossBarHorizontalElement = "ContextualViews/Crossbar/CrossBarHorizontalElement";
            public const string GetRenvetec = "ContextualViews/Demo/GetRenvetec";
            public const string HelpDemo = "ContextualViews/Demo/HelpDemo";
            /// <summary>
            /// Category on its own is the EditMedia path. CategoryPlacer and CategoryPlacerTouch
            /// further down are separate PopupWindows assets, and Sprites.CategorySelectBack is an
            /// image under Backgrounds. The shared word does not link these paths in any way.
            /// </summary>
            public const string Category = "ContextualViews/EditMedia/Category";
            public const string DatePopup = "ContextualViews/EditMedia/DatePopup";
            public const string DurationPopup = "ContextualViews/EditMedia/DurationPopup";
            public const string EditableChoice = "ContextualViews/EditMedia/EditableChoice";
            public const string EditableChoicesWindow = "ContextualViews/EditMedia/EditableChoicesWindow";
            public const string EditMediaChoicesPopup = "ContextualViews/EditMedia/EditMediaChoicesPopup";
            public const string EditMediaOption = "ContextualViews/EditMedia/EditMediaOption";
            public const string EditMediaView = "ContextualViews/EditMedia/EditMediaView";
            public const string InputFieldMultilinePopup = "ContextualViews/EditMedia/InputFieldMultilinePopup";
            public const string LanguageSelectView = "ContextualViews/EditMedia/LanguageSelectView";
            public const string NotePopup = "ContextualViews/EditMedia/NotePopup";
            public const string TopBannerPopup = "ContextualViews/EditMedia/TopBannerPopup";
            /// <summary>
            /// AnswerButton and BlindTestPictureView are the two Games entries. AnswerButton is
            /// distinct from SimpleFlexibleAnswerButton further down, which lives under
            /// PopupWindows.
            /// </summary>
            public const string AnswerButton = "ContextualViews/Games/AnswerButton";
            public const string BlindTestPictureView = "ContextualViews/Games/BlindTestPictureView";
            /// <summary>
            /// The Helpers folder also holds images that are listed in Sprites, such as the
            /// aide-telecommande files. One folder can therefore contain both kinds of asset, and
            /// only the nested class a constant belongs to tells which kind its path names.
            /// </summary>
            public const string HelpConfigFolderPanel = "ContextualViews/Helpers/HelpConfigFolderPanel";
            public const string Wizard = "ContextualViews/Helpers/Wizard";
            public const string WizardLeftRightButtons = "ContextualViews/Helpers/WizardLeftRightButtons";
            public const string WizardMenuButton = "ContextualViews/Helpers/WizardMenuButton";
            /// <summary>
            /// ExternalAssetDownloader shares the "ContextualViews/Loaders" folder with the ten
            /// Loading sprites listed in Sprites. This is another folder that mixes prefab and
            /// image assets.
            /// </summary>
            public const string ExternalAssetDownloader = "ContextualViews/Loaders/ExternalAssetDownloader";
            /// <summary>
            /// The Market prefabs sit directly under "ContextualViews/Market". The Market images
            /// live under "ContextualViews/icons/Market". RenvetecMarket here and
            /// Sprites.RenvetecMarket128 are different assets with different paths.
            /// </summary>
            public const string FilterOption = "ContextualViews/Market/FilterOption";
            public const string LeftPanelOption = "ContextualViews/Market/LeftPanelOption";
            public const string RenvetecMarket = "ContextualViews/Market/RenvetecMarket";
            /// <summary>
            /// NeoPictureResult and NeoSetPicture live in a folder named NeoSetPictures, which is
            /// plural, while neither file name is. The folder segment must be copied as written,
            /// not rebuilt from a constant name.
            /// </summary>
            public const string NeoPictureResult = "ContextualViews/NeoSetPictures/NeoPictureResult";
            public const string NeoSetPicture = "ContextualViews/NeoSetPictures/NeoSetPicture";
            public const string NextEpisodeView = "ContextualViews/NextEpisode/NextEpisodeView";
            public const string NotificationDetails = "ContextualViews/Notifications/NotificationDetails";
            public const string NotificationsCenterView = "ContextualViews/Notifications/NotificationsCenterView";
            public const string OverscanConfigurationView = "ContextualViews/Overscan/OverscanConfigurationView";
            public const string SynopsisMedia = "ContextualViews/PlayOverlay/SynopsisMedia";
            /// <summary>
            /// AddTokenView here, TokenAdded under Settings/SettingElements and AddToken under
            /// Settings/subviews are three separate paths in three folders. Their names are close,
            /// so a mix-up picks a different prefab without any compile error.
            /// </summary>
            public const string AddTokenView = "ContextualViews/PopupWindows/AddTokenView";
            public const string CategoryPlacer = "ContextualViews/PopupWindows/CategoryPlacer";
            public const string CategoryPlacerTouch = "ContextualViews/PopupWindows/CategoryPlacerTouch";
            public const string ChangelogEntry = "ContextualViews/PopupWindows/ChangelogEntry";
            public const string CollectionStats = "ContextualViews/PopupWindows/CollectionStats";
            public const string CustomRemoteCommand = "ContextualViews/PopupWindows/CustomRemoteCommand";
            public const string EditCustomRemoteCommands = "ContextualViews/PopupWindows/EditCustomRemoteCommands";
            public const string FirmwareBlurayMenuPopup = "ContextualViews/PopupWindows/FirmwareBlurayMenuPopup";
            /// <summary>
            /// PopupWindows is the largest Prefabs folder, with 28 files directly inside it and one
            /// more, PinDisplayer, in its PinCode subfolder.
            /// </summary>
            public const string GlobalAlertView = "ContextualViews/PopupWindows/GlobalAlertView";
            public const string ImagePickerElement = "ContextualViews/PopupWindows/ImagePickerElement";
            public const string ImagePickerSubElement = "ContextualViews/PopupWindows/ImagePickerSubElement";
            public const string ImagePickerView = "ContextualViews/PopupWindows/ImagePickerView";
            public const string LoadingOverlay = "ContextualViews/PopupWindows/LoadingOverlay";
            public const string MultiActionPopup = "ContextualViews/PopupWindows/MultiActionPopup";
            public const string PopupInputFieldSingle = "ContextualViews/PopupWindows/PopupInputFieldSingle";
            public const string PopupInputFieldView = "ContextualViews/PopupWindows/PopupInputFieldView";
            /// <summary>
            /// PopupNoScroll and PopupNoScrollNew point to two distinct files. Choosing one or the
            /// other yields a different prefab, and both stay valid paths.
            /// </summary>
            public const string PopupNoScroll = "ContextualViews/PopupWindows/PopupNoScroll";
            public const string PopupNoScrollNew = "ContextualViews/PopupWindows/PopupNoScrollNew";
            public const string PopupWithScroll = "ContextualViews/PopupWindows/PopupWithScroll";
            public const string SimpleConfirmBox = "ContextualViews/PopupWindows/SimpleConfirmBox";
            public const string SimpleFlexibleAnswerButton = "ContextualViews/PopupWindows/SimpleFlexibleAnswerButton";
            /// <summary>
            /// SimpleFlexiblePinCodeView sits directly in PopupWindows, while PinDisplayer below
            /// sits in the PopupWindows/PinCode subfolder. Likewise Sprites.Star256x256 is under
            /// FormItems/PinCode. PinCode material is spread across these three locations.
            /// </summary>
            public const string SimpleFlexiblePinCodeView = "ContextualViews/PopupWindows/SimpleFlexiblePinCodeView";
            public const string SimpleFlexibleQuestionPopup = "ContextualViews/PopupWindows/SimpleFlexibleQuestionPopup";
            public const string SimpleInputFieldPopup = "ContextualViews/PopupWindows/SimpleInputFieldPopup";
            public const string SimpleNamer = "ContextualViews/PopupWindows/SimpleNamer";
            public const string SoundtrackView = "ContextualViews/PopupWindows/SoundtrackView";
            public const string Tooltip = "ContextualViews/PopupWindows/Tooltip";
            public const string UpdaterView = "ContextualViews/PopupWindows/UpdaterView";
            /// <summary>
            /// PinDisplayer is the only Prefabs entry in the PinCode subfolder. It comes after all
            /// the files that sit directly in PopupWindows, which follows the ordering by full
            /// folder first.
            /// </summary>
            public const string PinDisplayer = "ContextualViews/PopupWindows/PinCode/PinDisplayer";
            /// <summary>
            /// The Rescrap folder has seven entries. ScrollListRescrapResult further down shares
            /// the Rescrap word but lives in the Scrolllist folder instead.
            /// </summary>
            public const string RescrapSearchResult = "ContextualViews/Rescrap/RescrapSearchResult";
            public const string RescrapTvShow = "ContextualViews/Rescrap/RescrapTvShow";
            public const string RescrapTvShowEpisodeButton = "ContextualViews/Rescrap/RescrapTvShowEpisodeButton";
            public const string RescrapTvShowSeasonButton = "ContextualViews/Rescrap/RescrapTvShowSeasonButton";
            public const string RescrapView = "ContextualViews/Rescrap/RescrapView";
            public const string SeasonEpisode = "ContextualViews/Rescrap/SeasonEpisode";
            public const string SeasonEpisodePopup = "ContextualViews/Rescrap/SeasonEpisodePopup";
            public const string RestrictMode = "ContextualViews/RestrictMode/RestrictMode";
            /// <summary>
            /// ScasErrorElement and ScasMediaErrorLoader live under ScasError.
            /// PanelElementScasError, which shares the word, lives under SlideMenu.
            /// </summary>
            public const string ScasErrorElement = "ContextualViews/ScasError/ScasErrorElement";
            public const string ScasMediaErrorLoader = "ContextualViews/ScasError/ScasMediaErrorLoader";
            public const string TradeshowScreenSaver = "ContextualViews/ScreenSavers/TradeshowScreenSaver";
            /// <summary>
            /// The folder segment is spelled "Scrolllist", with three l's and a lowercase second
            /// word. The constant name reads ScrollList. A path rebuilt from the constant name
            /// would not match this string.
            /// </summary>
            public const string ScrollListRescrapResult = "ContextualViews/Scrolllist/ScrollListRescrapResult";
            public const string ShowcaseModuleElement = "ContextualViews/Scrolllist/ShowcaseModuleElement";
            /// <summary>
            /// CacheManagerView is under Settings. The cache-manager images are split between
            /// Sprites' "icons/CacheManager" folder and IconeCacheManager in "icons/96x96".
            /// </summary>
            public const string CacheManagerView = "ContextualViews/Settings/CacheManagerView";
            /// <summary>
            /// The folder and the file are both named Settings, so the value ends in
            /// "Settings/Settings". Sprites has Settings2 and several IconesBarreHautSettings
            /// entries but no member named Settings, so this simple name is unique within the file.
            /// </summary>
            public const string Settings = "ContextualViews/Settings/Settings";
            /// <summary>
            /// The Settings/FolderSelect subfolder holds eight entries, from DirectoryValue to
            /// PopupFolderInternalOrNetwork. FolderSelect itself repeats its folder name, giving
            /// "ContextualViews/Settings/FolderSelect/FolderSelect".
            /// </summary>
            public const string DirectoryValue = "ContextualViews/Settings/FolderSelect/DirectoryValue";
            public const string FileValue = "ContextualViews/Settings/FolderSelect/FileValue";
            public const string FolderSelect = "ContextualViews/Settings/FolderSelect/FolderSelect";
            public const string PopupAdvancedAddDevice = "ContextualViews/Settings/FolderSelect/PopupAdvancedAddDevice";
            public const string PopupAdvancedAllowShare = "ContextualViews/Settings/FolderSelect/PopupAdvancedAllowShare";
            public const string PopupAdvancedOSXShareHelper = "ContextualViews/Settings/FolderSelect/PopupAdvancedOSXShareHelper";
            public const string PopupAdvancedSmbNfs = "ContextualViews/Settings/FolderSelect/PopupAdvancedSmbNfs";
            public const string PopupFolderInternalOrNetwork = "ContextualViews/Settings/FolderSelect/PopupFolderInternalOrNetwork";
            /// <summary>
            /// The SettingElements subfolder holds seven entries. SettingsElementButton starts with
            /// "Settings", unlike the four that start with "SettingElement", so a search for the
            /// SettingElement prefix alone misses it.
            /// </summary>
            public const string FolderSetting = "ContextualViews/Settings/SettingElements/FolderSetting";
            public const string SettingElementDropDown = "ContextualViews/Settings/SettingElements/SettingElementDropDown";
            public const string SettingElementHeader = "ContextualViews/Settings/SettingElements/SettingElementHeader";
            public const string SettingElementLabel = "ContextualViews/Settings/SettingElements/SettingElementLabel";
            public const string SettingElementToggle = "ContextualViews/Settings/SettingElements/SettingElementToggle";
            public const string SettingsElementButton = "ContextualViews/Settings/SettingElements/SettingsElementButton";
            public const string TokenAdded = "ContextualViews/Settings/SettingElements/TokenAdded";
            /// <summary>
            /// The subfolder name "subviews" is lowercase, unlike every other folder segment in
            /// Prefabs. The string has to keep that casing as written.
            /// </summary>
            public const string AddShare = "ContextualViews/Settings/subviews/AddShare";
            public const string AddToken = "ContextualViews/Settings/subviews/AddToken";
            /// <summary>
            /// The SlideMenu folder holds nine entries: six PanelElement variants, PanelHeader,
            /// SlideMenu and SlidePanel. SlideMenu repeats its folder name, as Settings and
            /// FolderSelect do.
            /// </summary>
            public const string PanelElementButton = "ContextualViews/SlideMenu/PanelElementButton";
            public const string PanelElementInputField = "ContextualViews/SlideMenu/PanelElementInputField";
            public const string PanelElementScasError = "ContextualViews/SlideMenu/PanelElementScasError";
            public const string PanelElementTask = "ContextualViews/SlideMenu/PanelElementTask";
            public const string PanelElementText = "ContextualViews/SlideMenu/PanelElementText";
            public const string PanelElementToggle = "ContextualViews/SlideMenu/PanelElementToggle";
            public const string PanelHeader = "ContextualViews/SlideMenu/PanelHeader";
            public const string SlideMenu = "ContextualViews/SlideMenu/SlideMenu";
            public const string SlidePanel = "ContextualViews/SlideMenu/SlidePanel";
            /// <summary>
            /// RoundedSlider shares the "ContextualViews/Sliders" folder with the bar-left,
            /// bar-center and bar-right images in Sprites.
            /// </summary>
            public const string RoundedSlider = "ContextualViews/Sliders/RoundedSlider";
            public const string VideoPlayerView = "ContextualViews/Streaming/VideoPlayerView";
            /// <summary>
            /// The folder is the singular TaskView, while the second file is the plural TasksView.
            /// Inside Prefabs the simple name Task means this string. Callers outside write
            /// Prefabs.Task, so it does not clash with other types named Task.
            /// </summary>
            public const string Task = "ContextualViews/TaskView/Task";
            public const string TasksView = "ContextualViews/TaskView/TasksView";
            /// <summary>
            /// Inside Prefabs, the simple name ContextMenu finds this constant before any type of
            /// that name from the UnityEngine namespace. Code added within this class that needs
            /// the type must write it in full.
            /// </summary>
            public const string ContextMenu = "ContextualViews/TopBar/ContextMenu";
            /// <summary>
            /// The two TopBar prefabs put their qualifier in different places: StandaloneTopBar as
            /// a prefix and TopBarMobile as a suffix. A search on one pattern does not find the
            /// other.
            /// </summary>
            public const string StandaloneTopBar = "ContextualViews/TopBar/StandaloneTopBar";
            public const string TopBarMobile = "ContextualViews/TopBar/TopBarMobile";
            public const string VirtualRemote = "ContextualViews/VirtualRemote/VirtualRemote";
            /// <summary>
            /// EncoderView is the only YourStreamer entry. It closes the alphabetical run of
            /// folders before the RenvetecExplorer group.
            /// </summary>
            public const string EncoderView = "ContextualViews/YourStreamer/EncoderView";
            /// <summary>
            /// The RenvetecExplorer group is listed after YourStreamer and is not in alphabetical
            /// order. Its two deepest entries, FileProcess and MusicPlayer, each have their own
            /// subfolder.
            /// </summary>
            public const string Slide = "ContextualViews/RenvetecExplorer/Slide";
            /// <summary>
            /// Prefabs.Slideshow is "ContextualViews/RenvetecExplorer/Slideshow", while
            /// Sprites.Slideshow is "ContextualViews/icons/PanelCrossBar/slideshow" with a
            /// lowercase s. The two constants share a name but point to different assets.
            /// </summary>
            public const string Slideshow = "ContextualViews/RenvetecExplorer/Slideshow";
            public const string SlideshowDynamic = "ContextualViews/RenvetecExplorer/SlideshowDynamic";
            public const string Thumbnail = "ContextualViews/RenvetecExplorer/Thumbnail";
            public const string TutorialLine = "ContextualViews/RenvetecExplorer/TutorialLine";
            /// <summary>
            /// ZappExFileResult and ZappExPathElement keep the ZappEx prefix in both the constant
            /// and the file name, although they sit in the RenvetecExplorer folder.
            /// </summary>
            public const string ZappExFileResult = "ContextualViews/RenvetecExplorer/ZappExFileResult";
            public const string ZappExPathElement = "ContextualViews/RenvetecExplorer/ZappExPathElement";
            /// <summary>
            /// RenvetecExplorer repeats its folder name, giving
            /// "RenvetecExplorer/RenvetecExplorer". Sprites.BackgroundRenvetecexplorer, with a
            /// lowercase e, is a separate image asset.
            /// </summary>
            public const string RenvetecExplorer = "ContextualViews/RenvetecExplorer/RenvetecExplorer";
            public const string RenvetecExplorerEmptyDisclaimer = "ContextualViews/RenvetecExplorer/RenvetecExplorerEmptyDisclaimer";
            public const string FileProcessHelper = "ContextualViews/RenvetecExplorer/FileProcess/FileProcessHelper";
            /// <summary>
            /// These two are the last Prefabs members. Each constant is named after its file only,
            /// without the extra subfolder, so MusicPlayerHelper gives no hint of the MusicPlayer
            /// segment in its path.
            /// </summary>
            public const string MusicPlayerHelper = "ContextualViews/RenvetecExplorer/MusicPlayer/MusicPlayerHelper";
        }

        /// <summary>
        /// Sprites names are built mechanically from hyphenated file names. Each hyphen-separated
        /// part is capitalised and the hyphens are dropped, while digits, underscores and existing
        /// capitals are kept. For example, "icones-barre-haut-x-a-identifier-24x24" becomes
        /// IconesBarreHautXAIdentifier24x24, and "bouton-combo-box-132x160" becomes
        /// BoutonComboBox132x160.
        /// </summary>
        public class Sprites
        {
            /// <summary>
            /// The file name "background-renvetecexplorer" has only two hyphen-separated parts, so
            /// the constant is BackgroundRenvetecexplorer with a lowercase e. The name mirrors the
            /// hyphens, not the word boundaries.
            /// </summary>
            public const string BackgroundRenvetecexplorer = "ContextualViews/Backgrounds/background-renvetecexplorer";
            /// <summary>
            /// The file name "categorySelectBack" is already camel case, so only its first letter
            /// changes in the constant. Files in Backgrounds mix hyphenated and camel-case styles.
            /// </summary>
            public const string CategorySelectBack = "ContextualViews/Backgrounds/categorySelectBack";
            public const string ContourGrisCadres = "ContextualViews/Backgrounds/contour-gris-cadres";
            public const string FdGeneralCenter = "ContextualViews/Backgrounds/fd-general-center";
            public const string FdLigne1x46 = "ContextualViews/Backgrounds/fd-ligne-1x46";
            public const string FondGrisDroite = "ContextualViews/Backgrounds/fond-gris-droite";
            public const string FondOnglets1x74 = "ContextualViews/Backgrounds/fond-onglets-1x74";
            public const string MasqueMenu = "ContextualViews/Backgrounds/masque-menu";
            public const string RefletCadre720pDroiteBas = "ContextualViews/Backgrounds/reflet-cadre-720p-droite-bas";
            public const string RefletCadre720pGaucheBas = "ContextualViews/Backgrounds/reflet-cadre-720p-gauche-bas";
            public const string Transparent1x1 = "ContextualViews/Backgrounds/transparent-1x1";
            public const string VirtualRcX4 = "ContextualViews/Backgrounds/virtual-rc-x4";
            /// <summary>
            /// When a dimension suffix follows another numeric part, dropping the hyphen runs the
            /// digits together. "contour-bouton-144x144-24p" becomes ContourBouton144x14424p, and
            /// the RectWhiteBorder and Selection names below merge in the same way, so read the
            /// string rather than the name.
            /// </summary>
            public const string ContourBouton144x14424p = "ContextualViews/Borders/contour-bouton-144x144-24p";
            /// <summary>
            /// ImagePickerSelect is a Pascal-case file name kept unchanged. Its prefab
            /// counterparts, ImagePickerElement, ImagePickerSubElement and ImagePickerView, live
            /// under PopupWindows in Prefabs.
            /// </summary>
            public const string ImagePickerSelect = "ContextualViews/Borders/ImagePickerSelect";
            public const string RectWhiteBorder28x2810p = "ContextualViews/Borders/RectWhiteBorder-28x28-10p";
            public const string RectWhiteBorder28x281p = "ContextualViews/Borders/RectWhiteBorder-28x28-1p";
            public const string RectWhiteBorder28x284p = "ContextualViews/Borders/RectWhiteBorder-28x28-4p";
            public const string Selection32x3214p = "ContextualViews/Borders/selection-32x32-14p";
            /// <summary>
            /// FormItems holds seven images directly and one, star-256x256, in its PinCode
            /// subfolder. Sprites.Star in "icons/96x96" is a different file.
            /// </summary>
            public const string BoutonComboBox132x160 = "ContextualViews/FormItems/bouton-combo-box-132x160";
            public const string BoutonGeneral84x200 = "ContextualViews/FormItems/bouton-general-84x200";
            public const string BoutonRadioPlein88x88 = "ContextualViews/FormItems/bouton-radio-plein-88x88";
            public const string BoutonRadioVide88x88 = "ContextualViews/FormItems/bouton-radio-vide-88x88";
            public const string CaseCoche128x124 = "ContextualViews/FormItems/case-coche-128x124";
            public const string CaseRollover128x124 = "ContextualViews/FormItems/case-rollover-128x124";
            public const string CaseVide128x124 = "ContextualViews/FormItems/case-vide-128x124";
            public const string Star256x256 = "ContextualViews/FormItems/PinCode/star-256x256";
            /// <summary>
            /// Language suffixes differ in form across Helpers: "-EN" and "-FR" in capitals, "-fr"
            /// and "-uk" in lowercase for v4-token-page, and "-en" and "-fr" for the wizzard files.
            /// A path cannot be built from a language code by one rule, so each variant has to be
            /// picked by its own constant.
            /// </summary>
            public const string AideTelecommande1EN = "ContextualViews/Helpers/aide-telecommande-1-EN";
            public const string AideTelecommande1FR = "ContextualViews/Helpers/aide-telecommande-1-FR";
            public const string AideTelecommandeEN = "ContextualViews/Helpers/aide-telecommande-EN";
            public const string AideTelecommandeFR = "ContextualViews/Helpers/aide-telecommande-FR";
            public const string BdUhdMenusRenvetecLifestyle1920x811 = "ContextualViews/Helpers/bd-uhd-menus-renvetec-lifestyle-1920x811";
            public const string HelpMenuButton = "ContextualViews/Helpers/help-menu-button";
            /// <summary>
            /// The underscores in "shared_folder_enable" are kept, and only the first letter is
            /// capitalised, giving Shared_folder_enable rather than a fully Pascal-case name.
            /// </summary>
            public const string Shared_folder_enable = "ContextualViews/Helpers/shared_folder_enable";
            /// <summary>
            /// The token page pairs fr with uk, not with en as the other Helpers pairs do, and the
            /// constants follow as V4TokenPageFr and V4TokenPageUk.
            /// </summary>
            public const string V4TokenPageFr = "ContextualViews/Helpers/v4-token-page-fr";
            public const string V4TokenPageUk = "ContextualViews/Helpers/v4-token-page-uk";
            /// <summary>
            /// These file names spell "wizzard" with two z's, and the constants keep that spelling.
            /// A search for the Wizard prefabs does not find these images.
            /// </summary>
            public const string WizzardTelecommandeEpisodeSuivantPrecedent = "ContextualViews/Helpers/wizzard-telecommande-episode-suivant-precedent";
            public const string WizzardTelecommandeRenvetecHdrP1En = "ContextualViews/Helpers/wizzard-telecommande-renvetec-hdr-p1-en";
            public const string WizzardTelecommandeRenvetecHdrP1Fr = "ContextualViews/Helpers/wizzard-telecommande-renvetec-hdr-p1-fr";
            public const string WizzardTelecommandeRenvetecHdrP2En = "ContextualViews/Helpers/wizzard-telecommande-renvetec-hdr-p2-en";
            public const string WizzardTelecommandeRenvetecHdrP2Fr = "ContextualViews/Helpers/wizzard-telecommande-renvetec-hdr-p2-fr";
            public const string WizzardTelecommandeRenvetecMenu = "ContextualViews/Helpers/wizzard-telecommande-renvetec-menu";
            /// <summary>
            /// RenvetecPlayer4kTokenSousLecteur follows the wizzard entries, so the Helpers list is
            /// not in strict alphabetical order. A new entry cannot rely on sorting to find its
            /// place.
            /// </summary>
            public const string RenvetecPlayer4kTokenSousLecteur = "ContextualViews/Helpers/renvetec-player-4k-token-sous-lecteur";
            /// <summary>
            /// The 16x16 folder holds only five icons, a subset of the names found at larger sizes.
            /// Code that swaps a size suffix on any other icon name finds no matching constant
            /// here.
            /// </summary>
            public const string IconesBarreHautModeEnfant16x16 = "ContextualViews/icons/16x16/icones-barre-haut-mode-enfant-16x16";
            public const string IconesBarreHautModeRestreint16x16 = "ContextualViews/icons/16x16/icones-barre-haut-mode-restreint-16x16";
            public const string IconesBarreHautSorts16x16 = "ContextualViews/icons/16x16/icones-barre-haut-sorts-16x16";
            public const string IconesBarreHautStatistiques16x16 = "ContextualViews/icons/16x16/icones-barre-haut-statistiques-16x16";
            public const string IconesBarreHautXAIdentifier16x16 = "ContextualViews/icons/16x16/icones-barre-haut-x-a-identifier-16x16";
            /// <summary>
            /// At 24x24 and 64x64 the change-server icon is "icones-barre-change-server", without
            /// "haut". At 96x96 both IconesBarreChangeServer96x96 and
            /// IconesBarreHautChangeServer96x96 exist as separate files.
            /// </summary>
            public const string IconesBarreChangeServer24x24 = "ContextualViews/icons/24x24/icones-barre-change-server-24x24";
            public const string IconesBarreHautAdd24x24 = "ContextualViews/icons/24x24/icones-barre-haut-add-24x24";
            public const string IconesBarreHautAnalyser24x24 = "ContextualViews/icons/24x24/icones-barre-haut-analyser-24x24";
            public const string IconesBarreHautBack24x24 = "ContextualViews/icons/24x24/icones-barre-haut-back-24x24";
            public const string IconesBarreHautCaseCochee24x24 = "ContextualViews/icons/24x24/icones-barre-haut-case-cochee-24x24";
            public const string IconesBarreHautCaseNonCochee24x24 = "ContextualViews/icons/24x24/icones-barre-haut-case-non-cochee-24x24";
            public const string IconesBarreHautChangeUser24x24 = "ContextualViews/icons/24x24/icones-barre-haut-change-user-24x24";
            public const string IconesBarreHautChangerBibliotheque24x24 = "ContextualViews/icons/24x24/icones-barre-haut-changer-bibliotheque-24x24";
            public const string IconesBarreHautChangerImage24x24 = "ContextualViews/icons/24x24/icones-barre-haut-changer-image-24x24";
            public const string IconesBarreHautCopy24x24 = "ContextualViews/icons/24x24/icones-barre-haut-copy-24x24";
            public const string IconesBarreHautCut24x24 = "ContextualViews/icons/24x24/icones-barre-haut-cut-24x24";
            public const string IconesBarreHautDelete24x24 = "ContextualViews/icons/24x24/icones-barre-haut-delete-24x24";
            /// <summary>
            /// "delete2-24x24" becomes IconesBarreHautDelete224x24, where the 2 of delete2 joins
            /// the size. The Vu2 and Vu3 names at each size merge the same way, for example
            /// Vu324x24.
            /// </summary>
            public const string IconesBarreHautDelete224x24 = "ContextualViews/icons/24x24/icones-barre-haut-delete2-24x24";
            public const string IconesBarreHautDisconnect24x24 = "ContextualViews/icons/24x24/icones-barre-haut-disconnect-24x24";
            public const string IconesBarreHautDownload24x24 = "ContextualViews/icons/24x24/icones-barre-haut-download-24x24";
            public const string IconesBarreHautDune24x24 = "ContextualViews/icons/24x24/icones-barre-haut-dune-24x24";
            public const string IconesBarreHautEdit24x24 = "ContextualViews/icons/24x24/icones-barre-haut-edit-24x24";
            public const string IconesBarreHautFilters24x24 = "ContextualViews/icons/24x24/icones-barre-haut-filters-24x24";
            /// <summary>
            /// Fullscreen here and Refresh further down exist at 24x24 but not in the 64x64 list.
            /// The 96x96 list has no Refresh, and only a fullscreen_128x128 entry, so not every
            /// icon exists at every size.
            /// </summary>
            public const string IconesBarreHautFullscreen24x24 = "ContextualViews/icons/24x24/icones-barre-haut-fullscreen-24x24";
            public const string IconesBarreHautGroup24x24 = "ContextualViews/icons/24x24/icones-barre-haut-group-24x24";
            public const string IconesBarreHautHome24x24 = "ContextualViews/icons/24x24/icones-barre-haut-home-24x24";
            public const string IconesBarreHautIdentifierDeNouveau24x24 = "ContextualViews/icons/24x24/icones-barre-haut-identifier-de-nouveau-24x24";
            public const string IconesBarreHautInfos24x24 = "ContextualViews/icons/24x24/icones-barre-haut-infos-24x24";
            public const string IconesBarreHautLogout24x24 = "ContextualViews/icons/24x24/icones-barre-haut-logout-24x24";
            public const string IconesBarreHautLoupe24x24 = "ContextualViews/icons/24x24/icones-barre-haut-loupe-24x24";
            public const string IconesBarreHautModeEnfant24x24 = "ContextualViews/icons/24x24/icones-barre-haut-mode-enfant-24x24";
            public const string IconesBarreHautModeRestreint24x24 = "ContextualViews/icons/24x24/icones-barre-haut-mode-restreint-24x24";
            public const string IconesBarreHautNewFolder24x24 = "ContextualViews/icons/24x24/icones-barre-haut-new-folder-24x24";
            public const string IconesBarreHautOffline24x24 = "ContextualViews/icons/24x24/icones-barre-haut-offline-24x24";
            public const string IconesBarreHautPaste24x24 = "ContextualViews/icons/24x24/icones-barre-haut-paste-24x24";
            public const string IconesBarreHautPlay24x24 = "ContextualViews/icons/24x24/icones-barre-haut-play-24x24";
            public const string IconesBarreHautRefresh24x24 = "ContextualViews/icons/24x24/icones-barre-haut-refresh-24x24";
            public const string IconesBarreHautRemote24x24 = "ContextualViews/icons/24x24/icones-barre-haut-remote-24x24";
            public const string IconesBarreHautRename24x24 = "ContextualViews/icons/24x24/icones-barre-haut-rename-24x24";
            public const string IconesBarreHautSelect24x24 = "ContextualViews/icons/24x24/icones-barre-haut-select-24x24";
            public const string IconesBarreHautSelectAll24x24 = "ContextualViews/icons/24x24/icones-barre-haut-select-all-24x24";
            public const string IconesBarreHautSettings24x24 = "ContextualViews/icons/24x24/icones-barre-haut-settings-24x24";
            public const string IconesBarreHautSorts24x24 = "ContextualViews/icons/24x24/icones-barre-haut-sorts-24x24";
            public const string IconesBarreHautStatistiques24x24 = "ContextualViews/icons/24x24/icones-barre-haut-statistiques-24x24";
            public const string IconesBarreHautVu24x24 = "ContextualViews/icons/24x24/icones-barre-haut-vu-24x24";
            public const string IconesBarreHautVu224x24 = "ContextualViews/icons/24x24/icones-barre-haut-vu2-24x24";
            public const string IconesBarreHautVu324x24 = "ContextualViews/icons/24x24/icones-barre-haut-vu3-24x24";
            public const string IconesBarreHautXAIdentifier24x24 = "ContextualViews/icons/24x24/icones-barre-haut-x-a-identifier-24x24";
            /// <summary>
            /// The 24x24, 64x64 and 96x96 groups each end with their RenvetecMarket icon after the
            /// x-a-identifier entry, outside the otherwise alphabetical order.
            /// </summary>
            public const string IconesBarreHautRenvetecMarket24x24 = "ContextualViews/icons/24x24/icones-barre-haut-renvetec-market-24x24";
            /// <summary>
            /// The 64x64 group has 43 entries against 44 at 24x24. It lacks Fullscreen and Refresh
            /// and adds IconesChoixPostersFanartsFleche64x64, which has no counterpart at any other
            /// size.
            /// </summary>
            public const string IconesBarreChangeServer64x64 = "ContextualViews/icons/64x64/icones-barre-change-server-64x64";
            public const string IconesBarreHautAdd64x64 = "ContextualViews/icons/64x64/icones-barre-haut-add-64x64";
            public const string IconesBarreHautAnalyser64x64 = "ContextualViews/icons/64x64/icones-barre-haut-analyser-64x64";
            public const string IconesBarreHautBack64x64 = "ContextualViews/icons/64x64/icones-barre-haut-back-64x64";
            public const string IconesBarreHautCaseCochee64x64 = "ContextualViews/icons/64x64/icones-barre-haut-case-cochee-64x64";
            public const string IconesBarreHautCaseNonCochee64x64 = "ContextualViews/icons/64x64/icones-barre-haut-case-non-cochee-64x64";
            public const string IconesBarreHautChangeUser64x64 = "ContextualViews/icons/64x64/icones-barre-haut-change-user-64x64";
            public const string IconesBarreHautChangerBibliotheque64x64 = "ContextualViews/icons/64x64/icones-barre-haut-changer-bibliotheque-64x64";
            public const string IconesBarreHautChangerImage64x64 = "ContextualViews/icons/64x64/icones-barre-haut-changer-image-64x64";
            public const string IconesBarreHautCopy64x64 = "ContextualViews/icons/64x64/icones-barre-haut-copy-64x64";
            public const string IconesBarreHautCut64x64 = "ContextualViews/icons/64x64/icones-barre-haut-cut-64x64";
            public const string IconesBarreHautDelete64x64 = "ContextualViews/icons/64x64/icones-barre-haut-delete-64x64";
            public const string IconesBarreHautDelete264x64 = "ContextualViews/icons/64x64/icones-barre-haut-delete2-64x64";
            public const string IconesBarreHautDisconnect64x64 = "ContextualViews/icons/64x64/icones-barre-haut-disconnect-64x64";
            public const string IconesBarreHautDownload64x64 = "ContextualViews/icons/64x64/icones-barre-haut-download-64x64";
            public const string IconesBarreHautDune64x64 = "ContextualViews/icons/64x64/icones-barre-haut-dune-64x64";
            public const string IconesBarreHautEdit64x64 = "ContextualViews/icons/64x64/icones-barre-haut-edit-64x64";
            public const string IconesBarreHautFilters64x64 = "ContextualViews/icons/64x64/icones-barre-haut-filters-64x64";
            public const string IconesBarreHautGroup64x64 = "ContextualViews/icons/64x64/icones-barre-haut-group-64x64";
            public const string IconesBarreHautHome64x64 = "ContextualViews/icons/64x64/icones-barre-haut-home-64x64";
            public const string IconesBarreHautIdentifierDeNouveau64x64 = "ContextualViews/icons/64x64/icones-barre-haut-identifier-de-nouveau-64x64";
            public const string IconesBarreHautInfos64x64 = "ContextualViews/icons/64x64/icones-barre-haut-infos-64x64";
            public const string IconesBarreHautLogout64x64 = "ContextualViews/icons/64x64/icones-barre-haut-logout-64x64";
            public const string IconesBarreHautLoupe64x64 = "ContextualViews/icons/64x64/icones-barre-haut-loupe-64x64";
            public const string IconesBarreHautModeEnfant64x64 = "ContextualViews/icons/64x64/icones-barre-haut-mode-enfant-64x64";
            public const string IconesBarreHautModeRestreint64x64 = "ContextualViews/icons/64x64/icones-barre-haut-mode-restreint-64x64";
            public const string IconesBarreHautNewFolder64x64 = "ContextualViews/icons/64x64/icones-barre-haut-new-folder-64x64";
            public const string IconesBarreHautOffline64x64 = "ContextualViews/icons/64x64/icones-barre-haut-offline-64x64";
            public const string IconesBarreHautPaste64x64 = "ContextualViews/icons/64x64/icones-barre-haut-paste-64x64";
            public const string IconesBarreHautPlay64x64 = "ContextualViews/icons/64x64/icones-barre-haut-play-64x64";
            public const string IconesBarreHautRemote64x64 = "ContextualViews/icons/64x64/icones-barre-haut-remote-64x64";
            public const string IconesBarreHautRename64x64 = "ContextualViews/icons/64x64/icones-barre-haut-rename-64x64";
            public const string IconesBarreHautSelect64x64 = "ContextualViews/icons/64x64/icones-barre-haut-select-64x64";
            public const string IconesBarreHautSelectAll64x64 = "ContextualViews/icons/64x64/icones-barre-haut-select-all-64x64";
            public const string IconesBarreHautSettings64x64 = "ContextualViews/icons/64x64/icones-barre-haut-settings-64x64";
            public const string IconesBarreHautSorts64x64 = "ContextualViews/icons/64x64/icones-barre-haut-sorts-64x64";
            public const string IconesBarreHautStatistiques64x64 = "ContextualViews/icons/64x64/icones-barre-haut-statistiques-64x64";
            public const string IconesBarreHautVu64x64 = "ContextualViews/icons/64x64/icones-barre-haut-vu-64x64";
            public const string IconesBarreHautVu264x64 = "ContextualViews/icons/64x64/icones-barre-haut-vu2-64x64";
            public const string IconesBarreHautVu364x64 = "ContextualViews/icons/64x64/icones-barre-haut-vu3-64x64";
            public const string IconesBarreHautXAIdentifier64x64 = "ContextualViews/icons/64x64/icones-barre-haut-x-a-identifier-64x64";
            public const string IconesBarreHautRenvetecMarket64x64 = "ContextualViews/icons/64x64/icones-barre-haut-renvetec-market-64x64";
            public const string IconesChoixPostersFanartsFleche64x64 = "ContextualViews/icons/64x64/icones-choix-posters-fanarts-fleche-64x64";
            /// <summary>
            /// The 96x96 folder mixes short file names without a prefix, such as actor and
            /// calendar, with the icones-barre series. The constants keep both styles.
            /// </summary>
            public const string Actor = "ContextualViews/icons/96x96/actor";
            public const string Audio = "ContextualViews/icons/96x96/audio";
            public const string Calendar = "ContextualViews/icons/96x96/calendar";
            public const string CodecVideo = "ContextualViews/icons/96x96/codec-video";
            public const string Container = "ContextualViews/icons/96x96/container";
            public const string Delete = "ContextualViews/icons/96x96/delete";
            public const string Director = "ContextualViews/icons/96x96/director";
            public const string EditText = "ContextualViews/icons/96x96/edit-text";
            /// <summary>
            /// These four files sit in the 96x96 folder but carry 128x128 in their names. The
            /// constant follows the file name, so the size in an identifier does not tell which
            /// folder it comes from. Fullscreen_128x128 keeps its underscore while the other three
            /// drop their hyphens.
            /// </summary>
            public const string Fullscreen_128x128 = "ContextualViews/icons/96x96/fullscreen_128x128";
            public const string Hdr = "ContextualViews/icons/96x96/hdr";
            public const string IconForward128x128 = "ContextualViews/icons/96x96/icon-forward-128x128";
            public const string IconLoading128x128 = "ContextualViews/icons/96x96/icon-loading-128x128";
            public const string IconPause96x96 = "ContextualViews/icons/96x96/icon-pause-96x96";
            public const string IconPlay96x96 = "ContextualViews/icons/96x96/icon-play-96x96";
            public const string IconRewind128x128 = "ContextualViews/icons/96x96/icon-rewind-128x128";
            public const string IconSettings96x96 = "ContextualViews/icons/96x96/icon-settings-96x96";
            public const string IconVolume96x96 = "ContextualViews/icons/96x96/icon-volume-96x96";
            public const string IconeCacheManager = "ContextualViews/icons/96x96/icone-cache-manager";
            public const string IconesBarreChangeCollection = "ContextualViews/icons/96x96/icones-barre-change-collection";
            public const string IconesBarreChangeServer96x96 = "ContextualViews/icons/96x96/icones-barre-change-server-96x96";
            public const string IconesBarreCreerSansIdentifier = "ContextualViews/icons/96x96/icones-barre-creer-sans-identifier";
            public const string IconesBarreCroix = "ContextualViews/icons/96x96/icones-barre-croix";
            /// <summary>
            /// No icones-barre-haut-add file is listed at 96x96, unlike at 24x24 and 64x64. Several
            /// entries in this group also carry no size suffix, such as IconesBarreHautBonus and
            /// IconesBarreHautDeplacer.
            /// </summary>
            public const string IconesBarreHautAnalyser96x96 = "ContextualViews/icons/96x96/icones-barre-haut-analyser-96x96";
            public const string IconesBarreHautBack96x96 = "ContextualViews/icons/96x96/icones-barre-haut-back-96x96";
            public const string IconesBarreHautBluRayMenus96x96 = "ContextualViews/icons/96x96/icones-barre-haut-blu-ray-menus-96x96";
            public const string IconesBarreHautBonus = "ContextualViews/icons/96x96/icones-barre-haut-bonus";
            public const string IconesBarreHautCaseCochee96x96 = "ContextualViews/icons/96x96/icones-barre-haut-case-cochee-96x96";
            public const string IconesBarreHautCaseNonCochee96x96 = "ContextualViews/icons/96x96/icones-barre-haut-case-non-cochee-96x96";
            public const string IconesBarreHautChangeServer96x96 = "ContextualViews/icons/96x96/icones-barre-haut-change-server-96x96";
            public const string IconesBarreHautChangeUser96x96 = "ContextualViews/icons/96x96/icones-barre-haut-change-user-96x96";
            public const string IconesBarreHautChangerBibliotheque96x96 = "ContextualViews/icons/96x96/icones-barre-haut-changer-bibliotheque-96x96";
            public const string IconesBarreHautChangerImage96x96 = "ContextualViews/icons/96x96/icones-barre-haut-changer-image-96x96";
            public const string IconesBarreHautCopy96x96 = "ContextualViews/icons/96x96/icones-barre-haut-copy-96x96";
            public const string IconesBarreHautCut96x96 = "ContextualViews/icons/96x96/icones-barre-haut-cut-96x96";
            public const string IconesBarreHautDelete96x96 = "ContextualViews/icons/96x96/icones-barre-haut-delete-96x96";
            public const string IconesBarreHautDelete296x96 = "ContextualViews/icons/96x96/icones-barre-haut-delete2-96x96";
            public const string IconesBarreHautDeplacer = "ContextualViews/icons/96x96/icones-barre-haut-deplacer";
            public const string IconesBarreHautDiaporamaPlay96x96 = "ContextualViews/icons/96x96/icones-barre-haut-diaporama-play-96x96";
            public const string IconesBarreHautDisconnect96x96 = "ContextualViews/icons/96x96/icones-barre-haut-disconnect-96x96";
            public const string IconesBarreHautDownload96x96 = "ContextualViews/icons/96x96/icones-barre-haut-download-96x96";
            public const string IconesBarreHautDownloadBeta96x96 = "ContextualViews/icons/96x96/icones-barre-haut-download-beta-96x96";
            public const string IconesBarreHautDune96x96 = "ContextualViews/icons/96x96/icones-barre-haut-dune-96x96";
            public const string IconesBarreHautEdit96x96 = "ContextualViews/icons/96x96/icones-barre-haut-edit-96x96";
            public const string IconesBarreHautEditAssociatedCategories = "ContextualViews/icons/96x96/icones-barre-haut-edit-associated-categories";
            public const string IconesBarreHautEncours96x96 = "ContextualViews/icons/96x96/icones-barre-haut-encours-96x96";
            public const string IconesBarreHautFavorite96x96 = "ContextualViews/icons/96x96/icones-barre-haut-favorite-96x96";
            public const string IconesBarreHautFavoriteAdd96x96 = "ContextualViews/icons/96x96/icones-barre-haut-favorite-add-96x96";
            public const string IconesBarreHautFavoriteDelete96x96 = "ContextualViews/icons/96x96/icones-barre-haut-favorite-delete-96x96";
            public const string IconesBarreHautFilters96x96 = "ContextualViews/icons/96x96/icones-barre-haut-filters-96x96";
            public const string IconesBarreHautGroup96x96 = "ContextualViews/icons/96x96/icones-barre-haut-group-96x96";
            public const string IconesBarreHautHome96x96 = "ContextualViews/icons/96x96/icones-barre-haut-home-96x96";
            public const string IconesBarreHautIdentifierDeNouveau96x96 = "ContextualViews/icons/96x96/icones-barre-haut-identifier-de-nouveau-96x96";
            public const string IconesBarreHautInfos96x96 = "ContextualViews/icons/96x96/icones-barre-haut-infos-96x96";
            /// <summary>
            /// The five IconesBarreHautIntegration entries have no size suffix and differ only by
            /// their last word.
            /// </summary>
            public const string IconesBarreHautIntegrationControl4 = "ContextualViews/icons/96x96/icones-barre-haut-integration-control4";
            public const string IconesBarreHautIntegrationCrestron = "ContextualViews/icons/96x96/icones-barre-haut-integration-crestron";
            public const string IconesBarreHautIntegrationDefaut = "ContextualViews/icons/96x96/icones-barre-haut-integration-defaut";
            public const string IconesBarreHautIntegrationRti = "ContextualViews/icons/96x96/icones-barre-haut-integration-rti";
            public const string IconesBarreHautIntegrationSavant = "ContextualViews/icons/96x96/icones-barre-haut-integration-savant";
            public const string IconesBarreHautLanguage96x96 = "ContextualViews/icons/96x96/icones-barre-haut-language-96x96";
            public const string IconesBarreHautLogout96x96 = "ContextualViews/icons/96x96/icones-barre-haut-logout-96x96";
            public const string IconesBarreHautLoupe96x96 = "ContextualViews/icons/96x96/icones-barre-haut-loupe-96x96";
            public const string IconesBarreHautMediaInfo = "ContextualViews/icons/96x96/icones-barre-haut-media-info";
            public const string IconesBarreHautModeEnfant96x96 = "ContextualViews/icons/96x96/icones-barre-haut-mode-enfant-96x96";
            public const string IconesBarreHautModeRestreint96x96 = "ContextualViews/icons/96x96/icones-barre-haut-mode-restreint-96x96";
            public const string IconesBarreHautNewFolder96x96 = "ContextualViews/icons/96x96/icones-barre-haut-new-folder-96x96";
            /// <summary>
            /// Nonvu is a single word in the file name "nonvu", so the constant is
            /// IconesBarreHautNonvu96x96 rather than a name with a capital V.
            /// </summary>
            public const string IconesBarreHautNonvu96x96 = "ContextualViews/icons/96x96/icones-barre-haut-nonvu-96x96";
            public const string IconesBarreHautNotifications = "ContextualViews/icons/96x96/icones-barre-haut-notifications";
            public const string IconesBarreHautOffline96x96 = "ContextualViews/icons/96x96/icones-barre-haut-offline-96x96";
            public const string IconesBarreHautOverscan96x96 = "ContextualViews/icons/96x96/icones-barre-haut-overscan-96x96";
            public const string IconesBarreHautPaste96x96 = "ContextualViews/icons/96x96/icones-barre-haut-paste-96x96";
            public const string IconesBarreHautPlay96x96 = "ContextualViews/icons/96x96/icones-barre-haut-play-96x96";
            public const string IconesBarreHautPlayAll96x96 = "ContextualViews/icons/96x96/icones-barre-haut-play-all-96x96";
            public const string IconesBarreHautReinitialiser = "ContextualViews/icons/96x96/icones-barre-haut-reinitialiser";
            public const string IconesBarreHautRemote96x96 = "ContextualViews/icons/96x96/icones-barre-haut-remote-96x96";
            public const string IconesBarreHautRename96x96 = "ContextualViews/icons/96x96/icones-barre-haut-rename-96x96";
            public const string IconesBarreHautRepeat96x96 = "ContextualViews/icons/96x96/icones-barre-haut-repeat-96x96";
            public const string IconesBarreHautSelect96x96 = "ContextualViews/icons/96x96/icones-barre-haut-select-96x96";
            public const string IconesBarreHautSelectAll96x96 = "ContextualViews/icons/96x96/icones-barre-haut-select-all-96x96";
            public const string IconesBarreHautSettings96x96 = "ContextualViews/icons/96x96/icones-barre-haut-settings-96x96";
            public const string IconesBarreHautSorts96x96 = "ContextualViews/icons/96x96/icones-barre-haut-sorts-96x96";
            public const string IconesBarreHautStatistiques96x96 = "ContextualViews/icons/96x96/icones-barre-haut-statistiques-96x96";
            public const string IconesBarreHautStatistiquesCollection = "ContextualViews/icons/96x96/icones-barre-haut-statistiques-collection";
            public const string IconesBarreHautSupport = "ContextualViews/icons/96x96/icones-barre-haut-support";
            public const string IconesBarreHautTrailer96x96 = "ContextualViews/icons/96x96/icones-barre-haut-trailer-96x96";
            public const string IconesBarreHautTransitions96x96 = "ContextualViews/icons/96x96/icones-barre-haut-transitions-96x96";
            public const string IconesBarreHautUnselect96x96 = "ContextualViews/icons/96x96/icones-barre-haut-unselect-96x96";
            public const string IconesBarreHautUnselectAll96x96 = "ContextualViews/icons/96x96/icones-barre-haut-unselect-all-96x96";
            public const string IconesBarreHautVu96x96 = "ContextualViews/icons/96x96/icones-barre-haut-vu-96x96";
            public const string IconesBarreHautVu296x96 = "ContextualViews/icons/96x96/icones-barre-haut-vu2-96x96";
            public const string IconesBarreHautVu396x96 = "ContextualViews/icons/96x96/icones-barre-haut-vu3-96x96";
            public const string IconesBarreHautXAIdentifier96x96 = "ContextualViews/icons/96x96/icones-barre-haut-x-a-identifier-96x96";
            public const string IconesBarreHautRenvetecMarket96x96 = "ContextualViews/icons/96x96/icones-barre-haut-renvetec-market-96x96";
            public const string IconesBarrePlus = "ContextualViews/icons/96x96/icones-barre-plus";
            public const string IconesBarreQuiz = "ContextualViews/icons/96x96/icones-barre-quiz";
            public const string IconesBarreRenvetec = "ContextualViews/icons/96x96/icones-barre-renvetec";
            public const string MiresVideo = "ContextualViews/icons/96x96/mires-video";
            public const string Multichanel = "ContextualViews/icons/96x96/multichanel";
            public const string Note = "ContextualViews/icons/96x96/note";
            /// <summary>
            /// Notifications1 to Notifications3 are numbered without zero padding, unlike the
            /// Loading images. The error, info and warning variants use words instead of numbers.
            /// </summary>
            public const string Notifications1 = "ContextualViews/icons/96x96/notifications-1";
            public const string Notifications2 = "ContextualViews/icons/96x96/notifications-2";
            public const string Notifications3 = "ContextualViews/icons/96x96/notifications-3";
            public const string NotificationsError = "ContextualViews/icons/96x96/notifications-error";
            public const string NotificationsInfo = "ContextualViews/icons/96x96/notifications-info";
            public const string NotificationsWarning = "ContextualViews/icons/96x96/notifications-warning";
            public const string Ratio = "ContextualViews/icons/96x96/ratio";
            public const string Star = "ContextualViews/icons/96x96/star";
            public const string Subtitle = "ContextualViews/icons/96x96/subtitle";
            public const string Synopsis = "ContextualViews/icons/96x96/synopsis";
            public const string TopMovieCover = "ContextualViews/icons/96x96/top-movie-cover";
            public const string Tri = "ContextualViews/icons/96x96/tri";
            public const string Z = "ContextualViews/icons/96x96/z";
            /// <summary>
            /// The CacheManager images use Pascal-case file names ending in Icon, which the
            /// constants copy unchanged.
            /// </summary>
            public const string AnimatedBackgroundsIcon = "ContextualViews/icons/CacheManager/AnimatedBackgroundsIcon";
            public const string DeleteIcon = "ContextualViews/icons/CacheManager/DeleteIcon";
            public const string ImagesIcon = "ContextualViews/icons/CacheManager/ImagesIcon";
            public const string OtherIcon = "ContextualViews/icons/CacheManager/OtherIcon";
            public const string SoundtracksIcon = "ContextualViews/icons/CacheManager/SoundtracksIcon";
            public const string MarketArrow = "ContextualViews/icons/Market/market-arrow";
            public const string MarketCategoryBackgrounds = "ContextualViews/icons/Market/market-category-backgrounds";
            public const string MarketSort = "ContextualViews/icons/Market/market-sort";
            public const string MarketStarRating = "ContextualViews/icons/Market/market-star-rating";
            public const string MarketZCoin = "ContextualViews/icons/Market/market-z-coin";
            /// <summary>
            /// "renvetec-market-128" has no second dimension in its file name, unlike the WxH sizes
            /// used elsewhere.
            /// </summary>
            public const string RenvetecMarket128 = "ContextualViews/icons/Market/renvetec-market-128";
            /// <summary>
            /// PanelCrossBar uses short lowercase single-word files, so the constants get plain
            /// names such as File, Select and Play. Inside Sprites the simple name File refers to
            /// this string, not to any type named File. Settings2 and Support2 have no un-numbered
            /// siblings in this folder.
            /// </summary>
            public const string Edit = "ContextualViews/icons/PanelCrossBar/edit";
            public const string File = "ContextualViews/icons/PanelCrossBar/file";
            public const string Filters = "ContextualViews/icons/PanelCrossBar/filters";
            public const string Groups = "ContextualViews/icons/PanelCrossBar/groups";
            public const string Identify = "ContextualViews/icons/PanelCrossBar/identify";
            public const string Info = "ContextualViews/icons/PanelCrossBar/info";
            public const string Modules = "ContextualViews/icons/PanelCrossBar/modules";
            public const string Music = "ContextualViews/icons/PanelCrossBar/music";
            public const string Network = "ContextualViews/icons/PanelCrossBar/network";
            public const string Play = "ContextualViews/icons/PanelCrossBar/play";
            public const string Select = "ContextualViews/icons/PanelCrossBar/select";
            public const string Settings2 = "ContextualViews/icons/PanelCrossBar/settings2";
            public const string Slideshow = "ContextualViews/icons/PanelCrossBar/slideshow";
            public const string Support2 = "ContextualViews/icons/PanelCrossBar/support2";
            public const string Tags = "ContextualViews/icons/PanelCrossBar/tags";
            public const string Various = "ContextualViews/icons/PanelCrossBar/various";
            public const string Video = "ContextualViews/icons/PanelCrossBar/video";
            /// <summary>
            /// RenvetecNas comes after Video, outside the alphabetical order of this folder.
            /// </summary>
            public const string RenvetecNas = "ContextualViews/icons/PanelCrossBar/renvetec-nas";
            /// <summary>
            /// The folder here is RestrictModes, in the plural, while the prefab folder in Prefabs
            /// is RestrictMode, in the singular. Each path must keep its own form.
            /// </summary>
            public const string IconeModeRestreint = "ContextualViews/icons/RestrictModes/icone-mode-restreint";
            /// <summary>
            /// The Settings icon files use the bouton- prefix, except button-list-256x256.
            /// Constants follow each file name, giving BoutonCompte next to ButtonList256x256.
            /// </summary>
            public const string BoutonCompte = "ContextualViews/icons/Settings/bouton-compte";
            public const string BoutonDossiers = "ContextualViews/icons/Settings/bouton-dossiers";
            public const string BoutonIdentifications = "ContextualViews/icons/Settings/bouton-identifications";
            public const string BoutonOutils = "ContextualViews/icons/Settings/bouton-outils";
            public const string BoutonPartage = "ContextualViews/icons/Settings/bouton-partage";
            public const string ButtonList256x256 = "ContextualViews/icons/Settings/button-list-256x256";
            /// <summary>
            /// Underscores and mixed case inside these file names survive in the constants, as in
            /// AboutMediaInfo_Logo. Hyphens are still dropped, as in AboutFfmpegLogo.
            /// </summary>
            public const string AboutFfmpegLogo = "ContextualViews/icons/Technologies/about-ffmpeg-logo";
            public const string AboutLogo_SQLitePractice = "ContextualViews/icons/Technologies/about-Logo_SQLitePractice";
            public const string AboutMediaInfo_Logo = "ContextualViews/icons/Technologies/about-MediaInfo_Logo";
            public const string AboutMono = "ContextualViews/icons/Technologies/about-mono";
            public const string AboutOpenSubtitles = "ContextualViews/icons/Technologies/about-open-subtitles";
            public const string AboutServicestack = "ContextualViews/icons/Technologies/about-Servicestack";
            public const string AboutThetvdb = "ContextualViews/icons/Technologies/about-thetvdb";
            public const string AboutUnity3d = "ContextualViews/icons/Technologies/about-unity3d";
            public const string Cat = "ContextualViews/icons/Technologies/cat";
            public const string IconServicestack = "ContextualViews/icons/Technologies/icon-servicestack";
            public const string LogoYoutubeDark = "ContextualViews/icons/Technologies/logo-youtube-dark";
            public const string LogoYoutube = "ContextualViews/icons/Technologies/logo-youtube";
            public const string TmdbLogo = "ContextualViews/icons/Technologies/tmdbLogo";
            /// <summary>
            /// The folder segment "icons/renvetec" is lowercase, while the logo images listed below
            /// live in a separate Logos folder.
            /// </summary>
            public const string LogoRenvetecEcranLogin = "ContextualViews/icons/renvetec/logo-renvetec-ecran-login";
            /// <summary>
            /// Loading01 to Loading10 use two-digit zero padding, so they sort in numeric order by
            /// name, with Loading10 after Loading09. There is no array, so code that steps through
            /// them must list each constant.
            /// </summary>
            public const string Loading01 = "ContextualViews/Loaders/loading01";
            public const string Loading02 = "ContextualViews/Loaders/loading02";
            public const string Loading03 = "ContextualViews/Loaders/loading03";
            public const string Loading04 = "ContextualViews/Loaders/loading04";
            public const string Loading05 = "ContextualViews/Loaders/loading05";
            public const string Loading06 = "ContextualViews/Loaders/loading06";
            public const string Loading07 = "ContextualViews/Loaders/loading07";
            public const string Loading08 = "ContextualViews/Loaders/loading08";
            public const string Loading09 = "ContextualViews/Loaders/loading09";
            public const string Loading10 = "ContextualViews/Loaders/loading10";
            public const string LogoExplorer = "ContextualViews/Logos/LogoExplorer";
            public const string LogoRenvetecMediaCenter = "ContextualViews/Logos/LogoRenvetecMediaCenter";
            public const string LogoRenvetecQuiz = "ContextualViews/Logos/LogoRenvetecQuiz";
            /// <summary>
            /// The file name contains "-BlackBackground" after "LogoRenvetecVideo". The hyphen is
            /// dropped in the constant name.
            /// </summary>
            public const string LogoRenvetecVideoBlackBackground = "ContextualViews/Logos/LogoRenvetecVideo-BlackBackground";
            /// <summary>
            /// The two Scrollbars images follow the usual hyphen rule, giving Scrollbar720pBouton
            /// and Scrollbar720pFond.
            /// </summary>
            public const string Scrollbar720pBouton = "ContextualViews/Scrollbars/scrollbar-720p-bouton";
            public const string Scrollbar720pFond = "ContextualViews/Scrollbars/scrollbar-720p-fond";
            /// <summary>
            /// The three bar images live in the Sliders folder rather than under icons/96x96, even
            /// though their names end in 96x96. They are the last Sprites members.
            /// </summary>
            public const string BarCenter96x96 = "ContextualViews/Sliders/bar-center-96x96";
            public const string BarLeft96x96 = "ContextualViews/Sliders/bar-left-96x96";
            public const string BarRight96x96 = "ContextualViews/Sliders/bar-right-96x96";
        }
    }
}
