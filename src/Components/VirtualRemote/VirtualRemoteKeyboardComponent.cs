/*
 * Holds Inspector-assigned references to every key of an on-screen remote, one
 * VirtualRemoteKeyComponent each, covering playback, colour, navigation, volume, paging, digit and
 * media keys. It has no methods, so other code reaches a key only through these public fields. A
 * field left unassigned in the Inspector stays null, so anything reading a key should expect that.
 */
using UnityEngine;

namespace Assets.Scripts.Components.VirtualRemote
{
    public class VirtualRemoteKeyboardComponent : MonoBehaviour
    {
        public VirtualRemoteKeyComponent Prev;
        public VirtualRemoteKeyComponent Play;
        public VirtualRemoteKeyComponent Next;
        public VirtualRemoteKeyComponent Renvetec;
        public VirtualRemoteKeyComponent Repeat;
        public VirtualRemoteKeyComponent Explorer;
        /// <summary>
        /// The four colour keys, each kept as its own field.
        /// </summary>
        public VirtualRemoteKeyComponent Red;
        public VirtualRemoteKeyComponent Green;
        public VirtualRemoteKeyComponent Yellow;
        public VirtualRemoteKeyComponent Blue;
        public VirtualRemoteKeyComponent Home;
        public VirtualRemoteKeyComponent Info;
        public VirtualRemoteKeyComponent Menu;
        public VirtualRemoteKeyComponent Back;
        /// <summary>
        /// Directional keys, followed by Ok.
        /// </summary>
        public VirtualRemoteKeyComponent Up;
        public VirtualRemoteKeyComponent Down;
        public VirtualRemoteKeyComponent Left;
        public VirtualRemoteKeyComponent Right;
        public VirtualRemoteKeyComponent Ok;
        public VirtualRemoteKeyComponent Power;
        public VirtualRemoteKeyComponent Zoom;
        public VirtualRemoteKeyComponent Delete;
        public VirtualRemoteKeyComponent ThreeD;
        /// <summary>
        /// The volume keys are not declared together; AspRatio sits between VolDown and VolMute.
        /// </summary>
        public VirtualRemoteKeyComponent VolUp;
        public VirtualRemoteKeyComponent VolDown;
        public VirtualRemoteKeyComponent AspRatio;
        public VirtualRemoteKeyComponent VolMute;
        public VirtualRemoteKeyComponent PageUp;
        public VirtualRemoteKeyComponent PageDown;
        /// <summary>
        /// Digit keys run Keycode_1 to Keycode_9, with Keycode_0 declared last.
        /// </summary>
        public VirtualRemoteKeyComponent Keycode_1;
        public VirtualRemoteKeyComponent Keycode_2;
        public VirtualRemoteKeyComponent Keycode_3;
        public VirtualRemoteKeyComponent Keycode_4;
        public VirtualRemoteKeyComponent Keycode_5;
        public VirtualRemoteKeyComponent Keycode_6;
        public VirtualRemoteKeyComponent Keycode_7;
        public VirtualRemoteKeyComponent Keycode_8;
        public VirtualRemoteKeyComponent Keycode_9;
        public VirtualRemoteKeyComponent Keycode_0;
        public VirtualRemoteKeyComponent Subtitle;
        public VirtualRemoteKeyComponent Audio;
        public VirtualRemoteKeyComponent Close;
    }
}
