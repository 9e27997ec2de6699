// The game server's stand-in: the CDN paths, answering blank placeholders (a gzipped blank bundle, an empty L10n table, a 1x1 PNG for an image).
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace Server
{
	public static class Cdn
	{
		private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		private static readonly byte[] BlankBundle = Gzip("UnityFS");

		private static readonly byte[] EmptyL10n = Gzip("KEY,Korean,English,Japanese\n");

		private static byte[] Gzip(string text)
		{
			MemoryStream output = new MemoryStream();
			using (GZipStream zip = new GZipStream(output, CompressionMode.Compress))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				zip.Write(bytes, 0, bytes.Length);
			}
			return output.ToArray();
		}

		public static async Task Serve(HttpContext ctx)
		{
			string path = ctx.Request.Path.Value;
			byte[] body;
			string type;
			if (path.EndsWith(".gz"))
			{
				body = Path.GetFileName(path).StartsWith("L10n_") ? EmptyL10n : BlankBundle;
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
