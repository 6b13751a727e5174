/*
 * Builds a restrict-mode screen that starts in ReadOnly mode, feeds key presses through the test
 * Input with two frames each, and returns the behaviour mode the configuration ends in. The
 * earlier mode is restored in finally so other tests in the Engine collection see it unchanged.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Business;
using Assets.Scripts.Components.RestrictMode;
using Assets.Scripts.Helpers;
using Renvetec.Api.Common;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Hidden key sequences on the restrict-mode screen switch the behaviour mode; a wrong key
    /// restarts matching and too long a pause drops the sequence.
    /// </summary>
    [Collection("Engine")]
    public class KeyCodeRulesTests
    {
        private static RenvetecBehaviourModeEnum Type(Action<Action<string>> keys)
        {
            var configuration = RulesTestEnvironment.Configuration;
            var modeBefore = configuration.ZappitiBehaviourMode;
            var zoneType = RulesTestEnvironment.Internal("Assets.Scripts.Components.NotificationZoneComponent");
            var go = new GameObject("RestrictMode");
            try
            {
                // ReadOnly is the baseline, so any other mode after typing means a sequence
                // matched.
                configuration.ZappitiBehaviourMode = RenvetecBehaviourModeEnum.ReadOnly;
                var zone = go.AddComponent(zoneType);
                zoneType.GetField("Placeholders").SetValue(zone, new List<RectTransform>());
                go.AddComponent<RestrictModeComponent>();
                // The component gets two frames to start before the first key.
                EngineLoop.Frame();
                EngineLoop.Frame();

                // Each press is followed by two frames before the next key is pressed.
                keys(key =>
                {
                    Input.Press(key);
                    EngineLoop.Frame();
                    EngineLoop.Frame();
                });
                return configuration.ZappitiBehaviourMode;
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(go);
                configuration.ZappitiBehaviourMode = modeBefore;
            }
        }

        private static void Press(Action<string> press, IEnumerable<InputEnum> code)
        {
            foreach (var key in code)
                press(key.ToString());
        }

        [Fact]
        public void AWrongKeyRestartsMatchingAndCountsAsAPossibleFirstKey()
        {
            var mode = Type(press =>
            {
                // After code[0] and code[1], the key key_7 breaks the match. code[0] is then
                // pressed once on its own before the whole code, and the mode must still end as
                // Integrator.
                var code = KceeHelper.GetIntegratorCode();
                press(code[0].ToString());
                press(code[1].ToString());
                press(InputEnum.key_7.ToString());
                press(code[0].ToString());
                Press(press, code);
            });

            Assert.Equal(RenvetecBehaviourModeEnum.Integrator, mode);
        }

        [Fact]
        public void APauseOfMoreThanFourSecondsBetweenKeysDropsTheSequence()
        {
            var mode = Type(press =>
            {
                var code = KceeHelper.GetStandardCode();
                press(code[0].ToString());
                press(code[1].ToString());
                // 150 idle frames make the pause between the second and third keys. The last three
                // keys alone must not complete the Standard code, so the mode stays ReadOnly.
                for (int i = 0; i < 5 * 30; i++)
                    EngineLoop.Frame();
                Press(press, new[] { code[2], code[3], code[4] });
            });

            Assert.Equal(RenvetecBehaviourModeEnum.ReadOnly, mode);
        }
    }
}
