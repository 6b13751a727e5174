/*
 * Holds a player's name and model string, with its IP address kept as a uint.
 */
using Assets.Scripts.Components;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business.Results
{
    public class Player4KInfoResult
    {
        public uint Ip { get; set; }

        public string Name { get; set; }

        public string ZappitiPlayerModel { get; set; }
    }
}
