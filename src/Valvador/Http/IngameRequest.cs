/*
 * Tracks one WebSocket request until its state is final. The request starts as Unsent. It becomes
 * Done for a reply with code 200, Error for a null or non-200 reply or when an exception is set,
 * and TimedOut through TimeOut. Once the state is final, later replies and timeouts change
 * nothing. It also works as a coroutine that waits while the request is unfinished.
 */
using System;
using System.Collections;
using Newtonsoft.Json;

namespace Valvador.Http
{
	public class IngameRequest : IEnumerator
	{
		protected WebSocketMessage response;
		private readonly WebSocketRequest request;
		private Exception exception;

		/// <summary>
		/// responseType is not stored. Result&lt;T&gt; takes the type when it is called.
		/// </summary>
		public IngameRequest(WebSocketRequest req, Type responseType)
		{
			this.request = req;
			State = IngameRequestStates.Unsent;
		}

		public IngameRequestStates State { get; protected set; }

		public long RequestId
		{
			get { return request.id; }
		}

		public DateTime RequestTime { get; set; }

		public TimeSpan Elasped
		{
			get { return DateTime.UtcNow - RequestTime; }
		}

		public Exception Exception
		{
			get { return exception; }
			set
			{
				exception = value;
				if (value != null && !State.IsFinal())
				{
					State = IngameRequestStates.Error;
				}
			}
		}

		public WebSocketMessage Response
		{
			get { return response; }
			internal set
			{
				if (!State.IsFinal())
				{
					response = value;
					if (response == null)
						Exception = new Exception("Null response");
					else if (response.code == 200)
						State = IngameRequestStates.Done;
					else
						Exception = new IngameException(response);
				}
			}
		}

		public T Result<T>() where T : class
		{
			if (response == null || string.IsNullOrEmpty(response.json))
			{
				return null;
			}
			// Parses the raw JSON again on every call and returns its result field, or null.
			WebSocketResult<T> result = JsonConvert.DeserializeObject<WebSocketResult<T>>(response.json);
			return result == null ? null : result.result;
		}

		internal void TimeOut()
		{
			if (!State.IsFinal())
			{
				State = IngameRequestStates.TimedOut;
			}
		}

		public bool MoveNext()
		{
			return !State.IsFinal();
		}

		public object Current
		{
			get { return null; }
		}

		public void Reset()
		{
		}
	}
}
