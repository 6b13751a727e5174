namespace Renvetec.Api.Common.Containers
{
    /// <summary>
    /// A named menu whose first pictures are to be fetched ahead of time.
    /// </summary>
    public class MenuToPreloadPicturesFrom
    {
        public MenuName MenuName { get; set; }
        public int PictureToPreloadCount { get; set; }
    }
}
