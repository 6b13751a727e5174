
/*
 * Kinds of technical logo, from audio and container to video traits and HDR.
 */
namespace Assets.Scripts.Components.Synopsis
{
	public enum LogoType
	{
		AudioChannels,
		AudioCodec,
		Container,
		VideoAspectRatio,
		VideoCodec,
		VideoResolution,
		VideoFramerate,
		VideoColorDepth,
		VideoResolutionHDR,
		HDR
	}
}
