/*
 * Request bodies for listing folders and files, for reading a folder or creating it, for testing
 * credentials, for mounting a remote share, for sharing a folder and for reading or setting audio
 * codecs. Credentials are plain strings, and the user name goes by different property names: User,
 * Username and UserName. ShareFolderRequest carries only an ApiKey and a Folder.
 */
using System;
using System.Collections.Generic;
using Renvetec.Api.Common.Results;

namespace Renvetec.Api.Common.Requests
{
    // Browsing, mounting and sharing the server's storage, and its audio codec settings.

    public class FoldersRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Path { get; set; }
        public string User { get; set; }
        public string Host { get; set; }
        public string Domain { get; set; }
        public string Password { get; set; }
    }

    public class FilesRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// Extentions is a public property name, so renaming it changes what every caller sets.
        /// </summary>
        public string[] Extentions { get; set; }
    }

    public class FolderInfoRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Path { get; set; }
        /// <summary>
        /// CreateIfNotExist defaults to false when it is omitted.
        /// </summary>
        public bool CreateIfNotExist { get; set; }
    }

    public class SharedFoldersRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Path { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string Workgroup { get; set; }
    }

    public class TestCredentialRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public FolderInfo FolderInfo { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ServerMountRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Host { get; set; }
        public string Path { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }

    public class ShareFolderRequest
    {
        public Guid ApiKey { get; set; }
        public Folder Folder { get; set; }
    }

    public class CodecRipAudioRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        /// <summary>
        /// Codecs is a List that stays null unless set. SetCodecRipAudioRequest instead names one
        /// codec with a Status flag.
        /// </summary>
        public List<string> Codecs { get; set; }
    }

    public class SetCodecRipAudioRequest
    {
        public Guid ApiKey { get; set; }
        public Guid AuthKey { get; set; }
        public string Codec { get; set; }
        public bool Status { get; set; }
    }
}
