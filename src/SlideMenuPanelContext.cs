public class SlideMenuPanelContext
{
    /// <summary>
    /// Item is visible and selectable if no IsVisible function or if function return true;
    /// </summary>
    public SlideMenuItem[] Items { get; set; }
    /// <summary>
    /// Both flags default to false, so a panel starts unfocused and non-contextual unless a caller
    /// sets them.
    /// </summary>
    public bool HasFocusOnStart { get; set; } = false;
    public bool IsContextualPanel { get; set; } = false;
}
