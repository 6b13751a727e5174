/*
 * A Rater that shows an integer rating as the Fill image's fill amount, in steps of ten.
 */
using Assets.Scripts.Components.Synopsis;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{    
  public class StarRater : Rater
    {         
        public Image Fill;
        public Text TextValue;

        private float _value;

        public int Value
        {
            get { return Mathf.RoundToInt(_value*100); }
            // Rounds down to a multiple of ten before scaling by 0.01, so 47 becomes a fill of 0.4
            // and reads back as 40.
            set
            {
                _value = (stagedValue(value))*.01f;
                Fill.fillAmount = _value;
            }
        }

        private int stagedValue(int value)
        {
            return value - value%10;
        }

        public override void SetRating(int value)
        {
            Value = value;
        }
    }
}
