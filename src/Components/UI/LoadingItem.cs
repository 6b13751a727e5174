/*
 * Keeps a static count of pending loads. Construction raises it; the first Dispose, or the
 * finalizer, lowers it. Each change asks LoadingSingleton, if one exists, to refresh the
 * indicator.
 */
using System;

namespace Assets.Scripts.Components.UI
{
    public class LoadingItem : IDisposable
    {
        public static int Compteur { get; private set; }
        bool _disposed;
        readonly object _lock = new object();

        public LoadingItem()
        {
            Compteur++;
            if (LoadingSingleton.Instance != null)
                LoadingSingleton.Instance.Refresh();
        }

        public void Dispose()
        {
            lock (_lock)
            {
                // Repeat calls do nothing, so each item lowers the count once at most.
                if (_disposed) return;
                _disposed = true;
                Compteur--;
                if (LoadingSingleton.Instance != null)
                    LoadingSingleton.Instance.Refresh();
            }
        }

        ~LoadingItem()
        {
            // An item that is never disposed lowers the count only when the garbage collector
            // finalizes it.
            Dispose();
        }
    }
}
