/*
 * Tests SoundtrackHelperComponent on a throwaway GameObject. The volume test swaps the shared
 * business Settings, runs SetVolumeSoundtrack to its end and reads the volume of the AudioSource
 * on the same object. The choice test calls the private AskForLoadAndLaunchSoundtrack and reads
 * what it left in the private _nextSoundtrack field. Both tests undo what they change in finally
 * blocks.
 */
using System;
using System.Collections;
using System.Reflection;
using Assets.Scripts.Helpers.Soundtrack;
using Renvetec.Api.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The soundtrack helper's rules: the volume of each setting, and which soundtrack a title
    /// asks for: its personal one first, else its theme, asked of the server again when it was
    /// last checked three days ago, or when none was found a day ago.
    /// </summary>
    [Collection("Engine")]
    public class SoundtrackRulesTests
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void TheVolumeFollowsTheSettingWhateverItsCase()
        {
            var business = RulesTestEnvironment.Business;
            var settings = business.GetType().GetProperty("Settings");
            var before = settings.GetValue(business);
            var host = new GameObject("SoundtrackRules");
            try
            {
                var audio = host.AddComponent<AudioSource>();
                var helper = host.AddComponent<SoundtrackHelperComponent>();
                // The setting names are written in mixed case ("low", "HIGH"), so matching them to
                // 0.05, 0.1, 0.25, 0.5 and 1 must ignore case.
                foreach (var (setting, volume) in new[] { ("Minimum", 0.05f), ("low", 0.1f), ("Medium", 0.25f), ("HIGH", 0.5f), ("Maximum", 1f) })
                {
                    settings.SetValue(business, new Settings { SoundVolume = setting });
                    // The coroutine is stepped with no waits, and the volume is read only after it
                    // has ended.
                    IEnumerator steps = helper.SetVolumeSoundtrack();
                    while (steps.MoveNext())
                    {
                    }

                    Assert.Equal(volume, audio.volume);
                }
            }
            finally
            {
                settings.SetValue(business, before);
                UnityEngine.Object.DestroyImmediate(host);
            }
        }

        [Fact]
        public void ATitleAsksForItsPersonalSoundtrackElseItsThemeCheckedAgainWhenStale()
        {
            var host = new GameObject("SoundtrackRules");
            try
            {
                var helper = host.AddComponent<SoundtrackHelperComponent>();
                long now = DateTime.Now.Ticks;
                // Ages are built in ticks from TicksPerDay: 4 days ago is past the three-day limit
                // for a theme, 2 days is not, and half a day is under the one-day limit used when
                // none was found.
                long day = SoundtrackHelperComponent.TicksPerDay;

                // A personal soundtrack wins even over a stale theme; it is not queued as a theme
                // and the server is not asked.
                Assert.Equal(("mine", false, false), Ask(helper, new Button { PersonalSoundtrackId = "mine", DefaultSoundtrackId = "theme", LastTimeDefaultSoundtrackChecked = now - 4 * day }));
                // A theme checked 2 days ago is still fresh, so it is queued without asking the
                // server.
                Assert.Equal(("theme", true, false), Ask(helper, new Button { DefaultSoundtrackId = "theme", LastTimeDefaultSoundtrackChecked = now - 2 * day }));
                // Checked 4 days ago, the same theme is queued and the server is asked again.
                Assert.Equal(("theme", true, true), Ask(helper, new Button { DefaultSoundtrackId = "theme", LastTimeDefaultSoundtrackChecked = now - 4 * day }));
                // A button never checked (all fields default) has no id, and the server is asked.
                Assert.Equal((null, true, true), Ask(helper, new Button()));
                // No theme was found 2 days ago, which is over a day, so the server is asked
                // again.
                Assert.Equal((null, true, true), Ask(helper, new Button { LastTimeDefaultSoundtrackChecked = now - 2 * day }));
                // No theme was found half a day ago, so nothing is queued and Ask returns null.
                Assert.Null(Ask(helper, new Button { LastTimeDefaultSoundtrackChecked = now - day / 2 }));
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(host);
            }
        }

        /// <summary>The soundtrack queued for the button (its id, whether it is a theme, whether the server is asked first), or null when none is.</summary>
        private static (string, bool, bool)? Ask(SoundtrackHelperComponent helper, Button button)
        {
            var next = typeof(SoundtrackHelperComponent).GetField("_nextSoundtrack", Private);
            // Cleared first so the field afterwards shows only what this call queued.
            next.SetValue(helper, null);
            // The returned bool says whether anything was queued; when it is false the field must
            // have stayed null.
            bool queued = (bool)typeof(SoundtrackHelperComponent).GetMethod("AskForLoadAndLaunchSoundtrack", Private).Invoke(helper, new object[] { button, 0f });
            object soundtrack = next.GetValue(helper);
            if (!queued)
            {
                Assert.Null(soundtrack);
                return null;
            }

            // The queued soundtrack's type is not public, so its properties are read by name.
            Func<string, object> read = name => soundtrack.GetType().GetProperty(name).GetValue(soundtrack);
            // ButtonToUpdate is compared by reference with the button passed in, which is how the
            // third value reports that the server is asked.
            return ((string)read("SoundtrackId"), (bool)read("IsDefaultSoundtrack"), read("ButtonToUpdate") == button);
        }
    }
}
