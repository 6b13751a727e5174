/*
 * Technical details of a media file: container, video aspect, definition, codec and frame rate,
 * audio channels, codec, languages and profile, subtitles, and an integer runtime.
 */
namespace Assets.Scripts.API
{
	public class TechnicalInfo
	{
		public string Container { get; set; }
		public string VideoAspectRatio { get; set; }
		public string VideoDefinition { get; set; }
		public string VideoCodec { get; set; }
		public string VideoFramerate { get; set; }
		public string AudioChannels { get; set; }
		public string AudioCodec { get; set; }
		public string AudioLanguages { get; set; }
		public string Subtitles { get; set; }
		public int Runtime { get; set; }
		public string AudioFormatProfile { get; set; }
	}
}
