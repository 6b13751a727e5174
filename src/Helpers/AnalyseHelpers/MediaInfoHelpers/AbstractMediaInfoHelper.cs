/*
 * Base class for helpers that read a file's stream details into a FileInfo.
 */
namespace Assets.Scripts.Helpers.AnalyseHelpers.MediaInfoHelpers
{
    public abstract class AbstractMediaInfoHelper
    {
        public abstract FileInfo GetFileInfoFromMediaInfo(string filename);
    }
}
