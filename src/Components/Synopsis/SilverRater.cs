/*
 * Displays an integer rating as a tenth of its value, rounded to one decimal place.
 */
using System;
using Assets.Scripts.Components;
using Assets.Scripts.Controllers;
using Assets.Scripts.Controllers.ToolTips;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Components.Synopsis
{    
    public class SilverRater : Rater
    {
        public Text Rate;
        
        // Use this for initialization
        void Start ()
        {
                    
        }
    
        // Update is called once per frame
        void Update ()
        {
            
        }
    
        public override void SetRating(int value)
        {
            // For example, 75 becomes 7.5 and 100 becomes 10. double.ToString uses the current
            // culture, so the decimal separator can be a comma.
            var output = Math.Round(Convert.ToDouble(value) / 10, 1);
            Rate.text = output.ToString();
        }
    }
}
