/*
 * Movie entry with string id and title; a default struct has both fields null.
 */
using JsonFx.Json;

namespace Assets.Scripts.Components.OpenSubtitles
{
    public struct Movie
    {
        public string id;
        public string title;
    }
}
