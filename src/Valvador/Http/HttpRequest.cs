/*
 * Performs one HTTP exchange on a background task and exposes the outcome to Unity code. Send
 * moves the request from Unsent to Sent and starts Run. Run builds the message, reads headers and
 * then the body while updating the progress counters, optionally gunzips the body and writes it to
 * a file, and finally records a result state. Final state changes are posted through
 * FrameDispatcher, so OnStateChange handlers for Done, Error, TimedOut and Aborted run during the
 * main thread's Update. The object also works as a coroutine: yielding it sends the request and
 * waits for a final state, and Dispose cancels a request that has not finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace Valvador.Http
{
	public class HttpRequest : IEnumerator, IDisposable
	{
		/// <summary>
		/// One client is shared by every request. Because redirects are off, a 3xx response comes
		/// back as is and maps to Redirected, and no cookies are kept between requests. Its own
		/// timeout is infinite because Run applies each request's Timeout through a linked token.
		/// </summary>
		private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseCookies = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		private readonly Dictionary<string, string> headers;
		private readonly byte[] body;
		private readonly string contentType;
		private CancellationTokenSource cancellation;
		private string downloadPath;
		/// <summary>
		/// Volatile because the background task writes it while the main thread reads it through
		/// State, MoveNext and Dispose.
		/// </summary>
		private volatile HttpRequestStates state = HttpRequestStates.Unsent;
		/// <summary>
		/// Stays -1 until headers arrive, and also stays -1 when the response has no
		/// Content-Length. It is read and written through Interlocked so the 64-bit value is never
		/// torn between threads.
		/// </summary>
		private long expectedResponseLength = -1;
		private long totalRead;
		private string responseText;

		public event Action<HttpRequest> OnStateChange;

		public string Method { get; private set; }

		public string Url { get; private set; }

		/// <summary>
		/// In milliseconds, default 30000. The same timer token is also passed to ReadBody, so the
		/// limit covers the body download as well as the headers.
		/// </summary>
		public int Timeout { get; set; }

		public bool DecompressGZip { get; set; }

		public object Tag { get; set; }

		public HttpResultStates ResultState { get; private set; }

		public int StatusCode { get; private set; }

		public Exception Exception { get; private set; }

		public byte[] ResponseBytes { get; private set; }

		public Dictionary<string, string> ResponseHeaders { get; private set; }

		public HttpRequest(string method, string url, Dictionary<string, string> headers, byte[] body, string contentType)
		{
			Method = method;
			Url = url;
			Timeout = 30000;
			this.headers = headers;
			this.body = body;
			this.contentType = contentType;
			ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		}

		public HttpRequestStates State
		{
			get { return state; }
		}

		public long ExpectedResponseLength
		{
			get { return Interlocked.Read(ref expectedResponseLength); }
		}

		public long TotalRead
		{
			get { return Interlocked.Read(ref totalRead); }
		}

		public string ResponseText
		{
			get
			{
				// Decoded from UTF-8 once and then cached. It is null until the body has been
				// read.
				if (responseText == null && ResponseBytes != null)
				{
					responseText = Encoding.UTF8.GetString(ResponseBytes);
				}
				return responseText;
			}
		}

		public Texture2D ResponseTexture
		{
			get
			{
				if (ResponseBytes == null)
				{
					return null;
				}
				// LoadImage replaces the 2x2 size and format with those of the decoded image. Each
				// access creates a new Texture2D.
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(ResponseBytes);
				return texture;
			}
		}

		public T ResponseJson<T>()
		{
			return JsonConvert.DeserializeObject<T>(ResponseText);
		}

		public void Send()
		{
			// Only the first call has any effect, so MoveNext can call Send every frame without
			// sending again.
			if (state != HttpRequestStates.Unsent)
			{
				return;
			}
			// Post only enqueues work, so without a live instance the final OnStateChange
			// callbacks would never run. The instance is created here on the calling thread.
			FrameDispatcher.Ensure();
			cancellation = new CancellationTokenSource();
			// Sent is not a final state, so OnStateChange fires right away on the caller's thread.
			SetState(HttpRequestStates.Sent);
			Task.Run(() => Run(cancellation.Token));
		}

		public void DownloadTo(string path)
		{
			// Set before Send so that Run sees the path. The file is written only for 2xx
			// responses, and ResponseBytes is filled in either case.
			downloadPath = path;
			Send();
		}

		private async Task Run(CancellationToken token)
		{
			using (CancellationTokenSource timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
			{
				timeout.CancelAfter(Timeout);
				try
				{
					using (HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(Method), Url))
					{
						if (body != null)
						{
							message.Content = new ByteArrayContent(body);
							message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
						}
						foreach (KeyValuePair<string, string> header in headers)
						{
							// A header that the request headers reject, such as a content header,
							// is retried on the content. Without a body, that header is dropped.
							if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
							{
								message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
							}
						}
						// ResponseHeadersRead returns as soon as the headers arrive, which lets
						// ReadBody stream the body and advance TotalRead as it goes.
						using (HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, timeout.Token))
						{
							StatusCode = (int)response.StatusCode;
							foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
							{
								// Multiple values are joined with commas. Content headers are
								// copied second, so they overwrite any entry with the same name,
								// ignoring case.
								ResponseHeaders[header.Key] = string.Join(",", header.Value);
							}
							foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
							{
								ResponseHeaders[header.Key] = string.Join(",", header.Value);
							}
							Interlocked.Exchange(ref expectedResponseLength, response.Content.Headers.ContentLength ?? -1);
							byte[] bytes = await ReadBody(response, timeout.Token);
							// Decompression runs after the whole body has been read, so TotalRead
							// and ExpectedResponseLength count compressed bytes.
							if (DecompressGZip && bytes.Length > 0)
							{
								bytes = Decompress(bytes);
							}
							if (downloadPath != null && StatusCode >= 200 && StatusCode < 300)
							{
								string directory = Path.GetDirectoryName(downloadPath);
								if (!string.IsNullOrEmpty(directory))
								{
									Directory.CreateDirectory(directory);
								}
								File.WriteAllBytes(downloadPath, bytes);
							}
							// ResponseBytes and ResultState are set before SetState(Done), so
							// handlers already see them.
							ResponseBytes = bytes;
							ResultState = ToResultState(StatusCode);
							SetState(HttpRequestStates.Done);
						}
					}
				}
				catch (OperationCanceledException e)
				{
					// Dispose and the timer both cancel the linked token, and checking the outer
					// token tells the two apart. For example, with Timeout 30000 and no Dispose
					// call, a stalled request ends as TimedOut with Exception set.
					if (token.IsCancellationRequested)
					{
						ResultState = HttpResultStates.Aborted;
						SetState(HttpRequestStates.Aborted);
					}
					else
					{
						Exception = e;
						ResultState = HttpResultStates.TimedOut;
						SetState(HttpRequestStates.TimedOut);
					}
				}
				catch (Exception e)
				{
					Exception = e;
					ResultState = HttpResultStates.Exception;
					SetState(HttpRequestStates.Error);
				}
			}
		}

		private async Task<byte[]> ReadBody(HttpResponseMessage response, CancellationToken token)
		{
			using (Stream stream = await response.Content.ReadAsStreamAsync(token))
			using (MemoryStream buffer = new MemoryStream())
			{
				// Each read returns at most 8192 bytes, and TotalRead grows after every read. For
				// example, a 20000-byte body takes at least three reads.
				byte[] chunk = new byte[8192];
				int read;
				while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, token)) > 0)
				{
					buffer.Write(chunk, 0, read);
					Interlocked.Add(ref totalRead, read);
				}
				return buffer.ToArray();
			}
		}

		private static byte[] Decompress(byte[] bytes)
		{
			using (GZipStream gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
			using (MemoryStream output = new MemoryStream())
			{
				gzip.CopyTo(output);
				return output.ToArray();
			}
		}

		private static HttpResultStates ToResultState(int statusCode)
		{
			// For example, 503 gives ServerError, 404 ClientError, 302 Redirected and 204 OK.
			// Anything below 300 counts as OK.
			if (statusCode >= 500)
			{
				return HttpResultStates.ServerError;
			}
			if (statusCode >= 400)
			{
				return HttpResultStates.ClientError;
			}
			if (statusCode >= 300)
			{
				return HttpResultStates.Redirected;
			}
			return HttpResultStates.OK;
		}

		private void SetState(HttpRequestStates newState)
		{
			state = newState;
			// Non-final states are raised on the current thread. Final states are posted, so their
			// handlers run on the main thread.
			if (!newState.IsFinal())
			{
				if (OnStateChange != null)
				{
					OnStateChange(this);
				}
				return;
			}
			FrameDispatcher.Post(() =>
			{
				if (OnStateChange != null)
				{
					OnStateChange(this);
				}
			});
		}

		public bool MoveNext()
		{
			Send();
			// Keeps a coroutine yielding while the request is Sent. Current is null, so each step
			// waits one frame.
			return !state.IsFinal();
		}

		public object Current
		{
			get { return null; }
		}

		public void Reset()
		{
		}

		public void Dispose()
		{
			// Cancels only a request that has not finished, and Run then reports Aborted.
			if (cancellation != null && !state.IsFinal())
			{
				cancellation.Cancel();
			}
		}

		public void request<T>(Action<RequestDelegateError, T> callback)
		{
			RequestDelegate.request<T>(this, callback);
		}

		public void request<T>(bool showLoading, Action<RequestDelegateError, T> callback)
		{
			RequestDelegate.request<T>(this, showLoading, callback);
		}

		public Coroutine requestCoroutine<T>(Action<RequestDelegateError, T> callback)
		{
			return RequestDelegate.requestCoroutine<T>(this, callback);
		}
	}
}
