using System;
using System.Collections;
using System.Net.Http;
using System.Threading.Tasks;
using Renvetec.Api.Common;

namespace Assets.Scripts.Business
{
    /// <summary>
    /// Client of the player's remote-control service, the HTTP service on port 8080 whose
    /// /remoteCmd the service already asks for videoPlaying: a key goes as /remoteCmd?key=KEY, a
    /// custom command as the query the user wrote. Each command is tried up to nbTries times.
    /// </summary>
    public static class ZappitiRemoteControlClient
    {
        private const int Port = 8080;

        private static readonly HttpClient HttpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(2) };

        /// <summary>
        /// Address of the player that receives the commands.
        /// </summary>
        public static string Target { get; set; }

        /// <summary>
        /// Key layout of the player's remote: "Remote4k", "RemoteHDR" or "RemoteDolbyVision".
        /// </summary>
        public static string VirtualRemoteModel { get; set; }

        public static IEnumerator Press(string key, int nbTries = 1, Action<ErrorCode> onResult = null)
        {
            return Send("key=" + Uri.EscapeDataString(key), nbTries, onResult);
        }

        public static IEnumerator SendCustomCommand(string command, int nbTries)
        {
            return Send(command, nbTries, null);
        }

        private static IEnumerator Send(string query, int nbTries, Action<ErrorCode> onResult)
        {
            ErrorCode result = ErrorCode.Failed;
            for (int i = 0; i < nbTries && result != ErrorCode.Success; i++)
            {
                // Run as a task, so that a bad address fails the try like an unreachable player.
                Task<HttpResponseMessage> request = Task.Run(() => HttpClient.GetAsync(string.Format("http://{0}:{1}/remoteCmd?{2}", Target, Port, query)));
                while (!request.IsCompleted)
                {
                    yield return null;
                }

                if (request.Status == TaskStatus.RanToCompletion)
                {
                    using (HttpResponseMessage response = request.Result)
                    {
                        result = response.IsSuccessStatusCode ? ErrorCode.Success : ErrorCode.Failed;
                    }
                }
            }

            if (onResult != null)
            {
                onResult(result);
            }
        }
    }
}
