/*
 * Provides an enumerator that ends at once, usable as a coroutine that does nothing.
 */
using System.Collections;

namespace Assets.Scripts.Framework
{
    internal static class IEnumeratorHelper
    {
        public static IEnumerator Empty()
        {
            yield break;
        }
    }
}
