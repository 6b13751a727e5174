namespace Assets.Scripts.Controllers.Applications
{
    /// <summary>
    /// Ready is the only state that is not transitional.
    /// </summary>
    public enum ControllerState
    {
        Ready,
        LoadingMenu, //Transitional state for fade animation
        ClosingMenu, //Transitional state for fade animation
        CONSULTATION = Ready,
        NAV_OK = Ready
    }
}
