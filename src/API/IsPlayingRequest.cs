/*
 * Request asking whether playback is in progress; it carries only the ApiKey.
 */
using System;

namespace Assets.Scripts.API
{
	public class IsPlayingRequest
	{
		public Guid ApiKey { get; set; }
	}
}
