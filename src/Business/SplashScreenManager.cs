/*
 * Picks one line at random from a downloaded text list, preferring lines for the given culture,
 * and passes it to a callback. The download runs inside ThreadedMethod, and the enumerator yields
 * until its wait finishes.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Helpers;

namespace Assets.Scripts.Business
{
    public class SplashScreenManager
    {
        public static IEnumerator GetRandomUrl(CultureInfo culture, Action<string> onCompleted)
        {
            // When offline, the callback gets null immediately.
            if (!ZappitiBusiness.Instance.IsInternetActive) {
                if (onCompleted != null)
                    onCompleted(null);
                yield break;
            }

            string[] entries = null;

            var thread = new ThreadedMethod(() =>
            {
                try
                {
                    // Lines are kept by language prefix, so a French culture keeps lines starting
                    // with "fr-"; if none match, the "en-" lines are used. The chosen line is
                    // passed whole, prefix included.
                    var startWith = culture.TwoLetterISOLanguageName.ToLowerInvariant() + "-";
                    var url = "http://media-cloud.example/splash/zmc4k.txt";
                    var webRequestHelper = new WebRequestHelper();
                    var response = webRequestHelper.GetStringUtf8(url, null, null, 30000, null, null);
                    if (response == null)
                        return;

                    var texts = response.Split(new [] {'\r', '\n'}, StringSplitOptions.RemoveEmptyEntries);
                    entries = texts.Where( k => k.StartsWith(startWith)).ToArray();
                    if (entries.Length == 0) {
                        entries = texts.Where(k => k.StartsWith("en-")).ToArray();
                    }
                }
                catch
                {
                    entries = null;
                }
            });

            var enumerator = thread.WaitThreadOver();
            while (enumerator.MoveNext())
            {
                yield return null;
            }

            // A failed download, an exception or no matching lines leaves entries null or empty,
            // and then onCompleted is never called.
            if (entries == null || entries.Length == 0)
                yield break;

            // The integer Range excludes its upper bound, so the index always falls within the
            // array.
            var index = UnityEngine.Random.Range(0, entries.Length);

            if (onCompleted != null)
                onCompleted(entries[index]);
        }
    }
}
