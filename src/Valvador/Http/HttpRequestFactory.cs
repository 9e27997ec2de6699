/*
 * Builds unsent HttpRequest objects with merged headers: the global defaults first, then any
 * headers registered for the URL's host, which override defaults of the same name. When data is
 * given, GET, HEAD and DELETE append it to the URL as an escaped query string. Every other method
 * sends it as a UTF-8 JSON body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace Valvador.Http
{
	public static class HttpRequestFactory
	{
		private static readonly Dictionary<string, string> defaultHeaders = new Dictionary<string, string>();
		/// <summary>
		/// Keyed by host name ignoring case, and matched against the Uri.Host of each request's
		/// URL.
		/// </summary>
		private static readonly Dictionary<string, Dictionary<string, string>> hostHeaders = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

		public static void SetHeader(string name, string value)
		{
			defaultHeaders[name] = value;
		}

		public static void SetHeader(string host, string name, string value)
		{
			Dictionary<string, string> headers;
			if (!hostHeaders.TryGetValue(host, out headers))
			{
				headers = new Dictionary<string, string>();
				hostHeaders[host] = headers;
			}
			headers[name] = value;
		}

		public static HttpRequest Get(string url, object data = null)
		{
			return Open("GET", url, data);
		}

		public static HttpRequest Post(string url, object data = null)
		{
			return Open("POST", url, data);
		}

		public static HttpRequest Put(string url, object data = null)
		{
			return Open("PUT", url, data);
		}

		public static HttpRequest Delete(string url, object data = null)
		{
			return Open("DELETE", url, data);
		}

		public static HttpRequest Open(string method, string url, object data = null)
		{
			Dictionary<string, string> headers = new Dictionary<string, string>(defaultHeaders);
			Dictionary<string, string> scoped;
			// new Uri(url) throws for a relative or malformed URL, so every URL passed here must
			// be absolute.
			if (hostHeaders.TryGetValue(new Uri(url).Host, out scoped))
			{
				foreach (KeyValuePair<string, string> header in scoped)
				{
					headers[header.Key] = header.Value;
				}
			}
			if (data == null)
			{
				return new HttpRequest(method, url, headers, null, null);
			}
			if (method == "GET" || method == "HEAD" || method == "DELETE")
			{
				return new HttpRequest(method, url + ToQuery(url, data), headers, null, null);
			}
			byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
			return new HttpRequest(method, url, headers, body, "application/json; charset=utf-8");
		}

		private static string ToQuery(string url, object data)
		{
			StringBuilder query = new StringBuilder();
			// data must be an IDictionary, or this cast throws. For example, a URL without '?' and
			// data {x:1, y:"b c"} gives "?x=1&y=b%20c" in the dictionary's enumeration order. If
			// the URL already contains '?', the first separator is '&' instead.
			foreach (DictionaryEntry entry in (IDictionary)data)
			{
				query.Append(query.Length == 0 && url.IndexOf('?') < 0 ? '?' : '&');
				query.Append(Uri.EscapeDataString(Convert.ToString(entry.Key)));
				query.Append('=');
				query.Append(Uri.EscapeDataString(Convert.ToString(entry.Value)));
			}
			return query.ToString();
		}
	}
}
