/*
 * Lets a worker thread get a hash that has to be computed by a coroutine on the Unity main thread.
 * ComputeHash stores the path, raises a flag and blocks on the AutoResetEvent. The next Update
 * sees the flag and starts ComputeCall, which runs the business layer's GetHash coroutine, stores
 * the callback value in Result, clears the path and sets the event. Setting the event releases the
 * caller, who then reads Result.
 */
using System.Collections;
using System.Threading;
using Assets.Scripts.Business;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class GetHashComponent : MonoBehaviour
    {
        private string _pathToCompute;

        public AutoResetEvent AutoResetEvent
        {
            get
            {
                return _autoResetEvent ?? (_autoResetEvent = new AutoResetEvent(false));
            }
        }

        public string Result;

        private AutoResetEvent _autoResetEvent;

        private void Start()
        {
            Result = null;
            _pathToCompute = null;
        }

        private void Update()
        {
            if (_hasToCompute)
            {
                // The flag is cleared before starting the coroutine: a hash that is done at once
                // lets the waiting thread ask for the next one before StartCoroutine returns.
                _hasToCompute = false;
                StartCoroutine(ComputeCall());
            }
        }

        public void ComputeHash(string path)
        {
            _pathToCompute = path;
            _hasToCompute = true;
            // Never call this on the main thread: the wait would block the very Update that starts
            // the work, so it would never return.
            AutoResetEvent.WaitOne();
        }

        private IEnumerator ComputeCall()
        {
            yield return StartCoroutine(ZappitiBusiness.Instance.GetHash(_pathToCompute,
                                                                         s =>
                                                                         {
                                                                             // Result is not reset per request, so if the
                                                                             // callback never runs the caller reads the previous
                                                                             // value.
                                                                             Result = s;
                                                                         }
                                                                        ));

            _pathToCompute = null;
            // An AutoResetEvent lets a single waiter through and then resets, so each ComputeHash
            // call is released by exactly one Set.
            AutoResetEvent.Set();
        }

        private bool _hasToCompute;
    }

}
