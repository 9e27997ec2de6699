// The game server's stand-in: the HTTP API's router, reply envelope, session check and currency headers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class ApiError : Exception
	{
		public readonly int code;
		public readonly int action;

		public ApiError(ErrorType type, string msg = null, int action = ErrorAction.NONE) : base(msg ?? type.ToString())
		{
			code = (int)type;
			this.action = action;
		}
	}

	public static class ErrorAction
	{
		public const int NONE = 0;
		public const int LOGIN = 1;
		public const int FORCEUPDATE = 2;
		public const int BATTLE_RESUME = 3;
		public const int SERVER_ERROR = 4;
		public const int CHECK = 9998;
	}

	public class Call
	{
		public HttpContext Http;
		public Dictionary<string, string> Args;
		public JToken Body;
		public UserState User;
		public SessionState Session;

		public string Arg(string name)
		{
			return Args[name];
		}

		public int IntArg(string name)
		{
			return int.Parse(Args[name]);
		}

		public long LongArg(string name)
		{
			return long.Parse(Args[name]);
		}

		public string BodyString(string key)
		{
			JToken t = Body == null || Body.Type != JTokenType.Object ? null : Body[key];
			return t == null || t.Type == JTokenType.Null ? null : t.ToString();
		}
	}

	public delegate object Handler(Call call);

	public partial class Api
	{
		private class Route
		{
			public string Verb;
			public string[] Parts;
			public Handler Handler;
			public bool Open;
		}

		public static readonly JsonSerializerSettings Json = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

		private readonly List<Route> routes = new List<Route>();
		private readonly Store store;
		private readonly GameData data;

		public Api(Store store, GameData data)
		{
			this.store = store;
			this.data = data;
			AddStartRoutes();
			AddUserRoutes();
			AddLobbyRoutes();
			AddCharacterRoutes();
			AddShopRoutes();
			AddBattleRoutes();
		}

		private void Open(string verb, string pattern, Handler handler)
		{
			routes.Add(new Route { Verb = verb, Parts = Split(pattern), Handler = handler, Open = true });
		}

		private void On(string verb, string pattern, Handler handler)
		{
			routes.Add(new Route { Verb = verb, Parts = Split(pattern), Handler = handler, Open = false });
		}

		private void Admin(string verb, string pattern, Handler handler)
		{
			On(verb, pattern, c =>
			{
				if (!data.AdminCommands)
				{
					throw new ApiError(ErrorType.ABNORMAL_ACCESS, "admin commands are off");
				}
				return handler(c);
			});
		}

		private static string[] Split(string path)
		{
			return path.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
		}

		private Route Match(string verb, string path, Dictionary<string, string> args)
		{
			string[] parts = Split(path);
			foreach (Route r in routes)
			{
				if (r.Verb != verb || r.Parts.Length != parts.Length)
				{
					continue;
				}
				args.Clear();
				bool ok = true;
				for (int i = 0; i < parts.Length && ok; i++)
				{
					string p = r.Parts[i];
					if (p.StartsWith("{"))
					{
						args[p.Trim('{', '}')] = Uri.UnescapeDataString(parts[i]);
					}
					else
					{
						ok = p == parts[i];
					}
				}
				if (ok)
				{
					return r;
				}
			}
			return null;
		}

		public async Task Serve(HttpContext ctx)
		{
			string verb = ctx.Request.Method.ToUpperInvariant();
			string path = ctx.Request.Path.Value ?? "/";
			string bodyText = null;
			if (ctx.Request.ContentLength != 0)
			{
				using (StreamReader reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
				{
					bodyText = await reader.ReadToEndAsync();
				}
			}
			Call call = new Call { Http = ctx, Args = new Dictionary<string, string>() };
			Route route = Match(verb, path, call.Args);
			if (route == null)
			{
				ctx.Response.StatusCode = 404;
				return;
			}
			int code = 200;
			string msg = "OK";
			int action = ErrorAction.NONE;
			object result = null;
			lock (store)
			{
				try
				{
					call.Body = string.IsNullOrWhiteSpace(bodyText) ? null : JToken.Parse(bodyText);
					call.Session = store.FindSession(ctx.Request.Headers["X-Bs-Session"].ToString());
					call.User = call.Session == null ? null : store.FindUser(call.Session.UserNum);
					if (!route.Open && call.User == null)
					{
						throw new ApiError(ErrorType.SESSION_EXPIRED, "session expired", ErrorAction.LOGIN);
					}
					result = route.Handler(call);
				}
				catch (ApiError e)
				{
					code = e.code;
					msg = e.Message;
					action = e.action;
					result = null;
				}
				if (call.User != null)
				{
					UserState u = call.User;
					ctx.Response.Headers["X-Bs-GOLD"] = u.gold.ToString();
					ctx.Response.Headers["X-Bs-GEM"] = u.gem.ToString();
					ctx.Response.Headers["X-Bs-BEARPOINT"] = u.bearPoint.ToString();
					ctx.Response.Headers["X-Bs-ACCESS_CODE"] = u.accessCode.ToString();
					ctx.Response.Headers["X-Bs-CREDIT"] = u.credit.ToString();
					ctx.Response.Headers["X-Bs-MILEAGE"] = u.mileage.ToString();
				}
			}
			JObject envelope = new JObject();
			envelope["cod"] = code;
			envelope["msg"] = msg;
			envelope["eac"] = action;
			if (result != null)
			{
				envelope["rst"] = result as JToken ?? JToken.FromObject(result, JsonSerializer.Create(Json));
			}
			byte[] bytes = Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None));
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength = bytes.Length;
			await ctx.Response.Body.WriteAsync(bytes, 0, bytes.Length);
		}
	}
}
