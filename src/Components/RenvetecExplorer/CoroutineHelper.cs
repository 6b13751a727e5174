/*
 * Runs a coroutine on this component while holding a LoadingItem, so the shared loading indicator
 * counts it as busy. Destroying the component, which Stop does, stops the coroutine and disposes
 * the loader in OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Components.RenvetecExplorer
{
    class CoroutineHelper : MonoBehaviour
    {
        private readonly object _lock = new object();
        private Components.UI.LoadingItem _loader;
        private Coroutine _coroutine;

        public Coroutine Execute(IEnumerator action)
        {
            // Creating the LoadingItem raises the static loading count and refreshes the
            // indicator; StopLoader lowers it again.
            _loader = new Components.UI.LoadingItem();
            return _coroutine = StartCoroutine(action);
        }

        private void OnDestroy()
        {
            lock (_lock)
            {
                try
                {
                    if (_coroutine != null)
                    {
                        StopCoroutine(_coroutine);    
                    }
                }
                catch (Exception)
                {
                    throw;
                }

                _coroutine = null;
                // The loader is released even when no coroutine was ever started.
                StopLoader();
            }
        }

        public void StopLoader()
        {
            if (_loader != null)
            {
                _loader.Dispose();
                _loader = null;
            }
        }

        public void Stop()
        {
            // Only this component is destroyed, not its GameObject; the destruction runs
            // OnDestroy.
            Destroy(this);
        }
    }
}
