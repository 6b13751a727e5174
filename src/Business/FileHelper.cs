/*
 * Finds the configured folder that contains a media path, preferring the longest matching folder
 * path.
 */
using System.Linq;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business
{
    public class FileHelper
    {
        /// <summary>
        /// Read once in the constructor, so a later reassignment of Settings.Folders is not seen by
        /// this instance.
        /// </summary>
        private readonly Folder[] _folders;

        public FileHelper()
        {
            _folders = ZappitiBusiness.Instance.Settings.Folders;
        }

        public Folder GetFolderFor(string mediaPath)
        {
            if (_folders == null || _folders.Length == 0)
            {
                return null;
            }

            // Prefix match, then the longest path wins: with "/media" and "/media/movies",
            // "/media/movies/a.mkv" matches both and returns "/media/movies". No match leaves the
            // array empty, giving null.
            var arrayFolder = _folders.Where(k => k.Path != null && mediaPath.StartsWith(k.Path)).ToArray();
            return arrayFolder.Where(k2 => k2.Path.Length == arrayFolder.Max(k => k.Path.Length)).FirstOrDefault();

        }
    }
}
