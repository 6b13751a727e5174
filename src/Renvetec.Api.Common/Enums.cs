namespace Renvetec.Api.Common
{
    /// <summary>
    /// Release channel that updates are taken from.
    /// </summary>
    public enum VersionChannel
    {
        Stable,
        Beta,
        Nightly
    }

    /// <summary>
    /// Server tasks that can be started by hand.
    /// </summary>
    public enum TaskType
    {
        RefineMoviesNFOs
    }

    /// <summary>
    /// Categories of bonus clips looked for on YouTube; each one is a menu entry.
    /// </summary>
    public enum YoutubeBonusType
    {
        Bloopers
    }

    public enum YoutubeVideoReadability
    {
        NotChecked,
        Valid,
        NotFound
    }

    public enum PaymentMode
    {
    }
}
