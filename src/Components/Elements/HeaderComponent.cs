using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    /// <summary>
    /// Shows the model caption once at Start; later caption changes are not shown.
    /// </summary>
    public class HeaderComponent : MonoBehaviour
    {
        public Text Caption;
        public UiElement UiElement { get; set; }

        // Start is called before the first frame update
        void Start()
        {
            if (UiElement == null)
            {
                return;
            }

            Caption.text = UiElement.Caption;
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
