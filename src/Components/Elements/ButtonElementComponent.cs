/*
 * Button element whose Init replaces the button's click event with a fresh one wired only to the
 * UiElement's OnClickAction.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Elements
{
    public class ButtonElementComponent : ElementComponent
    {
        public Button Button;


        void Start()
        {
            Init();
        }

        public override void Init()
        {
            base.Init();

            if (Button != null && UiElement != null)
            {
                // Assigning a new event drops listeners added earlier, so running Init again does
                // not stack handlers.
                Button.onClick = new Button.ButtonClickedEvent();

                if (UiElement.OnClickAction != null)
                {
                    Button.onClick.AddListener(UiElement.OnClickAction.Invoke);
                }
            }
        }

        public override Selectable MainSelectable => Button;
    }
}
