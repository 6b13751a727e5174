/*
 * Describes a file's audio, video, subtitle and general streams for XmlSerializer, under the
 * element names given in the attributes. Each list carries XmlElement rather than XmlArray, so
 * items appear as repeated siblings, such as several <audio> children directly inside
 * <streamdetails>, with no wrapper. The lists start empty, so an absent element leaves an empty
 * list rather than null. StreamDetailsAudio also offers two in-place clean-ups that turn raw
 * channel counts and format names into display text.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts.Helpers.AnalyseHelpers
{
    [System.Serializable()]
    public class StreamDetails
    {
        [XmlElement("audio")]
        public List<StreamDetailsAudio> Audios = new List<StreamDetailsAudio>();

        [XmlElement("subtitle")]
        public List<StreamDetailsSubtitle> Subtitles = new List<StreamDetailsSubtitle>();

        [XmlElement("video")]
        public List<StreamDetailsVideo> Videos = new List<StreamDetailsVideo>();

        [XmlElement("general")]
        public List<StreamDetailsGeneral> General = new List<StreamDetailsGeneral>();
    }


    [System.Serializable()]
    public class StreamDetailsAudio
    {
        [XmlElement("channels")]
        public string Channels;

        [XmlElement("codec")]
        public string Codec;

        [XmlElement("codec_hint")]
        public string CodecHint;

        [XmlElement("format")]
        public string Format;

        [XmlElement("format_profile")]
        public string FormatProfile;

        [XmlElement("language")]
        public string Language;

        [XmlElement("duration")]
        public string Duration;

        /// <summary>
        /// Maps a bare channel count to speaker-layout text, for example "6" to "5.1" and "3" to
        /// "2.1". Counts without a case, such as "4", and values already in that form stay as they
        /// are.
        /// </summary>
        public void UpdateChannels()
        {
            switch (Channels)
            {
                case "1":
                    Channels = "1.0";
                    break;
                case "2":
                    Channels = "2.0";
                    break;
                case "3":
                    Channels = "2.1";
                    break;
                case "6":
                    Channels = "5.1";
                    break;
                case "7":
                    Channels = "6.1";
                    break;
                case "8":
                    Channels = "7.1";
                    break;
            }
        }

        /// <summary>
        /// Order matters here. "AC-3" is renamed "Dolby Digital" first, so the TrueHD check sees
        /// the new name, and AC-3 with FormatProfile "TrueHD" ends as "Dolby TrueHD". Calling the
        /// method again changes nothing, because each result is already final.
        /// </summary>
        public void UpdateFormat()
        {
            // FORMAT
            if (Format == "MPEG Audio")
            {
                Format = "MP3";
            }

            if (Format == "AC-3")
            {
                Format = "Dolby Digital";
            }

            if (Format == "Dolby Digital" && FormatProfile == "TrueHD")
            {
                Format = "Dolby TrueHD";
            }

            // The DTS profiles "MA" and "MA / Core" both map to "DTS-HD MA"; DTS with any other
            // profile keeps "DTS".
            if (Format == "DTS" && FormatProfile == "MA")
            {
                Format = "DTS-HD MA";
            }

            if (Format == "DTS" && FormatProfile == "MA / Core")
            {
                Format = "DTS-HD MA";
            }
        }
    }

    [System.Serializable()]
    public class StreamDetailsGeneral
    {
        [XmlElement("album")]
        public string Album;

        [XmlElement("trackname")]
        public string TrackName;

        [XmlElement("tracknameposition")]
        public string TrackNamePosition;

        [XmlElement("duration")]
        public string Duration;

        [XmlElement("performer")]
        public string Performer;

        [XmlElement("genre")]
        public string Genre;

        [XmlElement("year")]
        public string Year;

        [XmlElement("comment")]
        public string Comment;

        [XmlElement("coverData")]
        public string CoverData;

        /// <summary>
        /// Format is left out of the XML and is set only in code.
        /// </summary>
        [XmlIgnore]
        public string Format;
    }


    public class StreamDetailsSubtitle
    {
        [XmlElement("language")]
        public string Language;
    }

    [System.Serializable()]
    public class StreamDetailsVideo
    {
        [XmlElement("codec")]
        public string Codec;

        [XmlElement("duration")]
        public string Duration;

        [XmlElement("framerate")]
        public string FrameRate;

        [XmlElement("height")]
        public string Height;

        [XmlElement("scantype")]
        public string ScanType;

        [XmlElement("width")]
        public string Width;

        [XmlElement("colorDepth")]
        public string ColorDepth;
    }
}
