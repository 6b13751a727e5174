using System;
using UnityEngine;

namespace Assets.Scripts.Components
{
    /// <summary>
    /// One-shot tween driven by Update: after Delay seconds it calls OnStart, then OnProgress with
    /// a value from 0 to 1 over Duration seconds, then OnFinish, and removes itself.
    /// </summary>
    public class Anim : MonoBehaviour
    {
        public float Duration;
        public float Delay;

        public Action OnStart;
        public Action<float> OnProgress;
        public Action OnFinish;

        private float _elapsed;
        private bool _started;

        private void Update()
        {
            _elapsed += Time.deltaTime;
            if (_elapsed < Delay)
            {
                return;
            }

            // OnStart is read here rather than in Start, because callers set it after
            // AddComponent.
            if (!_started)
            {
                _started = true;
                if (OnStart != null)
                {
                    OnStart();
                }
            }

            // A zero duration ends on the first frame, with a progress of 1.
            float progress = Duration > 0 ? Mathf.Clamp01((_elapsed - Delay) / Duration) : 1f;
            if (OnProgress != null)
            {
                OnProgress(progress);
            }

            if (progress >= 1f)
            {
                enabled = false;
                if (OnFinish != null)
                {
                    OnFinish();
                }
                Destroy(this);
            }
        }
    }
}
