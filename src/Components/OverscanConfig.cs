/*
 * Holds four per-edge inset values that overscan components read, edit and store.
 */
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class OverscanConfig
    {
        public int Top { get; set; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Bottom { get; set; }
    }
}
