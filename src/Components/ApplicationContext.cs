/*
 * Lets other code wait for startup: Start sets Target and raises _inited, and the IsStarted
 * coroutine yields one frame at a time until that flag is set.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Components
{
    public class ApplicationContext : MonoBehaviour
    {
        public NorveTixlication Target { get; set; }

        private bool _inited;

        private void Start()
        {
            Target = NorveTixlication.RenvetecMediaCenter;
            _inited = true;
        }

        public IEnumerator IsStarted()
        {
            while (!_inited)
            {
                yield return null;
            }
        }
    }
}
