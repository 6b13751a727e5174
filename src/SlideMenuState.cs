/// <summary>
/// Gradient direction and mode enums, plus Manual, From or To tween methods.
/// </summary>
public enum GradientDir
{
    Vertical,
    Horizontal,
    DiagonalLeftToRight,
    DiagonalRightToLeft
}

public enum TweenMethod
{
    Manual, From, To
}

public enum GradientMode
{
    Global, Local
}
