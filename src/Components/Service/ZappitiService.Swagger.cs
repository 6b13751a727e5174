/*
 * Serves a swagger description of every `On` overload marked with `Description`, returned as a
 * string so `OnMessage` sends it without re-serializing.
 */
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using Assets.Scripts.API;
using Assets.Scripts.Business;
using Assets.Scripts.Components.Service.Swagger;

namespace Assets.Scripts.Components.Service
{
	partial class ZappitiService
	{
		[Description("Request the swagger description of this service")]
		public string On(SwaggerRequest request)
		{
			return new SwaggerFactory
			{
				GetRequestName = m =>
				{
					var parameter = m.GetParameters().FirstOrDefault();
					if (parameter == null)
						return "";

					// Strips the suffix, so "IsAliveRequest" becomes "IsAlive", the same path
					// segment `OnMessage` appends "Request" to.
					return parameter.ParameterType.Name.Substring(0, parameter.ParameterType.Name.Length - "Request".Length);
				},
				InfoTitle = "Zappiti Player API",
				InfoDescription = "Move your app forward with the Zappiti Player API. Use http://your-player-ip:8990/ as base URL for your requests.",
				InfoVersion = UnityVersion.Version,
				Host = "127.0.0.1:8990",
				XVerverUrl = "http://{ip-address}:8990/",
				BasePath = "/"
			}.ToSwagger(this.GetType().GetMethods().Where(k => k.Name == "On" && k.GetCustomAttributes(typeof (DescriptionAttribute), false).Any()).ToArray());
		}
	}
}
