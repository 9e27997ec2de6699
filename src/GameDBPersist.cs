/*
 * Loads metadata tables by key, either from an encrypted local cache or from the server. Init must
 * finish first: it fetches a map from each key to its current version number, and Load refuses any
 * key missing from that map. A key is read from its cache file when the version stored in
 * PlayerPrefs matches. Otherwise, or if reading fails, the table is fetched, written to the cache,
 * and its version recorded. Failures are queued rather than thrown, and callers drain them with
 * DequeueException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Valvador.Http;
using Newtonsoft.Json;
using UnityEngine;

public class GameDBPersist
{
	private class Entry
	{
		/// <summary>
		/// Tracks one table key with its PlayerPrefs version key, its server URL and its cache file
		/// path.
		/// </summary>
		public readonly string key;

		public readonly string playerPrefKey;

		public readonly string newestVersion;

		public Entry(string key, string newestVersion)
		{
			this.key = key;
			playerPrefKey = "MetaVersion/" + key;
			this.newestVersion = newestVersion;
		}

		public HttpRequest Request()
		{
			string url = ApiConstants.Url(string.Format("/metaData/{0}/", key));
			return HttpRequestFactory.Get(url);
		}

		/// <summary>
		/// An empty stored value means no version was ever saved, so the cache is treated as stale.
		/// </summary>
		public bool IsNewestVersion()
		{
			string @string = PlayerPrefs.GetString(playerPrefKey, string.Empty);
			if (string.IsNullOrEmpty(@string))
			{
				return false;
			}
			return @string.Equals(newestVersion);
		}

		public void SaveVersion()
		{
			PlayerPrefs.SetString(playerPrefKey, newestVersion);
		}

		public string GetCacheFilePath()
		{
			string text = Path.Combine(ArchFileHandler.GetWritablePath(), "saved_data_" + key);
			return text;
		}
	}

	public bool isInitialized;

	private Queue<Exception> exceptions;

	/// <summary>
	/// Null until Init succeeds, which makes every Load fail until then.
	/// </summary>
	private Dictionary<string, uint> versions;

	public GameDBPersist()
	{
		exceptions = new Queue<Exception>();
	}

	public void EnqueueException(Exception e)
	{
		exceptions.Enqueue(e);
	}

	public Exception DequeueException()
	{
		if (exceptions.Count > 0)
		{
			return exceptions.Dequeue();
		}
		return null;
	}

	/// <summary>
	/// The version is saved only after the write call returns, so a failed write leaves the old
	/// version and forces a server reload next time.
	/// </summary>
	private void SaveFile<T>(Entry entry, T obj)
	{
		ArchLogger.Log("[GameDB.SaveFile] {0} Parse Json", entry.key);
		string value = JsonConvert.SerializeObject(obj);
		ArchLogger.Log("[GameDB.SaveFile] {0} Parse Done", entry.key);
		ArchFileHandler.WriteEncryptFile(entry.GetCacheFilePath(), value);
		entry.SaveVersion();
	}

	private HttpRequest RequestVersion()
	{
		string url = ApiConstants.Url("/metaData/hash/");
		return HttpRequestFactory.Get(url);
	}

	/// <summary>
	/// On failure the callback receives false before the error is logged and a popup sends the
	/// player to the title screen. On success the version map is stored, then the initialized flag
	/// is set, then the callback runs.
	/// </summary>
	public Coroutine Init(Action<bool> callback)
	{
		return RequestDelegate.requestCoroutine(RequestVersion(), delegate(RequestDelegateError err, Dictionary<string, uint> res)
		{
			if (err != null)
			{
				callback(false);
				Singleton<EventLogger>.inst.LogErrorGameDB("RequestVersion", err.message);
				ApiErrorHandler.Popup(ApiErrorHandler.MSG_NETWORK_ERROR, LocalizationDB.Dynamic("초기화 실패"), ApiErrorHandler.GoToTitle);
			}
			else
			{
				versions = res;
				isInitialized = true;
				callback(true);
			}
		});
	}

	public void Load<T>(string key, Action<T> cb) where T : class
	{
		ArchLogger.Log("[GameDB.SaveFile] Load {0}", key);
		string value = string.Empty;
		// A missing version map or key queues an exception and returns without ever calling cb.
		if (versions == null || !versions.ContainsKey(key))
		{
			EnqueueException(new Exception("[GameDB] Failed to find newest version: " + key));
			return;
		}
		// The numeric version is compared as text, so 42 is stored and matched as "42".
		value = versions[key].ToString();
		Entry entry = new Entry(key, value);
		if (entry.IsNewestVersion())
		{
			ArchLogger.Log("[GameDB] Entry {0} is newest version.", entry.key);
			// This also catches exceptions thrown by cb inside LoadFromFile, so cb can run a
			// second time with server data.
			try
			{
				LoadFromFile(entry, cb);
			}
			catch (Exception ex)
			{
				ArchLogger.Exception(ex);
				Singleton<EventLogger>.inst.LogErrorGameDB("LoadFile", ex.ToString());
				LoadFromServer(entry, cb);
			}
		}
		else
		{
			ArchLogger.Log("[GameDB] Entry {0} is needed to upgrade", entry.key);
			LoadFromServer(entry, cb);
		}
	}

	private void LoadFromFile<T>(Entry entry, Action<T> cb) where T : class
	{
		ArchLogger.Log("[GameDB] LoadFromFile: {0}", entry.key);
		string text = ArchFileHandler.ReadEncryptFile(entry.GetCacheFilePath());
		ArchLogger.Log("[GameDB] LoadFromFile. ReadFile done.");
		T obj = JsonConvert.DeserializeObject<T>(text);
		ArchLogger.Log("[GameDB] LoadFromFile. Serialize done.");
		cb(obj);
	}

	private void LoadFromServer<T>(Entry entry, Action<T> cb) where T : class
	{
		ArchLogger.Log("[GameDB] LoadFromServer: {0}", entry.key);
		// An HTTP error queues an exception, and cb is not called.
		RequestDelegate.request(entry.Request(), delegate(RequestDelegateError err, T res)
		{
			if (err != null)
			{
				EnqueueException(new Exception(err.message));
				Singleton<EventLogger>.inst.LogErrorGameDB("LoadServerHttp", err.message);
			}
			else
			{
				// A cache write failure is only logged. cb still receives the server data.
				try
				{
					SaveFile(entry, res);
				}
				catch (Exception ex)
				{
					ArchLogger.Log("[GameDB] Save File Exception");
					Singleton<EventLogger>.inst.LogErrorGameDB("SaveFile", ex.ToString());
					ArchLogger.Exception(ex);
				}
				// An exception thrown by cb is logged and queued rather than propagated into the
				// request handler.
				try
				{
					cb(res);
				}
				catch (Exception ex)
				{
					ArchLogger.Exception(ex);
					Singleton<EventLogger>.inst.LogErrorGameDB("LoadServerCallback", ex.ToString());
					EnqueueException(ex);
				}
			}
		});
	}
}
