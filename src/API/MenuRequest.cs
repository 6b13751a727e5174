/*
 * Menu content request; ApiHelper maps Type (menu, category or item) into the API's menu type.
 */
using System;
using System.ComponentModel;

namespace Assets.Scripts.API
{
    [Description("Request the content of a menu for the current Renvetec Collection")]
    public class MenuRequest
    {
        public Guid ApiKey { get; set; }
        public Guid Id { get; set; }
        public MenuType Type { get; set; }
    }
}
