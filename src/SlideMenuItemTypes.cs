    /// <summary>
    /// Slide menu item kinds: a button or plain text.
    /// </summary>
    public enum SlideMenuItemTypes
    {
        Button,
        Text
    }
