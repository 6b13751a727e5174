/*
 * Serializable pairing of a name with a UI Image, editable in Unity.
 */
using System;
using UnityEngine.UI;

namespace Assets.Scripts.Business
{
    [Serializable]
    public class GraphicSwapperElement
    {
        public string Name;
        public Image Picture;
    }
}
