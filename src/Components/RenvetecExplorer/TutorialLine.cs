/*
 * Holds references to a left text, an image and a right text that form one tutorial line.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.RenvetecExplorer
{
    public class TutorialLine : MonoBehaviour
    {
        public Text LeftPart;
        public Image Image;
        public Text RightPart;
    }
}
