/// <summary>
/// Direction in which a gradient is applied.
/// </summary>
public enum GradientDir
{
    Vertical,
    Horizontal,
    DiagonalLeftToRight,
    DiagonalRightToLeft
}

public enum AnchorType
{
    Left, Right, Bottom, Top
}

public enum TweenMethod
{
    Manual, From, To
}

public enum GradientMode
{
    Global, Local
}
