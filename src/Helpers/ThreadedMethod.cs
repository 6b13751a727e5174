/*
 * Runs a delegate on a new thread at construction, records any exception it throws, and reports
 * progress through IsRunning, Join and the WaitThreadOver coroutine. An optional timeout starts a
 * one-shot Timer whose callback tries to abort the thread and sets HasTimedOut. Abort runs
 * OnAbort, then attempts the same abort. The running flag is cleared by the worker when it
 * finishes, or by TimeOut or Abort.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    public class ThreadedMethod
    {
        public Action OnAbort { get; set; }
        /// <summary>
        /// Written from the worker thread.
        /// </summary>
        public Exception Exception { get; private set; }
        public bool IsAbortExceptionsMessagesHidden { get; set; }
        public bool HasTimedOut { get; private set; }

        private bool _isThreadRunning;
        private readonly Thread _thread;
        private Timer _timer;

        private void TimeOut(object state)
        {
            // .NET (unlike the engine's Mono runtime) cannot abort a thread; the flags still mark
            // the time-out.
            try { _thread.Abort(); } catch (PlatformNotSupportedException) { }
            HasTimedOut = true;
            _isThreadRunning = false;
        }

        public ThreadedMethod(Action methodToThread, TimeSpan? timeout = null)
        {
            if (timeout != null)
            {
                // Period -1 makes the Timer fire once, counted from construction rather than from
                // thread start.
                _timer = new Timer(TimeOut, null, (int)timeout.Value.TotalMilliseconds, -1);
            }

            _thread = null;
            try
            {
                // Set before the thread starts so IsRunning reads true right after construction.
                _isThreadRunning = true;
                _thread = new Thread(
                    () =>
                        {
                            try
                            {
                                if (methodToThread != null)
                                {
                                    methodToThread();
                                }
                            }
                            catch (ThreadAbortException threadAbort)
                            {
                                // IsAbortExceptionsMessagesHidden silences logging only for
                                // aborts; other exceptions are always logged.
                                if (!IsAbortExceptionsMessagesHidden)
                                {
                                    Debug.LogException(threadAbort);
                                }
                                Exception = threadAbort;
                            }
                            catch (Exception exception)
                            {
                                Debug.LogException(exception);
                                Exception = exception;
                            }
                            // This is not reached after an abort, because the runtime rethrows
                            // ThreadAbortException at the end of its catch block. TimeOut and
                            // Abort clear the flag themselves.
                            _isThreadRunning = false;
                        });
                _thread.Start();
            }
            catch (Exception ex)
            {
                // A failure to create or start the thread is logged and stored in Exception, and
                // the object then reports not running.
                Debug.LogError("Error Executing thread, message:" + ex);
                if (_thread != null && _thread.IsAlive)
                {
                    _thread.Abort();
                }
                _isThreadRunning = false;
                Exception = ex;
            }
        }

        /// <summary>
        /// Blocks the caller for up to timeout; returns false if the thread is still alive.
        /// </summary>
        public bool Join(TimeSpan timeout)
        {
            return _thread.Join(timeout);
        }

        /// <summary>
        /// Yields one frame at a time until the running flag clears; meant for StartCoroutine.
        /// </summary>
        public IEnumerator WaitThreadOver()
        {
            while (_isThreadRunning)
            {
                yield return null;
            }
        }

        public bool IsRunning()
        {
            return _isThreadRunning;
        }

        /// <summary>
        /// Exceptions are swallowed; if OnAbort throws, the abort is skipped and the running flag
        /// stays set.
        /// </summary>
        public void Abort()
        {
            try
            {
                if (OnAbort != null)
                {
                    OnAbort();
                }
                try { _thread.Abort(); } catch (PlatformNotSupportedException) { }
                _isThreadRunning = false;
            }
            catch
            {
            }
        }
    }
}
