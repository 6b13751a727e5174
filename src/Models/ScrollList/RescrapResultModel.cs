/*
 * Plain record of one result, with a title, an identifier and a poster URL held as public fields.
 */
using Assets.Scripts.Components.Elements;
using Assets.Scripts.Helpers;
using JsonFx.Json;
using Renvetec.Api.Common;


namespace Assets.Scripts.Models.ScrollList
{
    public class RescrapResultModel
    {
        public string Title;
        public string ID;
        public string URLPoster;
    }
}
