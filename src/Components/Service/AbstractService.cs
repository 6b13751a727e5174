/*
 * Exposes a MonoBehaviour's public `On` methods as HTTP endpoints and lets request handlers run
 * coroutines on the main loop. `Init` maps each handler's request type name to its method, then
 * starts the HTTP server with `OnMessage` as the callback. `OnMessage` turns a URL path into a
 * request type, deserializes the body into it, invokes the handler and encodes the reply. Handlers
 * use `AddCoroutine` or `StartCoroutineAndWait` to queue work, which a subclass must drain by
 * calling `StartCoroutinesInQueue`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Assets.Scripts.Controllers;
using Assets.Scripts.Framework.HttpServer;
using JsonFx.Json;
using UnityEngine;

namespace Assets.Scripts.Components.Service
{
	internal abstract class AbstractService : MonoBehaviour
	{
		/// <summary>
		/// Guards `_coroutineQueue`, since `AddCoroutine` may fill it from any thread while
		/// `StartCoroutinesInQueue` empties it.
		/// </summary>
		private readonly object _lockCoroutineQueue = new object();
		/// <summary>
		/// Keyed by request type name, for example "IsAliveRequest", mapped to the `On` overload
		/// taking that type.
		/// </summary>
		private readonly Dictionary<string, MethodInfo> _invoke = new Dictionary<string, MethodInfo>();
		private Framework.HttpServer.HttpServer _httpServer;
		private Queue<IEnumerator> _coroutineQueue;

		protected IEnumerator Init()
		{
			var methods = this.GetType().GetMethods();

			foreach (var method in methods)
			{
				if (method.Name != "On")
					continue;

				var parameter = method.GetParameters().FirstOrDefault();
				// Only the first parameter is inspected, and when two overloads share a request
				// type name the first one found is kept.
				if (parameter != null && parameter.ParameterType.Name.EndsWith("Request") && !_invoke.ContainsKey(parameter.ParameterType.Name))
					_invoke.Add(parameter.ParameterType.Name, method);

			}
			_httpServer = new Framework.HttpServer.HttpServer();
			yield return StartCoroutine(_httpServer.Start(OnMessage).WaitThreadOver());
		}

		private byte[] OnMessage(Uri uri, string data)
		{
			// A path of "/IsAlive" becomes "IsAliveRequest", the key registered by `Init`.
			var action = uri.LocalPath.Substring(1) + "Request";
			if (!_invoke.ContainsKey(action))
				throw new HttpException(404, "API call not found");

			var method = _invoke[action];
			var param = method.GetParameters().First();

			var input = JsonReader.Deserialize(data, param.ParameterType);
			var result = _invoke[action].Invoke(this, new[] {input});

			// String results such as the swagger text are sent as-is in UTF-8, null yields no
			// body, and anything else is JSON-serialized.
			if (result is string)
				return Encoding.UTF8.GetBytes(result as string);

			if (result == null)
				return null;

			var output = JsonWriter.Serialize(result);
			return Encoding.UTF8.GetBytes(output);
		}

		public void AddCoroutine(IEnumerator coroutine)
		{
			lock (_lockCoroutineQueue)
			{
				if (_coroutineQueue == null)
					_coroutineQueue = new Queue<IEnumerator>();

				_coroutineQueue.Enqueue(coroutine);
			}
		}

		/// <summary>
		/// Starts every queued coroutine on `RootController.Instance` rather than on this
		/// component, holding the lock for the whole drain.
		/// </summary>
		protected void StartCoroutinesInQueue()
		{
			lock (_lockCoroutineQueue)
			{
				if (_coroutineQueue == null || _coroutineQueue.Count <= 0)
					return;
				while (_coroutineQueue.Count > 0)
				{
					var res = _coroutineQueue.Dequeue();
					RootController.Instance.StartCoroutine(res);
				}
			}
		}

		/// <summary>
		/// Blocks the calling thread until the wrapped coroutine ends, so it must not run on the
		/// thread that calls `StartCoroutinesInQueue`, or the queue would never drain and `WaitOne`
		/// would never return.
		/// </summary>
		protected void StartCoroutineAndWait(IEnumerator action)
		{
			var evt = new AutoResetEvent(false);
			AddCoroutine(RunAction(evt, action));
			evt.WaitOne();
		}

		private IEnumerator RunAction(AutoResetEvent evt, IEnumerator action)
		{
			try
			{
				while (action.MoveNext())
				{
					yield return action.Current;
				}
			}
			finally
			{
				// Runs whether the coroutine completes, throws or is disposed, so the waiting
				// thread is always released.
				evt.Set();
			}
		}
	}
}
