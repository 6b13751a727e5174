/*
 * Tests internet access by sending HEAD requests to a fixed list of hosts at the same time, each
 * wrapped in a ThreadedMethod. A lazily created singleton holds the shared state. CheckForInternet
 * runs one check at a time as a coroutine on RootController. That coroutine starts the requests,
 * polls every frame until one answers or all have ended, stores the result in IsInternetAvailable,
 * and aborts the rest. Other coroutines can yield on WaitEndOfCheck to wait for the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Assets.Scripts.Helpers;
using UnityEngine;

public class ConnectivityHelper
{
    #region Singleton
    private static ConnectivityHelper _instance;
    public static ConnectivityHelper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new ConnectivityHelper();
            }
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// The timeout is in seconds. It sets the request timeout (20 becomes 20000 ms), and the
    /// ThreadedMethod limit is one second longer.
    /// </summary>
    private int _timeout = 20;
    private string[] _urls = new string[]{"http://google.com/", "http://www.baidu.com/", "http://yandex.com/"};

    public bool IsInternetAvailable = false;
    public bool IsFirstCheckDone = false;
    /// <summary>
    /// This flag is set by any request delegate whose host answers, and StopRequests resets it.
    /// </summary>
    private bool _isResponse;

    private Dictionary<string, ThreadedMethod> _requestsRunning = new Dictionary<string, ThreadedMethod>();
    private bool _isCoroutineRunning;

    public void CheckForInternet()
    {
        // A call made while a check is running is ignored. Callers wait on WaitEndOfCheck to get
        // that check's result.
        if (_isCoroutineRunning)
        {
            return;
        }
        RootController.Instance.StartCoroutine(CheckForInternetCoroutine());
    }

    private IEnumerator CheckForInternetCoroutine()
    {
        _isCoroutineRunning = true;

        // Clearing first resets _isResponse, so a success from an earlier check cannot count for
        // this one.
        StopRequests();

        foreach (var url in _urls)
        {
            if (!_requestsRunning.ContainsKey(url))
            {
                _requestsRunning.Add(url, CheckUrlConnection(url));
            }
        }
        // The loop ends on the first answer, or once every request has finished with none
        // answering.
        while(!_isResponse && IsRequestRunning())
        {
            yield return null;
        }
        IsInternetAvailable = _isResponse;


        StopRequests();
        _isCoroutineRunning = false;
    }

    /// <summary>
    /// This reports whether any request is still running and removes finished ones. Keys are
    /// collected first so the dictionary is not changed while it is being iterated.
    /// </summary>
    private bool IsRequestRunning()
    {
        if(_requestsRunning == null)
        {
            return false;
        }
        List<string> keysToRemove = new List<string>();
        bool isRunning = false;
        foreach (var kvp in _requestsRunning)
        {
            if (kvp.Value.IsRunning())
            {
                isRunning = true;
            }
            else
            {
                keysToRemove.Add(kvp.Key);
            }
        }
        foreach (var key in keysToRemove)
        {
            _requestsRunning.Remove(key);
        }

        return isRunning;
    }

    public IEnumerator WaitEndOfCheck()
    {
        while (_isCoroutineRunning)
        {
            yield return null;
        }
    }

    private ThreadedMethod CheckUrlConnection(string url)
    {
        var threadedMethod = new ThreadedMethod(() => {
            var request = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(url);
            request.Timeout = _timeout * 1000;
            // HEAD fetches headers only. Any response that comes back without an exception counts
            // as connectivity.
            request.Method = "HEAD";

            // Aborts from StopRequests arrive as ThreadAbortException and are ignored. Other
            // failures are logged and leave _isResponse unchanged.
            try
            {
                using (var response = (System.Net.HttpWebResponse)request.GetResponse())
                {
                    _isResponse = true;
                }
            }
            catch (System.Threading.ThreadAbortException)
            { }
            catch (Exception e)
            {
                Debug.LogError("Error while checking internet connectivity : " + e.Message);
            }
        },
            new TimeSpan(0,0,_timeout + 1));

        // Abort messages are hidden, because every check ends by aborting the requests that did
        // not finish.
        threadedMethod.IsAbortExceptionsMessagesHidden = true;
        return threadedMethod;
    }

    private void StopRequests()
    {
        if (_requestsRunning == null)
        {
            return;
        }
        foreach (var requestRunning in _requestsRunning)
        {
            requestRunning.Value.Abort();
        }
        _requestsRunning.Clear();
        _isResponse = false;
    }

}
