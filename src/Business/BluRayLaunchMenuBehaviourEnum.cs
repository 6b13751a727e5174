namespace Assets.Scripts.Business
{
    /// <summary>
    /// Whether a Blu-ray starts on its disc menu; stored by name in the settings.
    /// </summary>
    public enum BluRayLaunchMenuBehaviourEnum
    {
        Always,
        Ask,
        Never
    }
}
