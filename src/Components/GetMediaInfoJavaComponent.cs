/*
 * Declares a MonoBehaviour that holds a lazily created AutoResetEvent and a JavaInfo result slot,
 * along with JavaInfo itself.
 */
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class GetMediaInfoJavaComponent : MonoBehaviour
    {
        private string _filename;

        public AutoResetEvent AutoResetEvent
        {
            get
            {
                // The event is created on first access in the non-signaled state, so a WaitOne
                // made before any Set blocks.
                return _autoResetEvent ?? (_autoResetEvent = new AutoResetEvent(false));
            }
        }

        public JavaInfo Result;

        private AutoResetEvent _autoResetEvent;

        private bool _hasToCompute;
    }

    /// <summary>
    /// Plain bag of string media properties, all read and written as text: frame rate, codecs,
    /// duration, language, size, channel count and subtitle.
    /// </summary>
    public class JavaInfo
    {
        public string KEY_FRAMERATE { get; set; }
        public string KEY_VIDEO_CODEC { get; set; }
        public string KEY_AUDIO_CODEC { get; set; }
        public string KEY_DURATION { get; set; }
        public string KEY_LANGUAGE { get; set; }
        public string KEY_HEIGHT { get; set; }
        public string KEY_WIDTH { get; set; }
        public string KEY_CHANNEL_COUNT { get; set; }
        public string KEY_SUBTITLE { get; set; }
    }
}
