// Stands in for the Unity engine: WWW downloads over real HTTP (and file:// reads), waited on by coroutines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly Task m_Task;
        private volatile bool m_Done;
        private string m_Error;
        private byte[] m_Bytes;

        public WWW(string url)
            : this(url, null, null)
        {
        }

        /// <summary>A GET, or a POST of postData when it is given, with the given headers.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            this.m_Task = Task.Run(() => this.Download(postData, headers));
        }

        public string url { get; }

        public bool isDone => this.m_Done;

        /// <summary>
        /// Progress here jumps from 0 straight to 1 when the task ends, unlike Unity, which reports
        /// fractional progress while the download runs.
        /// </summary>
        public float progress => this.m_Done ? 1f : 0f;

        /// <summary>Null while downloading and on success; else the failure, e.g. "404 Not Found".</summary>
        public string error => this.m_Done ? this.m_Error : null;

        public byte[] bytes => this.m_Done ? this.m_Bytes ?? new byte[0] : new byte[0];

        public string text => Encoding.UTF8.GetString(this.bytes);

        public Texture2D textureNonReadable
        {
            get
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(this.bytes, true);
                return texture;
            }
        }

        public override bool keepWaiting => !this.m_Done;

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        /// <summary>
        /// The clip here is empty and only named after the URL's file name; the downloaded bytes
        /// and all three arguments are ignored, unlike Unity, which decodes the audio data.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType) => new AudioClip { name = Path.GetFileNameWithoutExtension(this.url) };

        public AudioClip GetAudioClipCompressed() => this.GetAudioClip(false, false, AudioType.OGGVORBIS);

        /// <summary>
        /// This does nothing in this stub, unlike Unity, which aborts an unfinished download and
        /// frees its data.
        /// </summary>
        public void Dispose()
        {
        }

        private async Task Download(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(this.url);
                if (uri.IsFile)
                {
                    this.m_Bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }

                using (HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }

                    foreach (KeyValuePair<string, string> header in headers ?? new Dictionary<string, string>())
                    {
                        if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }

                    using (HttpResponseMessage response = await Client.SendAsync(request).ConfigureAwait(false))
                    {
                        this.m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            this.m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                this.m_Error = e.Message;
            }
            finally
            {
                this.m_Done = true;
            }
        }
    }
}
