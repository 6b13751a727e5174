/*
 * Represents one explorer entry, either a file or a folder, as a data holder plus a component that
 * exposes it read-only. The path is the file's Uri, otherwise the folder's path, otherwise null.
 * The forwarding properties read _data directly, so it must be assigned before they are used.
 */
using Assets.Scripts.Business.Results;
using UnityEngine;
using UnityEngine.UI;
using Renvetec.Api.Common.Results;

namespace Assets.Scripts.Components.RenvetecExplorer
{
    /// <summary>
    /// Holds one entry's button type, size, extension and its file or folder.
    /// </summary>
    public class ZappExFileResultData
    {
        public RenvetecExplorerButtonTypes ButtonType { set; get; }
        public long FileSize { set; get; }
        public string Extension { set; get; }
        public FileResult File { set; get; }
        public FolderInfo Folder { set; get; }
    }

    public class ZappExFileResultComponent : MonoBehaviour
    {
        #region public fields
        /// <summary>
        /// Static, so a single value is shared by every instance.
        /// </summary>
        public static ZappExFileResultComponent Current;
        public static ZappExFileResultComponent LastSelected;

        public Image LogoImage;
        public Image OptionsImage;
        public Text FileNameText;
        public Button Button;
        public GameObject PlayingMusicLogo;
        public Animator Animator;
        public string ZappExFileResultPath
        {
            get
            {
                // A file takes precedence: when both File and Folder are set, the file's Uri is
                // returned.
                if (File != null)
                {
                    return File.Uri;
                }
                if (Folder != null)
                {
                    return Folder.Path;
                }

                return null;
            }
        }
        public long FileSize => _data.FileSize;
        public string Extension => _data.Extension;
        public RenvetecExplorerButtonTypes ButtonType => _data.ButtonType;
        public FolderInfo Folder => _data.Folder;
        public FileResult File => _data.File;
        /// <summary>
        /// Stored independently of _data.
        /// </summary>
        public int Index { get; set; }
        #endregion

        #region private fields
        private bool _isHighlighted;
        private ZappExFileResultData _data;
        private ZappitiExplorerComponent _parent;

        private bool _isActive = true;
        #endregion
    }
}
