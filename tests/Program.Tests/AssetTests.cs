/*
 * Drives the asset code end to end against the local test server that GameHost starts. It covers
 * the bundle update check, the total-size request, the bundle downloader, the zip-unpacking file
 * downloader and the notice image loader. Each test begins with GameHost.NewEngine, so the engine
 * and the shared server port are set up before any singleton such as NAssetBundles.Instance or
 * AssetBundleDownloader.Instance is used. Asynchronous results arrive through callbacks that set
 * locals, and GameHost.RunUntil polls those locals while stepping engine frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Valvador.Resource;
using Xunit;
using NAssetBundle = BlackSurvival.Model.AssetBundle;
using NAssetBundles = BlackSurvival.Model.AssetBundles;

// The asset pipeline: the bundle record, the size check, the bundle downloader and the file downloader.
public class AssetTests
{
	/// <summary>
	/// Builds the server's bundle list: a plain pack at the version the caller picks, and a
	/// localized common sound bundle at version 2 in the given voice language. Changing either
	/// argument is how the tests make the server move on.
	/// </summary>
	static List<NAssetBundle> Latest(int packVersion, string voice)
	{
		return new List<NAssetBundle>
		{
			new NAssetBundle { name = "RulesPack", version = packVersion },
			new NAssetBundle { name = "Sound", version = 2, isLocalizedResource = true, isSound = true, isCommon = true, ignoreIndexing = true, language = voice },
		};
	}

	[Fact]
	public void BundlesAreSizedDownloadedRecordedAndFetchedAgainOnlyWhenTheServerMovesOn()
	{
		GameHost.NewEngine();
		string cdn = GameHost.ServerUrl + "/cdn";
		List<NAssetBundle> latest = Latest(1, "English");
		// On a fresh engine nothing is recorded yet, so both bundles are reported as needed.
		List<NAssetBundle> needed = NAssetBundles.Instance.IsUpdateRequired(latest);
		Assert.Equal(2, needed.Count);

		long size = 0;
		new AssetBundleSizeChecker().RequestTotalSize(cdn, needed, total => size = total);
		// size starts at 0 and only the callback changes it, so any nonzero value marks the
		// answer; a failure value of -1 also ends this wait.
		Assert.True(GameHost.RunUntil(() => size != 0, 5f));
		// The expected total is the sum of the Content-Length that each bundle's URL reports to a
		// HEAD request, built with the same URL helper the downloader uses.
		long served = 0;
		using (var http = new System.Net.Http.HttpClient())
		{
			foreach (NAssetBundle b in needed)
			{
				var head = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Head, AssetBundleDownloader.getAssetBundleUrlPath(cdn, b.GetOSType(false), b.FileName));
				served += http.Send(head).Content.Headers.ContentLength.Value;
			}
		}
		Assert.Equal(served, size);

		AssetBundleDownloader downloader = AssetBundleDownloader.Instance;
		// Downloads both needed bundles with the measured size; the 2 passed in equals the bundle
		// count here, and Downloaded reaching 2 marks completion.
		Assert.True(downloader.Download(cdn, needed, size, 2));
		Assert.True(GameHost.RunUntil(() => downloader.Downloaded == 2, 10f));
		// Files are expected as name_OS_version for the plain pack and
		// name_language_Common_version for the localized common bundle, e.g. Sound in English at
		// version 2 gives Sound_English_Common_2.unity3d.
		Assert.True(File.Exists(Path.Combine(NAssetBundle.AssetBundlePath, "RulesPack_Android_1.unity3d")));
		Assert.True(File.Exists(Path.Combine(NAssetBundle.AssetBundlePath, "Sound_English_Common_2.unity3d")));

		// Once downloaded, the same list is recorded as current, so nothing is needed again.
		Assert.Empty(NAssetBundles.Instance.IsUpdateRequired(Latest(1, "English")));

		// A new pack version together with a new voice language makes both bundles needed again,
		// in list order, and the outdated pack file is removed from the bundle folder.
		List<NAssetBundle> moved = NAssetBundles.Instance.IsUpdateRequired(Latest(2, "Japanese"));
		Assert.Equal(new[] { "RulesPack", "Sound" }, moved.ConvertAll(b => b.name).ToArray());
		Assert.False(File.Exists(Path.Combine(NAssetBundle.AssetBundlePath, "RulesPack_Android_1.unity3d")));
	}

	[Fact]
	public void AnUnreachableCdnFailsTheSizeCheckAndTheDownload()
	{
		GameHost.NewEngine();
		// A loopback port where nothing is expected to listen, so every request fails to connect.
		string cdn = "http://127.0.0.1:1/cdn";
		List<NAssetBundle> latest = Latest(7, "Korean");

		long size = 0;
		new AssetBundleSizeChecker().RequestTotalSize(cdn, latest, total => size = total);
		Assert.True(GameHost.RunUntil(() => size != 0, 5f));
		// A failed size request reports -1, not 0.
		Assert.Equal(-1, size);

		AssetBundleDownloader downloader = AssetBundleDownloader.Instance;
		// The return value is ignored here; failure shows as the Error state with at least one
		// recorded exception.
		downloader.Download(cdn, latest, 0, 1);
		Assert.True(GameHost.RunUntil(() => downloader.State == AssetBundleDownloader.States.Error, 10f));
		Assert.NotEmpty(downloader.Exceptions);
	}

	[Fact]
	public void TheFileDownloaderUnpacksAZipAndReportsEachFilesMd5()
	{
		GameHost.NewEngine();
		// Builds a zip in memory with one entry inside a subdirectory and one at the top level.
		var zip = new MemoryStream();
		using (var output = new ZipOutputStream(zip))
		{
			// Keeps the memory stream open when the zip writer is disposed, so zip.ToArray can
			// read it afterwards.
			output.IsStreamOwner = false;
			foreach (string name in new[] { "docs/one.txt", "two.txt" })
			{
				output.PutNextEntry(new ZipEntry(name));
				byte[] text = System.Text.Encoding.UTF8.GetBytes("content of " + name);
				output.Write(text, 0, text.Length);
				output.CloseEntry();
			}
		}
		using (var server = new NetworkTests.Replies())
		{
			server.Add("/pack.zip", 200, zip.ToArray());
			var files = new Dictionary<string, string>();
			string done = null;
			// The per-file callback records each reported name and MD5, with the dictionary
			// guarded by a lock.
			FileDownloader.OnDownloadFileDelegate onFile = (url, file, md5) => { lock (files) files[file] = md5; };
			FileDownloader.OnDownloadCompleteDelegate onDone = url => done = url;
			// An error also ends the wait, turning done into a message that the URL assertion
			// below prints.
			FileDownloader.OnDownloadError += st => done = "error " + st.internalException;
			FileDownloader.OnDownloadFile += onFile;
			FileDownloader.OnDownloadComplete += onDone;
			// The finally detaches these handlers from the static events so they don't fire during
			// later tests.
			try
			{
				string folder = "rules-unzip-" + Guid.NewGuid().ToString("N");
				Assert.True(FileDownloader.DownloadFile(server.Url + "/pack.zip", folder));
				Assert.True(GameHost.RunUntil(() => done != null, 10f));
				Assert.True(server.Url + "/pack.zip" == done, done);
				string basePath = Path.Combine(ArchFileHandler.GetWritablePath(), folder);
				// Entries are reported by file name only: docs/one.txt arrives as one.txt and is
				// written straight into the target folder.
				Assert.Equal(new[] { "one.txt", "two.txt" }, new SortedSet<string>(files.Keys));
				Assert.Equal("content of docs/one.txt", File.ReadAllText(Path.Combine(basePath, "one.txt")));
				// The MD5 reported for each file equals both the hash of the written file and the
				// hash of its text.
				Assert.Equal(FileDownloader.GetFileHash(Path.Combine(basePath, "one.txt")), files["one.txt"]);
				Assert.Equal(FileDownloader.GetStringHash("content of two.txt"), files["two.txt"]);
			}
			finally
			{
				FileDownloader.OnDownloadFile -= onFile;
				FileDownloader.OnDownloadComplete -= onDone;
			}
		}
	}

	[Fact]
	public void ANoticeImageIsKeptOnlyWhenItsHashMatchesAndIsThenReadFromTheDisk()
	{
		GameHost.NewEngine();
		NoticeTextureLoader loader = new GameObject("NoticeTexutureLoader").AddComponent<NoticeTextureLoader>();
		// Starts with an imageHash that the test expects not to match the served image, and a
		// random file name so that no earlier copy exists.
		var notice = new BlackSurvival.Model.Notice { locale = "en", bigSizeImage = "rules-" + Guid.NewGuid().ToString("N") + ".png", imageHash = "0000" };
		string url = loader.GetDowloadURL(notice);
		byte[] png;
		using (var http = new System.Net.Http.HttpClient())
		{
			png = http.GetByteArrayAsync(url).Result;
		}

		WebTextureCache.WebTexture got = null;
		loader.StartCoroutine(loader.DownLoadTexture(url, notice, false, t => got = t));
		Assert.True(GameHost.RunUntil(() => got != null, 5f));
		// A mismatching hash still completes the callback, but with no texture.
		Assert.Null(got.texture);

		// The matching hash is the lowercase hex SHA-1 of the served bytes, with BitConverter's
		// dashes removed.
		notice.imageHash = BitConverter.ToString(SHA1.HashData(png)).Replace("-", "").ToLowerInvariant();
		got = null;
		loader.StartCoroutine(loader.DownLoadTexture(url, notice, false, t => got = t));
		Assert.True(GameHost.RunUntil(() => got != null, 5f));
		Assert.NotNull(got.texture);
		Assert.Equal(notice.imageHash, got.hash);

		// With a matching hash, the kept file is read back from the writable path.
		Texture2D local = null;
		bool read = false;
		loader.StartCoroutine(loader.GetLocalTexture(notice, t => { local = t; read = true; }));
		Assert.True(GameHost.RunUntil(() => read, 5f));
		Assert.NotNull(local);
		// A changed hash makes the local read return null and delete the kept file.
		notice.imageHash = "ffff";
		read = false;
		loader.StartCoroutine(loader.GetLocalTexture(notice, t => { local = t; read = true; }));
		Assert.True(GameHost.RunUntil(() => read, 5f));
		Assert.Null(local);
		string path = Path.Combine(ArchFileHandler.GetWritablePath(), notice.bigSizeImage);
		Assert.False(File.Exists(path));

		// A local copy that differs from the image already downloaded is written again with the image itself.
		File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
		// Restores the hash of the downloaded image, so only the stale bytes on disk differ.
		notice.imageHash = got.hash;
		got = null;
		loader.StartCoroutine(loader.DownLoadTexture(url, notice, false, t => got = t));
		Assert.True(GameHost.RunUntil(() => got != null, 5f));
		Assert.Equal(png, File.ReadAllBytes(path));
	}
}
