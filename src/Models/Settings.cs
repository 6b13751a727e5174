
/*
 * Theme configuration: the array of menu settings, separate synopsis sizes for movies and for TV
 * episodes, and the name of the assets package. SynopsisSettings holds the width and height of the
 * background and of the poster.
 */
namespace Assets.Scripts.Models
{
    public class ThemeSettings
    {
        public Assets.Scripts.Models.MenuSettings[] MenuSettings { get; set; }
        public SynopsisSettings MovieSynopsisSettings { get; set; }
        public SynopsisSettings TVEpisodeSynopsisSettings { get; set; }
        public string AssetsPackageName { get; set; }
    }

    public class SynopsisSettings
    {
        public int BackgroundWidth { get; set; }
        public int BackgroundHeight { get; set; }

        public int PosterWidth { get; set; }
        public int PosterHeight { get; set; }
    }
}
