using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// MonoBehaviour that can run a coroutine whose exception is kept for the caller instead of
    /// being lost in the engine's loop.
    /// </summary>
    public abstract class TTMonoBehaviour : MonoBehaviour
    {
        public Coroutine<T> StartCoroutine<T>(IEnumerator routine)
        {
            return new Coroutine<T>(this, routine);
        }
    }
}
