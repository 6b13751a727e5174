/*
 * Groups media property dictionaries by stream kind; audio and text hold one dictionary per
 * integer key.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Business
{
    public class MediaInfoEntity
    {
        public Dictionary<string, string> GeneralProperties;
        public Dictionary<string, string> VideoProperties;
        public Dictionary<string, string> MenuProperties;
        public Dictionary<int, Dictionary<string, string>> AudioProperties;
        public Dictionary<int, Dictionary<string, string>> TextProperties;
    }
}
