namespace Assets.Scripts.Business.Garvera
{
    /// <summary>
    /// A node of the Garvera video tree: a folder with Children, or a video file to download.
    /// </summary>
    public class GarveraVideoElement
    {
        public string Name { get; set; }

        public string DownloadUrl { get; set; }

        public GarveraVideoList Children { get; set; }
    }
}
