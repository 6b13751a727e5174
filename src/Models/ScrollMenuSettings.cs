namespace Assets.Scripts.Models
{
    /// <summary>
    /// Layout of a scroll menu. Margins are percentages of the frame size; Interligne and
    /// ButtonHorizontalMargin are the gaps between lines and between buttons.
    /// </summary>
    public class ScrollMenuSettings
    {
        public int TopMargin { get; set; }
        public int RightMargin { get; set; }
        public int BottomMargin { get; set; }
        public int LeftMargin { get; set; }
        public int Interligne { get; set; } = 35;
        public int ButtonHorizontalMargin { get; set; }

        /// <summary>
        /// "Center" or "Bottom"; any other value keeps the prefab's alignment.
        /// </summary>
        public string VerticalAlignment { get; set; }
    }
}
