/*
 * Asks for a picture by hash and picture type, sending an API key with the request.
 */
using System;
using Assets.Scripts.Business.Pictures;

namespace Assets.Scripts.API
{
	public class PictureRequest
	{
		public Guid ApiKey { get; set; }
		public String Hash { get; set; }
		public PictureTypeEnum Type { get; set; }
	}
}
