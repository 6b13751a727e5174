using System;
using System.Collections.Generic;

namespace Renvetec.Api.Common.Results
{
    // Answers of browsing, mounting and sharing the server's storage, and its audio codec
    // settings.

    public enum FolderInfoType
    {
        Default,
        Computer,
        Server,
        NetworkDevice,
        SmbDevice,
        SmbShare,
        NfsShare,
        LocalDevice,
        LocalFolder,
        Renvetec,
        RenvetecStorageFolder,
        NoMount
    }

    /// <summary>
    /// How the content of a folder is listed.
    /// </summary>
    public enum BrowseStorageMethod
    {
        DefaultPath,
        ByUnity,
        ByGTK,
        LocalFilePath,
        Direct
    }

    /// <summary>
    /// One level of a browsed storage: a computer, a share or a folder.
    /// </summary>
    public class FolderInfo
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public FolderInfoType FolderInfoType { get; set; }
        public BrowseStorageMethod BrowseStorageMethod { get; set; }
        public string Workgroup { get; set; }

        public static FolderInfo Create(string name, string path, FolderInfoType folderInfoType, BrowseStorageMethod browseStorageMethod, string workgroup = null)
        {
            return new FolderInfo
            {
                Name = name,
                Path = path,
                FolderInfoType = folderInfoType,
                BrowseStorageMethod = browseStorageMethod,
                Workgroup = workgroup
            };
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public class FoldersResult : ErrorCodeResult
    {
        public FolderInfo[] Folders { get; set; }
    }

    public class SharedFoldersResult : ErrorCodeResult
    {
        public FolderInfo[] Folders { get; set; }
    }

    public class FilesResult : ErrorCodeResult
    {
        public string[] Files { get; set; }
        public string[] FilesWithPath { get; set; }
    }

    public class FolderInfoResult : ErrorCodeResult
    {
        public StorageInfo RenvetecInfo { get; set; }
    }

    /// <summary>
    /// The identity a storage keeps in its info file.
    /// </summary>
    public class StorageInfo
    {
        public Guid StorageId { get; set; }
    }

    public class TestCredentialResult : ErrorCodeResult
    {
        public bool IsValid { get; set; }
    }

    /// <summary>
    /// MountErrorCode names the outcome of the mount (Mounted when it worked).
    /// </summary>
    public class ServerMountResult : ErrorCodeResult
    {
        public string MountErrorCode { get; set; }
        public string MountedPath { get; set; }
    }

    public class ShareFolderResult : ErrorCodeResult
    {
        public string Host { get; set; }
        public string UncPath { get; set; }
    }

    public class CodecRipAudioResult : ErrorCodeResult
    {
        public List<string> CodecsEnabled { get; set; }
    }

    public class SetCodecRipAudioResult : ErrorCodeResult
    {
    }
}
