namespace Assets.Scripts.Components.CanvasScalers
{
    /// <summary>
    /// Display switches read by the canvas components.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// When off, OverscanApplicatorComponent removes itself and the saved overscan margins are
        /// not applied.
        /// </summary>
        public static bool OverscanEnabled = true;
    }
}
