// The game server's stand-in: starts Kestrel on 127.0.0.1 and hands each request to the API, the CDN or a websocket.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Server
{
	public static class Program
	{
		public static int Port = 18080;

		public static Ingame Ingame;

		public static string HttpBase { get { return "http://127.0.0.1:" + Port; } }

		public static string WsBase { get { return "ws://127.0.0.1:" + Port; } }

		public static string CdnBase { get { return HttpBase + "/cdn"; } }

		public static void Main(string[] args)
		{
			Port = ReadPort(args);
			GameData data = GameData.Load(FindDataDir());
			Store store = new Store(data);
			Api api = new Api(store, data);
			Matching matching = new Matching(store);
			Ingame ingame = Ingame = new Ingame(store, data);
			store.Ingame = ingame;
			store.Matching = matching;

			WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = new string[0] });
			builder.Logging.ClearProviders();
			builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, Port));
			WebApplication app = builder.Build();
			app.UseWebSockets();
			app.Run(async ctx =>
			{
				string path = ctx.Request.Path.Value ?? "/";
				if (path == "/matching" && ctx.WebSockets.IsWebSocketRequest)
				{
					await matching.Serve(ctx);
				}
				else if (path == "/ingame" && ctx.WebSockets.IsWebSocketRequest)
				{
					await ingame.Serve(ctx);
				}
				else if (path.StartsWith("/cdn/"))
				{
					await Cdn.Serve(ctx);
				}
				else
				{
					await api.Serve(ctx);
				}
			});
			Console.WriteLine("server listening on " + HttpBase);
			app.Run();
		}

		private static int ReadPort(string[] args)
		{
			for (int i = 0; i < args.Length - 1; i++)
			{
				if (args[i] == "--port")
				{
					return int.Parse(args[i + 1]);
				}
			}
			string env = Environment.GetEnvironmentVariable("SERVER_PORT");
			if (!string.IsNullOrEmpty(env))
			{
				return int.Parse(env);
			}
			return 18080;
		}

		private static string FindDataDir()
		{
			string dir = Path.Combine(AppContext.BaseDirectory, "data");
			if (Directory.Exists(dir))
			{
				return dir;
			}
			return Path.Combine(Directory.GetCurrentDirectory(), "data");
		}
	}
}
