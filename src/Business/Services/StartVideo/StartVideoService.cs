/*
 * Tracks the media path of the running video and whether Unity is paused, and provides a coroutine
 * that sends BACK presses to the local remote-control target until playback stops or tries run
 * out.
 */
using System;
using System.Collections;
using System.Threading;

namespace Assets.Scripts.Business.Services.StartVideo
{
    public static class StartVideoService
    {
        #region Property

        public static string UiMediaPath { get; set; }

        public static bool UnityIsPaused { get; set; }

        #endregion

        #region Methods

        public static bool IsVideoAlreadyRunning()
        {
            // A null or empty path counts as no video running.
            return !string.IsNullOrEmpty(UiMediaPath);
        }

        public static bool IsSameVideoRunning(string uiMediaPath)
        {
            return uiMediaPath != null && uiMediaPath.Equals(UiMediaPath);
        }

        public static IEnumerator StopPlayBack(int nbTries, Action<bool> onResult)
        {
            var tries = 0;
            while (UnityIsPaused && tries < nbTries)
            {
                ZappitiRemoteControlClient.Target = "127.0.0.1";

                var pressEnumerator = ZappitiRemoteControlClient.Press("BACK");
                while (pressEnumerator.MoveNext()) yield return null;

                Thread.Sleep(1000);
                tries++;
            }

            if (onResult != null) onResult(!IsVideoAlreadyRunning());
        }

        #endregion
    }
}
