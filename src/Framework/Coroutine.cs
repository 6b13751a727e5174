using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Framework
{
    /// <summary>
    /// A coroutine run step by step, so that an exception thrown by it ends it and is kept in
    /// Exception for the caller.
    /// </summary>
    public class Coroutine<T>
    {
        private readonly UnityEngine.Coroutine _coroutine;

        public Exception Exception { get; private set; }

        public Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _coroutine = owner.StartCoroutine(Run(routine));
        }

        /// <summary>
        /// To yield on, to wait until the coroutine has ended.
        /// </summary>
        public UnityEngine.Coroutine Wait()
        {
            return _coroutine;
        }

        private IEnumerator Run(IEnumerator routine)
        {
            while (true)
            {
                try
                {
                    if (!routine.MoveNext())
                    {
                        yield break;
                    }
                }
                catch (Exception exception)
                {
                    Exception = exception;
                    yield break;
                }

                yield return routine.Current;
            }
        }
    }
}
