/*
 * Downloads one URL per call on a background thread, either saving the body as a single file or
 * unpacking a zip stream into files. It reports start, progress, a per-file MD5, completion and
 * errors through static events. DownloadFile builds a RequestState and spawns its own GameObject,
 * whose coroutine starts the thread, polls it once per frame for progress and destroys the object
 * when the thread ends. The thread writes byte counts and any exception into the shared
 * RequestState, and the coroutine reads them. OnDownloadFile is raised on the worker thread; the
 * other events are raised on the main thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using BlackSurvival.Model;
using Valvador;

public class FileDownloader : MonoBehaviour
{
	private const int WebReqeustTimeout = 10000;
	private const int BufferSize = 10240;

	/// <summary>
	/// Registered for http and https in DownloadThread, so WebRequest.Create returns an
	/// HttpWebRequest built here.
	/// </summary>
	public  class HttpRequestCreator : IWebRequestCreate
    {
        public WebRequest Create(Uri uri)
        {
            return WebRequest.CreateHttp(uri);
        }
    }

	public delegate void OnDownloadCompleteDelegate (string url);
	public delegate void OnDownloadErrorDelegate (RequestState state);

	public delegate void OnDownloadFileDelegate (string url, string filename, string md5);

	public delegate void OnDownloadProgressChangedDelegate (string filename, float progress);

	public delegate void OnDownloadStartDelegate (string url);

	public class FileDownloadException : Exception
	{
		public enum ExceptionType
		{
			FileAlreadyExists = 0
		}

		public RequestState State;

		public FileDownloadException (FileDownloadException.ExceptionType type, Exception innerException = null)
			: base(type.ToString (), innerException)
		{
		}

		public FileDownloadException (string message = null, Exception innerException = null)
			: base(message, innerException)
		{
		}
	}

	public enum DownloadType
	{
		DOWNLOAD = 0,
		UNZIP = 1
	}

	/// <summary>
	/// Shared by the download thread and the coroutine; byteTotal stays 0 until the response
	/// arrives and then holds ContentLength, which is -1 when the server sends none.
	/// </summary>
	public class RequestState
	{
		public Exception internalException;
		public long byteDownloaded = 0;
		public long byteTotal = 0;
		public float progressRate;

		public Uri Uri;
		public string Url;
		public string Path;
		public string basePath;
		public bool Overwrite;
		public DownloadType FileDownloadType;
	}

	/// <summary>
	/// Read-only pass-through stream that adds every byte read to byteDownloaded. In zip mode it
	/// wraps the response, so progress counts compressed bytes against ContentLength, and
	/// ReadFromStream does not count in that mode, so each byte is counted once.
	/// </summary>
	private class JHStream : Stream
	{
		private RequestState mRequestState;
		private Stream baseStream;

		public JHStream (RequestState rs, Stream stream)
		{
			mRequestState = rs;
			baseStream = stream;
		}

		public override int Read (byte[] buffer, int offset, int count)
		{
			var len = baseStream.Read (buffer, offset, count);
			mRequestState.byteDownloaded += len;
			return len;
		}

		/// <summary>
		/// Ignores errors from closing the response stream and drops the reference, so a second
		/// Close does nothing.
		/// </summary>
		public override void Close ()
		{
			if (baseStream != null) {
				try {
					baseStream.Close ();
					baseStream.Dispose ();
				} catch {
				}
			}
			baseStream = null;
		}

		public override void Flush ()
		{
			throw new NotSupportedException ();
		}

		public override long Seek (long offset, SeekOrigin origin)
		{
			throw new NotSupportedException ();
		}

		public override void SetLength (long value)
		{
			throw new NotSupportedException ();
		}

		public override void Write (byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException ();
		}

		public override bool CanRead {
			get { return true; }
		}

		public override bool CanSeek {
			get { return false; }
		}

		public override bool CanWrite {
			get { return false; }
		}

		public override long Length {
			get { throw new NotSupportedException (); }
		}

		public override long Position {
			get { throw new NotSupportedException (); }
			set { throw new NotSupportedException (); }
		}
	}

    /// <summary>
    /// 파일 하나만 다운받을때
    /// </summary>
	public static bool DownloadFile (string url, string path, DownloadType downloadType = DownloadType.DOWNLOAD, bool overwrite = true)
	{
		var s = url.Split (new char[]{ '.' });
		Debug.Log("Extension :: " + s[s.Length - 1]);

		// The text after the last dot decides the mode and replaces any downloadType passed in:
		// "pack.zip" is unpacked and anything else is saved as one file, under the writable path
		// joined with path.
		if (s[s.Length - 1] == "zip")
			downloadType = DownloadType.UNZIP;
		else
			downloadType = DownloadType.DOWNLOAD;

		var w = new RequestState
		{
			Uri = new Uri (url),
			Url = url,
			Path = path,
			Overwrite = overwrite,
			FileDownloadType = downloadType,
			basePath = Path.Combine (ArchFileHandler.GetWritablePath (), path),
		};

        Debug.Log("PersistentDataPath :: " + ArchFileHandler.GetWritablePath());
        Debug.Log("PATH :: " + w.Path + " || BASE PATH :: " + w.basePath);

		// Always returns true, because the state is never null here; failures are reported only
		// through OnDownloadError.
		var downloader = CreateGameobject ();
		return downloader.StartDownload (w);
	}


	static FileDownloader CreateGameobject ()
	{
		GameObject gameObject = new GameObject ("_bFileDownloader");
		return gameObject.AddComponent <FileDownloader>();
	}

	public static event OnDownloadCompleteDelegate OnDownloadComplete;
	public static event OnDownloadErrorDelegate OnDownloadError;
	public static event OnDownloadFileDelegate OnDownloadFile;
	public static event OnDownloadProgressChangedDelegate OnDownloadProgressChanged;
	public static event OnDownloadStartDelegate OnDownloadStart;


    
	private FileDownloader ()
	{
	}

	private void Awake ()
	{
		gameObject.SetActive (true);
	}

	private static void Log (object s)
	{
	}

	/// <summary>
	/// Lowercase hex MD5 without dashes, the same format ReadFromStream reports, so a saved file
	/// can be checked against the hash given during download.
	/// </summary>
	public static string GetFileHash (string file)
	{
		string returnValue = null;

		using (MD5 md5 = MD5.Create ()) {
			using (FileStream fs = File.OpenRead (file)) {
				returnValue = BitConverter.ToString (md5.ComputeHash (fs)).Replace ("-", string.Empty).ToLower ();
			}
		}
		return returnValue;
	}

	public static string GetStringHash (string str)
	{
		string returnValue = null;

		using (MD5 md5 = MD5.Create ()) {
			returnValue = BitConverter.ToString (md5.ComputeHash (System.Text.Encoding.UTF8.GetBytes (str))).Replace ("-", string.Empty).ToLower ();
		}
		return returnValue;
	}

	private bool StartDownload (RequestState rs)
	{
		if (rs == null)
			return false;

		StartCoroutine (PerformDownload (rs));

		return true;
	}

	/// <summary>
	/// Progress events fire only when the whole percentage changes: 512 of 2048 bytes gives 0.25
	/// and rate 25, and further reads up to 532 bytes raise no new event.
	/// </summary>
	private IEnumerator PerformDownload (RequestState rs)
	{
		if (rs != null) {            
			if (OnDownloadStart != null)
				OnDownloadStart (rs.Url);           
			var thread = new Thread (DownloadThread) { Priority = System.Threading.ThreadPriority.Highest };
            Debug.Log("=-=-=-=-= thread.Start()");
			thread.Start (rs);

			var prev = -1;
			// Join(0) does not block, so the loop yields once per frame until the thread ends.
			while (!thread.Join (0)) {
				yield return null;
				// While byteTotal is unknown or not yet received, the ratio is reported as 0.
				var per = Mathf.Clamp01 (rs.byteTotal > 0 ? (float)rs.byteDownloaded / (float)rs.byteTotal : 0.0f);
				var rate = (int)(per * 100);
				if (prev != rate) {
					prev = rate;
					rs.progressRate = per;
					if (OnDownloadProgressChanged != null)
						OnDownloadProgressChanged (rs.Url, per);
				}
			}

			// An exception stored by the thread chooses between the error and complete events; the
			// GameObject is destroyed either way.
			if (rs.internalException != null) {
				if (OnDownloadError != null)
					OnDownloadError (rs);
			} else {
				if (OnDownloadComplete != null)
					OnDownloadComplete (rs.Url);
			}
			Debug.Log("=-=-=-=-= thread.End()");

		}
		Destroy (gameObject);
	}

	private void DownloadThread (object arg)
	{
		var rs = arg as RequestState;
		if (rs != null) {
			try {
                
                //HttpRequestCreator 등록
                WebRequest.RegisterPrefix("http", new HttpRequestCreator());
                WebRequest.RegisterPrefix("https", new HttpRequestCreator());

				// This timeout covers getting the response; ReadTimeout below covers each read of
				// the body.
				var wr = WebRequest.Create (rs.Uri);
				wr.Timeout = WebReqeustTimeout;

				var response = wr.GetResponse ();

				rs.byteTotal = response.ContentLength;

				using (var input = response.GetResponseStream ()) {
					if (input.CanTimeout)
						input.ReadTimeout = WebReqeustTimeout;

					if (rs.FileDownloadType == DownloadType.DOWNLOAD) {
						rs.byteTotal = response.ContentLength;

						var filename = Path.GetFileName (rs.Uri.ToString ());
						using (var output = GetFileStream (rs.basePath, filename, rs.Overwrite)) {
							var md5 = ReadFromStream (rs, input, output);
							if (OnDownloadFile != null)
								OnDownloadFile (rs.Url, filename, md5);
						}
					} else if (rs.FileDownloadType == DownloadType.UNZIP) {
						// Entries are read in stream order and written flat under basePath by file
						// name only, so entries with the same name in different folders replace
						// each other, or fail the download when overwrite is off.
						using (var jhStream = new JHStream (rs, input)) {
							using (var zipInputStream = new ZipInputStream (jhStream, BufferSize)) {
								ZipEntry zipEntry;
								while ((zipEntry = zipInputStream.GetNextEntry ()) != null) {
									// An entry with an unsupported method stops the whole download
									// with an error; directory entries are skipped.
									if (!zipEntry.IsCompressionMethodSupported ()) {
										throw new Exception ("Not supported compression method.");
									}

									if (zipEntry.IsFile) {
										var filename = Path.GetFileName (zipEntry.Name);

										using (var output = GetFileStream (rs.basePath, filename, rs.Overwrite)) {
											var md5 = ReadFromStream (rs, zipInputStream, output);
											if (OnDownloadFile != null)
												OnDownloadFile (rs.Url, filename, md5);
										}
									}
								}
							}
						}
					}
				}
			} catch (Exception ex) {
				// Every failure, including FileDownloadException for an existing file, is stored
				// here for the coroutine instead of propagating.
				rs.internalException = ex;
			}
		}
	}

	/// <summary>
	/// Copies input to output in 10240-byte chunks while hashing them; the first read that returns
	/// 0 finalizes the hash and ends the loop.
	/// </summary>
	private string ReadFromStream (RequestState rs, Stream input, Stream output)
	{
		var buffer = new byte[BufferSize];
		string md5;           
		using (var mr = MD5.Create ()) {
			for (;;) {
				var len = input.Read (buffer, 0, buffer.Length);
				// In zip mode JHStream already counts these bytes, so only plain downloads count
				// here.
				if (rs.FileDownloadType == DownloadType.DOWNLOAD) {
					rs.byteDownloaded += len;
				}
				if (len > 0) {
					output.Write (buffer, 0, len);
					mr.TransformBlock (buffer, 0, len, buffer, 0);
				} else {
					mr.TransformFinalBlock (buffer, 0, len);
					md5 = BitConverter.ToString (mr.Hash).Replace ("-", string.Empty).ToLower ();
					break;
				}
			}
		}
		return md5;
	}

	/// <summary>
	/// Creates basePath if needed; an existing file is deleted when overwrite is set, otherwise a
	/// FileDownloadException aborts the download.
	/// </summary>
	private Stream GetFileStream (string basePath, string filename, bool overwrite)
	{
		if (string.IsNullOrEmpty (filename)) {
			throw new Exception ("No filename");
		}

		if (!Directory.Exists (basePath)) {
			Directory.CreateDirectory (basePath);
		}

		var path = Path.Combine (basePath, filename);
		if (File.Exists (path)) {
			if (overwrite) {
				File.Delete (path);
			} else {
				throw new FileDownloadException (string.Empty);
			}
		}

		return File.OpenWrite (path);
	}
}
