/*
 * Carries a soundtrack id, a default flag and the button whose display should follow it.
 */
using Renvetec.Api.Common;

namespace Assets.Scripts.Helpers.Soundtrack
{
    internal class NextSoundtrack
    {
        public string SoundtrackId { get; set; }
        public bool IsDefaultSoundtrack { get; set; }
        public Button ButtonToUpdate { get; set; }
    }
}
