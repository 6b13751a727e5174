/*
 * A plain holder of one collection's preferences with no logic: languages, theme and menu look,
 * sound, parental control, episode chaining, scan and rename behaviour, and the scraper chosen for
 * each kind of data. Several values that read as numbers or choices are strings, such as
 * SoundVolume, MarkPreviousEpisodes and BluRayMenuLaunchBehaviour, so their format is set by
 * whoever reads them, not by this class.
 */
namespace Renvetec.Api.Common
{
    /// <summary>
    /// Settings of a collection, kept by the server.
    /// </summary>
    public class Settings
    {
        public string Email { get; set; }
        public string[] PurchaseList { get; set; }
        public Folder[] Folders { get; set; }
        public string Language { get; set; }
        public string InterfaceLanguage { get; set; }
        public string SubtitlePrimaryLanguage { get; set; }
        public string SubtitleSecondaryLanguage { get; set; }
        public string Theme { get; set; }
        public string MainMenuVariation { get; set; }
        public bool IsNewAllModuleActivated { get; set; }
        public bool HasAReflection { get; set; }
        public bool HeaderOnMovie { get; set; }
        public bool SountrackIconVisible { get; set; }
        public bool SoundOnPoster { get; set; }
        public bool SoundOnSynopsis { get; set; }
        public string SoundVolume { get; set; }
        public bool SoundtrackTos { get; set; }
        public bool IsAnimatedBackgroundEnabledByDefault { get; set; }
        public string ParentalControlCode { get; set; }
        public bool AutoTagAllowedForChildrenInGroups { get; set; }
        public bool NextEpisode { get; set; }
        /// <summary>
        /// TimeBetweenEpisodes is an int with no unit given in the code, and it is 0 when not set.
        /// </summary>
        public int TimeBetweenEpisodes { get; set; }
        public string MarkPreviousEpisodes { get; set; }
        public bool SeenStateAuto { get; set; }
        public string BluRayMenuLaunchBehaviour { get; set; }
        public bool ScanAtLauch { get; set; }
        public bool IsRenameAsked { get; set; }
        public bool RenameFileOnNasWhenScan { get; set; }
        public bool IsExcludeAtFirstFind { get; set; }
        /// <summary>
        /// ExcludedWords and ArticlesFilters are each one string rather than an array, so any list
        /// inside them depends on a separator that the reader expects.
        /// </summary>
        public string ExcludedWords { get; set; }
        public string ArticlesFilters { get; set; }
        public bool AddToSagaOnScrap { get; set; }
        public string MovieInfoScraper { get; set; }
        public string MoviePictureScraper { get; set; }
        public string TvShowInfoScraper { get; set; }
        public string TvShowPictureScraper { get; set; }
    }
}
