// The game server's stand-in: one websocket connection with the frame format both sockets use ({mtd,rid,tme,prm} in, {rid,tme,cod,msg,rst} or {mtd,tme,prm} out).
using System;
using System.IO;
using System.IO.Compression;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class SocketError : Exception
	{
		public readonly int code;

		public SocketError(int code, string msg) : base(msg)
		{
			this.code = code;
		}
	}

	public class Connection
	{
		private readonly WebSocket ws;
		private readonly Channel<byte[]> outbox = Channel.CreateUnbounded<byte[]>();
		public bool Closed;

		public Connection(WebSocket ws)
		{
			this.ws = ws;
			Task.Run(Pump);
		}

		private async Task Pump()
		{
			while (await outbox.Reader.WaitToReadAsync())
			{
				while (outbox.Reader.TryRead(out byte[] bytes))
				{
					try
					{
						if (ws.State == WebSocketState.Open)
						{
							await ws.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
						}
					}
					catch (WebSocketException)
					{
						Closed = true;
					}
				}
			}
		}

		public async Task<JObject> Receive()
		{
			byte[] buffer = new byte[8192];
			MemoryStream ms = new MemoryStream();
			WebSocketReceiveResult res;
			do
			{
				res = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
				if (res.MessageType == WebSocketMessageType.Close)
				{
					Closed = true;
					return null;
				}
				ms.Write(buffer, 0, res.Count);
			}
			while (!res.EndOfMessage);
			byte[] bytes = ms.ToArray();
			if (res.MessageType == WebSocketMessageType.Binary)
			{
				using (GZipStream gz = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
				using (MemoryStream plain = new MemoryStream())
				{
					gz.CopyTo(plain);
					bytes = plain.ToArray();
				}
			}
			return JObject.Parse(Encoding.UTF8.GetString(bytes));
		}

		public void Send(JObject frame)
		{
			if (Closed)
			{
				return;
			}
			outbox.Writer.TryWrite(Encoding.UTF8.GetBytes(frame.ToString(Formatting.None)));
		}

		public void Reply(JObject request, int code, string msg, JToken rst)
		{
			JObject frame = new JObject { ["rid"] = request["rid"], ["tme"] = Micros.Now() / 1000, ["cod"] = code, ["msg"] = msg };
			if (rst != null)
			{
				frame["rst"] = rst;
			}
			Send(frame);
		}

		public void Push(string method, JToken prm)
		{
			JObject frame = new JObject { ["mtd"] = method, ["rid"] = 0, ["tme"] = Micros.Now() / 1000, ["cod"] = 200, ["msg"] = "OK" };
			if (prm != null)
			{
				frame["prm"] = prm;
			}
			Send(frame);
		}

		public async Task Close()
		{
			Closed = true;
			outbox.Writer.TryComplete();
			if (ws.State == WebSocketState.Open || ws.State == WebSocketState.CloseReceived)
			{
				try
				{
					await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
				}
				catch (WebSocketException)
				{
				}
			}
		}
	}
}
