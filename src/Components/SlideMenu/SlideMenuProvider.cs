/*
 * Enums for a slide menu: the header icon lookup result and the menu's open, close and manipulated
 * states.
 */
namespace Assets.Scripts.Components.SlideMenu
{
    public enum HeaderIconState
    {
        None,
        Found,
        NotFound
    }

    public enum SlideMenuState
    {
        Closed,
        Closing,
        Open,
        Opening,
        ManipulatedFromClosed,
        ManipulatedFromOpen
    }
}
