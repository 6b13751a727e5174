/*
 * Serves HTTP on port 8990 for any host name through HttpListener. Each request's URL and body
 * text go to a callback, and the bytes it returns become the response body. Start stores the
 * callback and wraps the listener setup in a returned ThreadedMethod. Receive re-arms the
 * asynchronous accept before it handles a request, so requests keep being accepted. Exceptions
 * from the callback become error status codes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using Assets.Scripts.Helpers;
using UnityEngine;

namespace Assets.Scripts.Framework.HttpServer
{
    public class HttpServer
    {
        private HttpListener _httpListener;

        /// <summary>
        /// Takes the request URL and body text and returns the response body; null means an empty
        /// response.
        /// </summary>
        private Func<Uri, string, Byte[]> _onMessage;

        /// <summary>
        /// The callback is stored here, while listener creation is deferred to the returned
        /// ThreadedMethod. Any existing listener is closed before a new one is built.
        /// </summary>
        public ThreadedMethod Start(Func<Uri, String, Byte[]> onMessage)
        {
            _onMessage = onMessage;
            return new ThreadedMethod(() =>
            {
                try
                {
                    if (_httpListener != null)
                    {
                        Stop();
                    }
                    _httpListener = new HttpListener();
                    var routes = GetListenedRoutes();
                    foreach (String route in routes)
                    {
                        _httpListener.Prefixes.Add(route);
                    }
                    _httpListener.AuthenticationSchemes = AuthenticationSchemes.Anonymous;
                    _httpListener.Start();
                    _httpListener.BeginGetContext(Receive, _httpListener);
                }
                catch (Exception e)
                {
                    var exception = e;
                }
            });
        }

        /// <summary>
        /// Closing ends the pending accept, so Receive gets an exception and returns without
        /// re-arming. _httpListener must already exist.
        /// </summary>
        public void Stop()
        {
            _httpListener.Close();
        }

        private void Receive(IAsyncResult asyncResult)
        {
            var listener = (HttpListener)asyncResult.AsyncState;
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(asyncResult);
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (HttpListenerException)
            {
                return;
            }

            // Re-armed before the body is read, so another request can be accepted while this one
            // is processed.
            listener.BeginGetContext(Receive, listener);
            // The body is decoded with the request's declared ContentEncoding.
            String str = new StreamReader(context.Request.InputStream, context.Request.ContentEncoding).ReadToEnd();

            try
            {
                Byte[] result = null;
                var watch = new Stopwatch();
                watch.Start();
                if (_onMessage != null)
                {
                    result = _onMessage(context.Request.Url, str);
                }
                // With a null result nothing is written, and the finally block closes the response
                // with its default status and no body.
                if (result != null)
                {
                    context.Response.ContentLength64 = result.Length;
                    context.Response.OutputStream.Write(result, 0, result.Length);
                }
            }
            catch (HttpException exception)
            {
                context.Response.StatusCode = exception.ErrorCode;
                context.Response.StatusDescription = exception.Message;
                context.Response.Close();
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                context.Response.StatusDescription = e.Message;
                context.Response.Close();
            }
            finally
            {
                // The response is closed on every path; ObjectDisposedException from a response
                // already closed in a catch block is ignored.
                try
                {
                    context.Response.OutputStream.Flush();
                    context.Response.Close();
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        private String[] GetListenedRoutes()
        {
            // The "*" host wildcard matches requests for any host name on port 8990.
            return new [] {"http://*:8990/", };
        }

        private void OnDestroy()
        {
            Stop();
        }
    }
}
