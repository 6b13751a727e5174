/// <summary>
/// One slide-menu entry: kind, logo resource, label and an optional IsVisible predicate.
/// </summary>
public class SlideMenuItem
{
    public SlideMenuItemTypes ItemType { get; set; }
    public string LogoResources { get; set; }
    public string Label { get; set; }
    public System.Func<bool> IsVisible;
}
