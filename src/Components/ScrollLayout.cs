/*
 * Holds the button-grid geometry that ScrollRectComponent.ComputeLayout derives from menu
 * settings: button size, margins and spacing, column and line counts, and how many lines fit one
 * stage height.
 */
namespace Assets.Scripts.Components
{
    public class ScrollLayout
    {
        public int ButtonWidth { get; set; }
        public int ButtonHeight { get; set; }
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }

        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
        public int ButtonHorizontalMargin { get; set; }
        public int Interligne { get; set; }

        public int ColumnNumber { get; set; }
        public int LineNumber { get; set; }
        public int LinePerStage { get; set; }

    }
}
