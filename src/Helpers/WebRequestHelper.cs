/*
 * Performs blocking HTTP GET or POST requests and reads the whole body into a byte array,
 * reporting the size and progress through OnStart and OnProgress. GetData keeps the current
 * request in a field so that Abort, called from another thread, can cancel it. GetStringUtf8
 * decodes the same bytes as UTF-8. The static constructor installs a process-wide certificate
 * callback that accepts a certificate only when there are no SSL policy errors.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Assets.Scripts.Helpers
{
	public class WebRequestHelper
	{
		private HttpWebRequest _webRequest;

		static WebRequestHelper()
		{
			ServicePointManager.ServerCertificateValidationCallback =
				delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors) { return errors == SslPolicyErrors.None; };
		}

		public event Action<long> OnStart;
		public event Action<long> OnProgress;

		public string GetStringUtf8(string url, string userAgent, byte[] data = null, int timeout = 30000, string contentType = null, Dictionary<HttpRequestHeader, string> httpRequestHeader = null)
		{
			var res = GetData(url, userAgent, data, timeout, contentType, httpRequestHeader);
			// A failed request stays null here instead of being decoded.
			if (res == null)
				return null;

			return Encoding.UTF8.GetString(res);
		}

		public byte[] GetData(string url, string userAgent = null, byte[] data = null, int timeout = 30000, string contentType = null, Dictionary<HttpRequestHeader, string> httpRequestHeader = null)
		{
			if (url == null)
				return null;

			var uri = new Uri(url);
			_webRequest = (HttpWebRequest)WebRequest.Create(uri);

			if (!string.IsNullOrEmpty(userAgent))
				_webRequest.UserAgent = userAgent;

			// Accept is a restricted header and must be set through its property; other restricted
			// headers make the indexer throw ArgumentException, and those headers are skipped.
			if (httpRequestHeader != null)
				foreach (var pair in httpRequestHeader)
				{
					if (pair.Key == HttpRequestHeader.Accept)
						_webRequest.Accept = pair.Value;
					else
					{
						try
						{
							_webRequest.Headers[pair.Key] = pair.Value;
						}
						catch (ArgumentException)
						{
						}
					}
				}

			_webRequest.Timeout = timeout;

			// Supplying data switches the request to POST; errors while writing the body are not
			// caught here, unlike errors from the response.
			if (data != null)
			{
				_webRequest.Method = "POST";
				_webRequest.ContentType = contentType;
				_webRequest.ContentLength = data.Length;
				using (var stream = _webRequest.GetRequestStream())
					stream.Write(data, 0, data.Length);
			}

			// Any response failure, including timeouts and HTTP error statuses, is logged and
			// turned into null.
			try
			{
				using (var response = _webRequest.GetResponse())
				{
					var stream = response.GetResponseStream();
					return ReadFully(stream, response.ContentLength);
				}
			}
			catch (Exception ex)
			{
				Debug.Log(ex);
			}

			return null;
		}

		public void Abort()
		{
			// A null field means GetData has not created a request yet, so there is nothing to
			// abort.
			if (_webRequest != null)
				_webRequest.Abort();
		}

		public byte[] ReadFully(System.IO.Stream stream, long initialLength)
		{
			// OnStart gets the raw length, which may be -1 when the server sends none.
			if (OnStart != null)
				OnStart(initialLength);

			// If we've been passed an unhelpful initial length, just
			// use 32K.
			if (initialLength < 1)
				initialLength = 32768;

			byte[] buffer = new byte[initialLength];
			int read = 0;

			int chunk;
			while ((chunk = stream.Read(buffer, read, buffer.Length - read)) > 0)
			{
				read += chunk;
				if (OnProgress != null)
					OnProgress(read);

				// If we've reached the end of our buffer, check to see if there's
				// any more information
				if (read == buffer.Length)
				{
					// E.g. with an initial length of 4 and a 6-byte body, four bytes fill the
					// buffer and this probe reads the fifth. The buffer then grows to 8 and the
					// next read adds one byte. The result is shrunk to 6.
					int nextByte = stream.ReadByte();

					// End of stream? If so, we're done
					if (nextByte == -1)
						return buffer;

					// Nope. Resize the buffer, put in the byte we've just
					// read, and continue
					byte[] newBuffer = new byte[buffer.Length * 2];
					Array.Copy(buffer, newBuffer, buffer.Length);
					newBuffer[read] = (byte)nextByte;
					buffer = newBuffer;
					read++;
				}
			}
			// Buffer is now too big. Shrink it.
			byte[] ret = new byte[read];
			Array.Copy(buffer, ret, read);
			return ret;
		}
	}
}
