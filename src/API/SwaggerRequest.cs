/*
 * Empty request type whose Description asks for the service's swagger description.
 */
using System.ComponentModel;

namespace Assets.Scripts.API
{
    [Description("Request the swagger description of this service")]
    public class SwaggerRequest
    {
        
    }
}
