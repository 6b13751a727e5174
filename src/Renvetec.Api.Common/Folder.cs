using System;

namespace Renvetec.Api.Common
{
    /// <summary>
    /// A folder of the library that scans look into: a local path, a removable device (by
    /// storage id) or a network share (by host).
    /// </summary>
    public class Folder
    {
        public FolderType Type { get; set; }
        public string Path { get; set; }
        public Guid StorageId { get; set; }
        public string VolumeLabel { get; set; }
        public string Host { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string UserCryptedPassword { get; set; }
    }
}
