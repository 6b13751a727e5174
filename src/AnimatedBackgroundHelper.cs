
/// <summary>
/// Reports animated backgrounds as always available, returning true unconditionally.
/// </summary>
public class AnimatedBackgroundHelper
{
    public bool IsAnimatedBackgroundsAvailable()
    {
        return true;
    }
}
