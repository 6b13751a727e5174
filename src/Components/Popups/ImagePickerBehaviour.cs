/*
 * Image picker modes: normal or player, single or multiple, with player modes differing in what
 * back does.
 */
namespace Assets.Scripts.Components.Popups
{
    public enum ImagePickerBehaviour
    {
        NormalMode,
        PlayerModeBackIsCancel,
        PlayerModeBackIsValidate,
        PlayerModeMultiple,
        NormalModeMultiple
    }
}
