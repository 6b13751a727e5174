namespace Assets.Scripts.Framework
{
    /// <summary>
    /// Stands in for the Windows list of network shares of this machine, which only Windows keeps:
    /// here the list is empty, so no path lies on a share and no path has a UNC name.
    /// </summary>
    public class ShareCollection
    {
        public Share PathToShare(string path)
        {
            return null;
        }

        public string PathToUnc(string path)
        {
            return null;
        }
    }

    public class Share
    {
        public ShareType ShareType { get; set; }
    }
}
