/*
 * Bundles a Tooltips value with a target GameObject and a TooltipPosition as one settable record.
 */
using UnityEngine;
using Assets.Scripts.Controllers.ToolTips;

namespace Assets.Scripts.Components.Tooltip
{
    public class SequenceElement
    {
        public Tooltips Tooltip { get; set; }
		public GameObject Target { get; set; }
		public TooltipPosition Position { get; set; }
	}
}
