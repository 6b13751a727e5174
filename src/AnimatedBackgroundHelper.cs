using Renvetec.Api.Metadata.Model.External;

public class AnimatedBackgroundHelper
{
    public bool IsAnimatedBackgroundsAvailable()
    {
        return true;
    }
}
