/*
 * Holds the fields the scraper copies from one subtitle search result; every property is a string,
 * SubDownloadsCnt included, and any field missing from the reply stays null.
 */
namespace Assets.Scripts.Components.OpenSubtitles
{
    public class SubtitlesInfo
    {
        
        public string IDSubtitleFile
        {
            get;
            set;
        }
        public string ISO639
        {
            get;
            set;
        }
        public string SubLanguageID
        {
            get;
            set;
        }
        public string LanguageName
        {
            get;
            set;
        }
        public string SubDownloadsCnt
        {
            get;
            set;
        }

      
    }
}
