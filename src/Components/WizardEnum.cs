/*
 * Wizard identifiers covering remotes, a token, and menu or left-right buttons.
 */
namespace Assets.Scripts.Components
{
    public enum WizardEnum
    {
        Remote4k1,
        Remote4k2,
        RemoteHDR1,
        RemoteHDR2,
        TokenV4,
        MenuButton,
        LeftRightButtons
    }
}
