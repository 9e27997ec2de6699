/*
 * Wraps ClientWebSocket with an event-based API. Open starts a background task that connects and
 * then loops, receiving whole messages. Every event is posted through FrameDispatcher, so handlers
 * run on the main thread. Sends are chained one after another on a single task so they never
 * overlap, because ClientWebSocket allows only one send at a time. Close either sends a normal
 * close frame or, if the socket is not open yet, aborts it, and the receive loop then reports how
 * the connection ended.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Valvador.Http;

namespace Valvador.WebSocket
{
	public class WebSocket
	{
		public delegate void OnOpenDelegate(WebSocket sender);
		public delegate void OnMessageDelegate(WebSocket sender, string message);
		public delegate void OnBinaryDelegate(WebSocket sender, byte[] binary);
		public delegate void OnErrorDelegate(WebSocket sender, Exception exception);
		public delegate void OnCloseDelegate(WebSocket sender, bool wasClean, WebSocketStatusCodes code, string reason);

		public event OnOpenDelegate OnOpen;
		public event OnMessageDelegate OnMessage;
		public event OnBinaryDelegate OnBinary;
		public event OnErrorDelegate OnError;
		public event OnCloseDelegate OnClose;

		private ClientWebSocket socket;
		private Task sending = Task.CompletedTask;
		/// <summary>
		/// Volatile because the receive task, the send tasks and the main thread all read or write
		/// it.
		/// </summary>
		private volatile WebSocketStates state = WebSocketStates.Unsent;

		public WebSocketStates State
		{
			get { return state; }
		}

		public void Open(string url)
		{
			// Ensured on the calling thread, because events are delivered only while a dispatcher
			// instance exists.
			FrameDispatcher.Ensure();
			socket = new ClientWebSocket();
			state = WebSocketStates.Connecting;
			Task.Run(() => Run(socket, new Uri(url)));
		}

		public void Send(string message)
		{
			Send(new ArraySegment<byte>(Encoding.UTF8.GetBytes(message)), WebSocketMessageType.Text);
		}

		public void Send(byte[] binary)
		{
			Send(new ArraySegment<byte>(binary), WebSocketMessageType.Binary);
		}

		private void Send(ArraySegment<byte> data, WebSocketMessageType type)
		{
			// Captured so that a queued send goes to the socket that was current when Send was
			// called.
			ClientWebSocket current = socket;
			sending = sending.ContinueWith(async previous =>
			{
				try
				{
					await current.SendAsync(data, type, true, CancellationToken.None);
				}
				catch (Exception e)
				{
					// Send failures are reported only while the socket is Open. During closing
					// they are not reported.
					if (state == WebSocketStates.Open)
					{
						Raise(() => { if (OnError != null) OnError(this, e); });
					}
				}
			}).Unwrap();
		}

		public void Close()
		{
			if (socket == null || state == WebSocketStates.Closing || state == WebSocketStates.Closed)
			{
				return;
			}
			// Before the handshake completes there is nothing to close gracefully, so the socket
			// is aborted.
			if (state != WebSocketStates.Open)
			{
				state = WebSocketStates.Closing;
				socket.Abort();
				return;
			}
			state = WebSocketStates.Closing;
			ClientWebSocket current = socket;
			Task.Run(async () =>
			{
				// Gives the close handshake 5000 ms before the socket is aborted.
				using (CancellationTokenSource timeout = new CancellationTokenSource(5000))
				{
					try
					{
						// Only the output side is closed here. The receive loop keeps running
						// until the server's close frame arrives or the socket fails.
						await current.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, timeout.Token);
					}
					catch (Exception)
					{
						current.Abort();
					}
				}
			});
		}

		private async Task Run(ClientWebSocket ws, Uri uri)
		{
			try
			{
				await ws.ConnectAsync(uri, CancellationToken.None);
			}
			catch (Exception e)
			{
				state = WebSocketStates.Closed;
				Raise(() => { if (OnError != null) OnError(this, e); });
				return;
			}

			// If Close ran while the handshake was in progress, the output side is closed instead
			// of raising OnOpen.
			if (state == WebSocketStates.Closing)
			{
				await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
			}
			else
			{
				state = WebSocketStates.Open;
				Raise(() => { if (OnOpen != null) OnOpen(this); });
			}

			// Messages larger than 16384 bytes arrive over several reads and are gathered until
			// EndOfMessage. For example, a 40000-byte message takes at least three reads.
			byte[] buffer = new byte[16384];
			try
			{
				while (true)
				{
					using (MemoryStream message = new MemoryStream())
					{
						WebSocketReceiveResult result;
						do
						{
							result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
							message.Write(buffer, 0, result.Count);
						}
						while (!result.EndOfMessage);

						if (result.MessageType == WebSocketMessageType.Close)
						{
							// Only a close started by the server leaves the socket in
							// CloseReceived, and that close must be answered. A close started here
							// is already acknowledged.
							if (ws.State == System.Net.WebSockets.WebSocketState.CloseReceived)
							{
								await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
							}
							state = WebSocketStates.Closed;
							// A missing close status becomes WebSocketCloseStatus.Empty, and its
							// numeric value is reused as a WebSocketStatusCodes.
							WebSocketStatusCodes code = (WebSocketStatusCodes)(int)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
							string reason = result.CloseStatusDescription ?? string.Empty;
							// wasClean is true only on this path.
							Raise(() => { if (OnClose != null) OnClose(this, true, code, reason); });
							return;
						}

						byte[] data = message.ToArray();
						if (result.MessageType == WebSocketMessageType.Text)
						{
							string text = Encoding.UTF8.GetString(data);
							Raise(() => { if (OnMessage != null) OnMessage(this, text); });
						}
						else
						{
							Raise(() => { if (OnBinary != null) OnBinary(this, data); });
						}
					}
				}
			}
			catch (Exception e)
			{
				// A failure after Close was called becomes an unclean OnClose with
				// AbnormalClosure. Any other failure is raised as OnError.
				bool closing = state == WebSocketStates.Closing;
				state = WebSocketStates.Closed;
				if (closing)
				{
					Raise(() => { if (OnClose != null) OnClose(this, false, WebSocketStatusCodes.AbnormalClosure, e.Message); });
				}
				else
				{
					Raise(() => { if (OnError != null) OnError(this, e); });
				}
			}
			finally
			{
				// Disposed whenever the receive loop ends, whether by a close frame or by a
				// failure.
				ws.Dispose();
			}
		}

		private static void Raise(Action action)
		{
			FrameDispatcher.Post(action);
		}
	}
}
