/*
 * Makes its assigned texts blink while this selectable is selected. Update advances a timer each
 * frame, dims the texts to half alpha between 0.5 and 1 second, restores full alpha at 1 second
 * and starts over. When not selected, or when blinking is disallowed, the texts stay fully opaque
 * and the timer resets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.EditMedia
{
    public class NumbersFocusSelectable : Selectable
    {
        #region Private variables
        private float timer = 0;
        #endregion

        #region Public variables
        public bool isBlinkingAllowed = true;
        #endregion

        #region Inspector-assigned variables
        [SerializeField] private Text[] _numbersToBlink;
        #endregion

        // Update is called once per frame
        public void Update()
        {
            if (currentSelectionState == SelectionState.Selected && isBlinkingAllowed == true)
            {
                timer = timer + Time.deltaTime;

                if (timer >= 0.5f && timer < 1)
                {
                    ChangeNumbersAlpha(0.5f);
                }
                else if (timer >= 1)
                {
                    ChangeNumbersAlpha(1);
                    timer = 0;
                }
            }
            else
            {
                ChangeNumbersAlpha(1);
                timer = 0;
            }
        }

        private void ChangeNumbersAlpha(float alpha)
        {
            foreach (Text t in _numbersToBlink)
            {
                // A color is written only when its alpha differs, so the texts are not reassigned
                // every frame.
                if(t.color.a != alpha)
                {
                    Color c = t.color;
                    c.a = alpha;
                    t.color = c;
                }
            }
        }
    }
}
