// Stand-in for UnityEngine's WWW: a real HTTP GET (or file read) started in the constructor; a coroutine that yields it waits until the reply is in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		private static readonly HttpClient client = new HttpClient();

		private readonly CancellationTokenSource cancel = new CancellationTokenSource();
		private readonly string m_Url;
		private volatile bool done;
		private long received;
		private long expected = -1;
		private byte[] m_Bytes;
		private string m_Error;
		private Dictionary<string, string> m_Headers = new Dictionary<string, string>();

		public WWW(string url)
		{
			m_Url = url;
			Task.Run(() => Fetch(url));
		}

		public string url
		{
			get { return m_Url; }
		}

		public bool isDone
		{
			get { return done; }
		}

		public float progress
		{
			get
			{
				if (done)
					return 1f;
				long total = Interlocked.Read(ref expected);
				return total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
			}
		}

		public byte[] bytes
		{
			get { return done && m_Bytes != null ? m_Bytes : new byte[0]; }
		}

		public string text
		{
			get
			{
				byte[] data = bytes;
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}

		public string error
		{
			get { return done ? m_Error : null; }
		}

		public Dictionary<string, string> responseHeaders
		{
			get { return done ? m_Headers : new Dictionary<string, string>(); }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D result = new Texture2D(2, 2);
				result.LoadImage(bytes);
				return result;
			}
		}

		public static string EscapeURL(string s)
		{
			return s == null ? null : WebUtility.UrlEncode(s);
		}

		public static string UnEscapeURL(string s)
		{
			return s == null ? null : WebUtility.UrlDecode(s);
		}

		public override bool keepWaiting
		{
			get { return !done; }
		}

		public void Dispose()
		{
			cancel.Cancel();
		}

		private async Task Fetch(string address)
		{
			try
			{
				Uri uri = new Uri(address);
				if (uri.IsFile)
				{
					m_Bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				using (HttpResponseMessage response = await client.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancel.Token))
				{
					Dictionary<string, string> headers = new Dictionary<string, string>();
					headers["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Headers)
						headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					foreach (KeyValuePair<string, IEnumerable<string>> header in response.Content.Headers)
						headers[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
					m_Headers = headers;
					if (response.Content.Headers.ContentLength.HasValue)
						Interlocked.Exchange(ref expected, response.Content.Headers.ContentLength.Value);
					using (Stream stream = await response.Content.ReadAsStreamAsync(cancel.Token))
					using (MemoryStream buffer = new MemoryStream())
					{
						byte[] chunk = new byte[81920];
						int read;
						while ((read = await stream.ReadAsync(chunk, 0, chunk.Length, cancel.Token)) > 0)
						{
							buffer.Write(chunk, 0, read);
							Interlocked.Add(ref received, read);
						}
						m_Bytes = buffer.ToArray();
					}
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			finally
			{
				done = true;
			}
		}
	}
}
