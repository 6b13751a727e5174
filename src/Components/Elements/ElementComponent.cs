using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    /// <summary>
    /// Base for generated settings rows; Init copies the caption and subclasses bind their control.
    /// </summary>
    public class ElementComponent : MonoBehaviour
    {
        public Text Caption;
        public UiElement UiElement { get; set; }

        public virtual Selectable MainSelectable => null;

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public virtual void Init()
        {
            // No model assigned: nothing is changed.
            if(UiElement == null)
            {
                return;
            }
            if(Caption!= null)
            {
                Caption.text = UiElement.Caption;
            }
        }
    }
}
