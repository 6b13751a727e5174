/*
 * Wraps one media source, opened from a file path or read from a stream with a chunk size (65536
 * by default) handed to the base class, and exposes its streams grouped by kind: video, audio,
 * text, image, chapter and menu. The base class supplies the shared mediaInfo handle and one count
 * per kind. Each property builds its dictionary on first read by creating a stream object for
 * every index from 0 to count minus one, passing each the same handle and its index. The
 * dictionary is then cached in a private field, so later reads return that instance without
 * building again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Framework.MediaInfoClass.Models.StreamKindClass;

namespace Assets.Scripts.Framework.MediaInfoClass
{
    /// <summary>
    /// التحليل السريع لمعلومات الوسائط في الملف ، وجلب الدفق العام والفيديو ودفق الصوت ونص نص الصورة فصل الدفق
    /// </summary>
    public sealed class MediaFile : GeneralStream
    {
        /// <summary>
        /// 根据媒体文件路径创建实例
        /// </summary>
        public MediaFile(String filePath)
            : base(filePath)
        {
        }

        /// <summary>
        /// 根据媒体数据流创建实例
        /// </summary>
        public MediaFile(Stream stream, Int32 chunkSize = 65536)
            : base(stream, chunkSize)
        {
        }

        /// <summary>
        /// Stays null until Video is first read; once built, this class never resets it, so a later
        /// change in videoCount is not reflected.
        /// </summary>
        private IDictionary<Int32, VideoStream> _Video;

        /// <summary>
        /// 视频流类集
        /// </summary>
        public IDictionary<Int32, VideoStream> Video
        {
            get
            {
                if (this._Video == null)
                {
                    // Capacity is preset to the count so filling never resizes; with videoCount 0
                    // the result is an empty but non-null dictionary, which is still cached.
                    this._Video = new Dictionary<Int32, VideoStream>(this.videoCount);
                    for (Int32 i = 0; i < this.videoCount; i++)
                    {
                        // Keys equal the index handed to VideoStream, e.g. videoCount 2 gives keys
                        // 0 and 1, each wrapping the stream at that position in the shared
                        // mediaInfo.
                        this._Video.Add(i, new VideoStream(this.mediaInfo, i));
                    }
                }
                // Callers get the cached instance itself, so entries they add or remove persist
                // for every later read.
                return this._Video;
            }
        }

        private IDictionary<Int32, AudioStream> _Audio;

        /// <summary>
        /// 音频流类集
        /// </summary>
        public IDictionary<Int32, AudioStream> Audio
        {
            get
            {
                if (this._Audio == null)
                {
                    // Same lazy build as Video, driven by audioCount, with keys 0 to audioCount
                    // minus one.
                    this._Audio = new Dictionary<Int32, AudioStream>(this.audioCount);
                    for (Int32 i = 0; i < this.audioCount; i++)
                    {
                        this._Audio.Add(i, new AudioStream(this.mediaInfo, i));
                    }
                }
                return this._Audio;
            }
        }

        private IDictionary<Int32, TextStream> _Text;

        /// <summary>
        /// 文本字幕流类集
        /// </summary>
        public IDictionary<Int32, TextStream> Text
        {
            get
            {
                if (this._Text == null)
                {
                    // Same lazy build, driven by textCount.
                    this._Text = new Dictionary<int, TextStream>(this.textCount);
                    for (Int32 i = 0; i < this.textCount; i++)
                    {
                        this._Text.Add(i, new TextStream(this.mediaInfo, i));
                    }
                }
                return this._Text;
            }
        }

        private IDictionary<Int32, ImageStream> _Image;

        /// <summary>
        /// 图片流类集
        /// </summary>
        public IDictionary<Int32, ImageStream> Image
        {
            get
            {
                if (this._Image == null)
                {
                    // Same lazy build, driven by imageCount.
                    this._Image = new Dictionary<int, ImageStream>(this.imageCount);
                    for (Int32 i = 0; i < this.imageCount; i++)
                    {
                        this._Image.Add(i, new ImageStream(this.mediaInfo, i));
                    }
                }
                return this._Image;
            }
        }

        private IDictionary<Int32, ChapterStream> _Chapter;

        /// <summary>
        /// 章节流类集
        /// </summary>
        public IDictionary<Int32, ChapterStream> Chapter
        {
            get
            {
                if (this._Chapter == null)
                {
                    // Same lazy build, driven by chapterCount.
                    this._Chapter = new Dictionary<Int32, ChapterStream>(this.chapterCount);
                    for (Int32 i = 0; i < this.chapterCount; i++)
                    {
                        this._Chapter.Add(i, new ChapterStream(this.mediaInfo, i));
                    }
                }
                return this._Chapter;
            }
        }

        private IDictionary<Int32, MenuStream> _Menu;

        /// <summary>
        /// 菜单流类集
        /// </summary>
        public IDictionary<Int32, MenuStream> Menu
        {
            get
            {
                if (this._Menu == null)
                {
                    // Same lazy build, driven by menuCount.
                    this._Menu = new Dictionary<Int32, MenuStream>(this.menuCount);
                    for (Int32 i = 0; i < this.menuCount; i++)
                    {
                        this._Menu.Add(i, new MenuStream(this.mediaInfo, i));
                    }
                }
                return this._Menu;
            }
        }
    }
}
