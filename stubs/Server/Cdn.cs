// The game server's stand-in: the CDN paths, answering blank placeholders (an empty gzip for a bundle, a 1x1 PNG for an image).
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Cdn
	{
		private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		private static readonly byte[] EmptyGzip = { 0x1f, 0x8b, 0x08, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x03, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

		public static async Task Serve(HttpContext ctx)
		{
			string path = ctx.Request.Path.Value;
			byte[] body;
			string type;
			if (path.EndsWith(".gz"))
			{
				body = EmptyGzip;
				type = "application/gzip";
			}
			else if (path.EndsWith(".png") || path.EndsWith(".jpg") || path.Contains("/Promotion/"))
			{
				body = Png;
				type = "image/png";
			}
			else
			{
				ctx.Response.StatusCode = 404;
				return;
			}
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentType = type;
			ctx.Response.ContentLength = body.Length;
			if (HttpMethods.IsHead(ctx.Request.Method))
			{
				return;
			}
			await ctx.Response.Body.WriteAsync(body, 0, body.Length);
		}
	}
}
