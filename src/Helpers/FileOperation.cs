/*
 * Describes a pending paste of files into a folder as a cut or copy.
 */
using Assets.Scripts.Framework;

namespace Assets.Scripts.Helpers
{
    public class FileOperation
    {
        public ClientTask Task;
        public string[] fileToPaste;
        public string DestinationFolder;
        public bool IsCutOperation;
        public bool ReplaceFileIfConflit;
    }
}
