/*
 * Serves canned HTTP replies and a hand-made websocket from local listeners, then feeds them to
 * the program's request, error and table-cache code. Replies maps request paths to status, body
 * and headers, and Fetch drives a request to its end by running the engine. StoppedTitle leaves a
 * Title scene whose coroutines are stopped, so error handlers can open popups there and the tests
 * can read them. The table-cache test points the program's server URL at Replies and restores it
 * in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BlackSurvival.Model;
using Task = System.Threading.Tasks.Task;
using WebSocket = System.Net.WebSockets.WebSocket;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valvador.Http;
using Valvador.Http.Https;
using Xunit;

// The reply envelope's error paths and the websocket's answers by request id, against listeners of the test's own.
public class NetworkTests
{
	public sealed class Replies : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		/// <summary>
		/// Each path maps to a status, a body and a flat list of header name and value pairs.
		/// </summary>
		readonly Dictionary<string, Tuple<int, byte[], string[]>> replies = new Dictionary<string, Tuple<int, byte[], string[]>>();
		public readonly string Url;

		public Replies()
		{
			// Binding a listener to port 0 makes the system pick a free port; the port is read,
			// the probe stopped, and the HttpListener takes it over.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			// The serving loop runs on the thread pool and is not awaited; it ends when the
			// listener stops.
			Task.Run(Loop);
		}

		public void Add(string path, int status, string body, params string[] headers)
		{
			Add(path, status, Encoding.UTF8.GetBytes(body), headers);
		}

		public void Add(string path, int status, byte[] body, params string[] headers)
		{
			// A later Add for the same path replaces the earlier reply. The lock is needed because
			// Loop reads the map from another thread.
			lock (replies)
			{
				replies[path] = Tuple.Create(status, body, headers);
			}
		}

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					// Stopping the listener makes the pending wait throw, which ends the loop.
					ctx = await listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				Tuple<int, byte[], string[]> reply;
				lock (replies)
				{
					// Replies are matched by absolute path, so a query string is ignored; an
					// unknown path gets an empty 404.
					replies.TryGetValue(ctx.Request.Url.AbsolutePath, out reply);
				}
				if (reply == null)
				{
					reply = Tuple.Create(404, new byte[0], new string[0]);
				}
				// Headers come in name, value pairs, and a trailing name without a value is
				// dropped. For example, ("A", "1", "B") sets only A.
				for (int i = 0; i + 1 < reply.Item3.Length; i += 2)
				{
					ctx.Response.Headers[reply.Item3[i]] = reply.Item3[i + 1];
				}
				byte[] bytes = reply.Item2;
				ctx.Response.StatusCode = reply.Item1;
				ctx.Response.ContentLength64 = bytes.Length;
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
		}

		public HttpRequest Fetch(string path)
		{
			HttpRequest req = HttpRequestFactory.Get(Url + path);
			// RunUntil calls MoveNext on each check, advancing the request until it reports no
			// more steps or 5 seconds pass. A request that times out is returned unfinished.
			GameHost.RunUntil(() => !req.MoveNext(), 5f);
			return req;
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}

	static string Popup()
	{
		return GameHost.Screen();
	}

	// The Title scene with its start held, for its popups and handlers.
	static void StoppedTitle()
	{
		// Two frames are run so the scene and SceneTitle.Instance exist before its coroutines are
		// stopped.
		GameHost.NewEngine();
		SceneManager.LoadScene("Title");
		EngineHost.RunFrames(2);
		SceneTitle.Instance.StopAllCoroutines();
	}

	[Fact]
	public void AFailedEnvelopeBecomesTheErrorTypeAndReachesTheHandlerOfItsAction()
	{
		StoppedTitle();
		using (var server = new Replies())
		{
			// Each envelope has a code "cod", a message "msg" and an action "eac". Code 200 with
			// no result still gives a non-null result object.
			server.Add("/empty", 200, "{\"cod\":200,\"msg\":\"OK\",\"eac\":0}");
			server.Add("/apache", 200, "{\"cod\":1005,\"msg\":\"gate closed\",\"eac\":0}");
			server.Add("/update", 200, "{\"cod\":1050,\"msg\":\"\",\"eac\":2}");
			server.Add("/login", 200, "{\"cod\":1044,\"msg\":\"expired\",\"eac\":1}");
			server.Add("/resume", 200, "{\"cod\":1050,\"msg\":\"running\",\"eac\":3}");
			server.Add("/broken", 500, "oops");

			Assert.NotNull(ApiRequestHandler.Process<BattleApi.BattleRunningResult>(server.Fetch("/empty")));

			HttpRequest apache = server.Fetch("/apache");
			// A failed code gives a null result, keeps an ApiException with the code in the
			// request's Tag, and shows the server's message.
			Assert.Null(ApiRequestHandler.Process<BattleApi.BattleRunningResult>(apache));
			Assert.Equal(1005, ((ApiException)apache.Tag).Code);
			Assert.Contains("gate closed", Popup());

			// Action 2 shows the update text, and action 1 the login-failure text. A 500 status
			// with a non-JSON body shows the server-error text.
			ApiRequestHandler.Process<BattleApi.BattleRunningResult>(server.Fetch("/update"));
			Assert.Contains(LocalizationDB.Dynamic("새로운 버전으로 업데이트가 필요합니다."), Popup());

			ApiRequestHandler.Process<BattleApi.BattleRunningResult>(server.Fetch("/login"));
			Assert.Contains(LocalizationDB.Dynamic("로그인 실패"), Popup());

			ApiRequestHandler.Process<BattleApi.BattleRunningResult>(server.Fetch("/broken"));
			Assert.Contains(LocalizationDB.Dynamic("서버 에러"), Popup());

			// After the same error popup opens again, tapping its first button asks the engine to
			// quit.
			ApiRequestHandler.Process<BattleApi.BattleRunningResult>(server.Fetch("/apache"));
			GameHost.RunFor(1f);
			GameHost.Tap("SceneTitle/UIPanel/Panel_PopUp/ButtonPivot/Button_0");
			Assert.True(EngineHost.QuitRequested, Popup());

			// Action 3 shows the reconnect popup one frame later.
			ApiRequestHandler.Process<BattleApi.BattleRunningResult>(server.Fetch("/resume"));
			EngineHost.RunFrames(1);
			Assert.Contains(LocalizationDB.Dynamic("진행중인 게임으로 재접속합니다."), Popup());
		}
	}

	[Fact]
	public void ARequestDelegateErrorCarriesTheCodeAndTheSharedHandlerActsOnIt()
	{
		StoppedTitle();
		using (var server = new Replies())
		{
			server.Add("/nouser", 200, "{\"cod\":1032,\"msg\":\"who\",\"eac\":0}");
			server.Add("/check", 200, "{\"cod\":1000,\"msg\":\"maintenance\",\"eac\":9998}");
			// The stored user number is saved here and put back at the end, because the error
			// handler clears it.
			string stored = PlayerPrefs.GetString("EncryptedUserNum", string.Empty);
			PlayerPrefs.SetString("EncryptedUserNum", "abc");

			RequestDelegateError seen = null;
			RequestDelegate.request<object>(HttpRequestFactory.Get(server.Url + "/nouser"), false, (err, res) =>
			{
				seen = err;
				// The shared handler is called with the code and action carried by the error.
				ApiErrorHandler.OnServerError(err.errorType, err.errorAction, err.message);
			});
			Assert.True(GameHost.RunUntil(() => seen != null, 5f));
			Assert.Equal(ErrorType.NO_USER_EXISTS, seen.errorType);
			Assert.Equal(RequestDelegateErrorType.FAILED_RESPONSE, seen.type);
			// The default "x" would come back if the key were deleted, so the key must be kept but
			// set to empty.
			Assert.Equal(string.Empty, PlayerPrefs.GetString("EncryptedUserNum", "x"));
			Assert.Contains(LocalizationDB.Dynamic("유저 정보가 일치하지 않습니다.\\n다시 계정을 선택해주세요."), Popup());

			seen = null;
			// The maintenance action's popup opens while the callback still receives no error.
			RequestDelegate.request<object>(HttpRequestFactory.Get(server.Url + "/check"), false, (err, res) => seen = err);
			Assert.True(GameHost.RunUntil(() => Popup().Contains("maintenance"), 5f), Popup());
			Assert.Null(seen);
			PlayerPrefs.SetString("EncryptedUserNum", stored);
		}
	}

	[Fact]
	public void TheIngameClientMatchesEachAnswerToItsRequestIdAndQueuesNotifications()
	{
		GameHost.NewEngine();
		HttpListener listener = NetworkTests.Listen(out int port);
		string order = null;
		Task server = Task.Run(async () =>
		{
			HttpListenerContext ctx = await listener.GetContextAsync();
			WebSocket ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
			var buffer = new byte[4096];
			var asked = new List<JObject>();
			while (asked.Count < 2)
			{
				// Each request is read in one receive of at most 4096 bytes, and two requests are
				// read before any answer is sent.
				WebSocketReceiveResult r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
				asked.Add(JObject.Parse(Encoding.UTF8.GetString(buffer, 0, r.Count)));
			}
			// The notification, with a method and rid 0, goes out first. The answers follow in
			// reverse order, to show they are matched by id rather than by order.
			await ws.SendAsync(Text("{\"mtd\":\"Dead\",\"rid\":0,\"cod\":200,\"prm\":{}}"), WebSocketMessageType.Text, true, CancellationToken.None);
			order = string.Join(",", asked.ConvertAll(q => (string)q["mtd"]));
			asked.Reverse();
			foreach (JObject q in asked)
			{
				if ((string)q["mtd"] == "joinAI")
				{
					// The joinAI answer is gzip-compressed in a binary frame, while the other
					// answer is plain text with code 2003.
					await ws.SendAsync(Gzip("{\"rid\":" + q["rid"] + ",\"cod\":200,\"rst\":{}}"), WebSocketMessageType.Binary, true, CancellationToken.None);
				}
				else
				{
					await ws.SendAsync(Text("{\"rid\":" + q["rid"] + ",\"cod\":2003,\"msg\":\"no room\"}"), WebSocketMessageType.Text, true, CancellationToken.None);
				}
			}
			// Keeps the socket open for two seconds so the client can read everything sent.
			await Task.Delay(2000);
		});

		var client = new GameObject("client").AddComponent<IngameClient>();
		IngameRequest first = null, second = null;
		// firstResult starts as a non-null value, so the later null check proves the callback
		// replaced it.
		object firstResult = "unset", secondResult = null;
		client.Connect("ws://127.0.0.1:" + port + "/", () =>
		{
			// Both requests are sent only once the connection is up, in startRoom, joinAI order.
			client.StartRoom("room-1", (req, res) => { first = req; firstResult = res; });
			client.JoinAI((req, res) => { second = req; secondResult = res; });
		});
		Assert.True(GameHost.RunUntil(() => first != null && second != null, 10f));
		listener.Stop();

		Assert.Equal("startRoom,joinAI", order);
		Assert.NotNull(secondResult);
		Assert.Equal(IngameRequestStates.Done, second.State);
		Assert.Null(firstResult);
		Assert.Equal(2003, ((IngameException)first.Exception).Code);
		// The notification was not taken as an answer; it waits in the queue, and its method's
		// execute type is "Que".
		Assert.True(client.TryGetNextNotification(out WebSocketMessage note));
		Assert.Equal("Dead", note.method);
		Assert.Equal("Que", client.GetExecuteType(note.method));
	}

	static ArraySegment<byte> Text(string s)
	{
		return new ArraySegment<byte>(Encoding.UTF8.GetBytes(s));
	}

	// A websocket listener of the test's own on a free local port.
	internal static HttpListener Listen(out int port)
	{
		// Same free-port probe as Replies, returning the started listener and its port.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		return listener;
	}

	internal static ArraySegment<byte> Gzip(string s)
	{
		var output = new MemoryStream();
		// The stream is left open so output can be read after the gzip stream closes. Closing it
		// writes the gzip footer before ToArray.
		using (var gz = new System.IO.Compression.GZipStream(output, System.IO.Compression.CompressionMode.Compress, true))
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			gz.Write(b, 0, b.Length);
		}
		return new ArraySegment<byte>(output.ToArray());
	}

	[Fact]
	public void TheTableCacheKeepsTheServersVersionAndReportsAMissingOrFailedTable()
	{
		GameHost.NewEngine();
		string root = ApiConstants.RootHttpsUrl;
		using (var server = new Replies())
		{
			// The hash reply lists each table's server version: league 6 and item 5. Quest is
			// missing, and the item table itself fails with 500.
			server.Add("/metaData/hash/", 200, "{\"cod\":200,\"msg\":\"OK\",\"eac\":0,\"rst\":{\"league\":6,\"item\":5}}");
			server.Add("/metaData/league/", 200, "{\"cod\":200,\"msg\":\"OK\",\"eac\":0,\"rst\":{\"league\":[{\"lg\":1,\"rpl\":0,\"rpu\":9}]}}");
			server.Add("/metaData/item/", 500, "down");
			ApiConstants.SetServerUrl(server.Url);
			try
			{
				var persist = new GameDBPersist();
				bool? ready = null;
				// Init reports success once the version hash has loaded.
				persist.Init(ok => ready = ok);
				Assert.True(GameHost.RunUntil(() => ready != null, 5f));
				Assert.True(ready);

				LeagueDB.Model league = null;
				persist.Load<LeagueDB.Model>("league", m => league = m);
				Assert.True(GameHost.RunUntil(() => league != null, 5f));
				// Loading a table stores its server version under "MetaVersion/" plus the table
				// name. With the row lg 1, rpl 0, rpu 9, a point value of 9 maps to league 1.
				Assert.Equal("6", PlayerPrefs.GetString("MetaVersion/league"));
				Assert.Equal(1, new LeagueDB(league).GetLeagueByPoint(9));

				persist.Load<QuestDB.Model>("quest", m => { });
				// A table absent from the hash queues an exception naming it right away, without
				// waiting for the engine.
				Assert.Contains("quest", persist.DequeueException().Message);

				PlayerPrefs.DeleteKey("MetaVersion/item");
				// With no stored version, a failed table download queues an exception and stores
				// no version.
				persist.Load<ItemDB.Model>("item", m => { });
				Exception failed = null;
				Assert.True(GameHost.RunUntil(() => (failed = persist.DequeueException()) != null, 5f));
				Assert.Equal(string.Empty, PlayerPrefs.GetString("MetaVersion/item", string.Empty));
			}
			finally
			{
				// Restores the server URL even when an assertion fails, and removes the league
				// version this test stored.
				ApiConstants.SetServerUrl(root);
				PlayerPrefs.DeleteKey("MetaVersion/league");
			}
		}
	}
}
