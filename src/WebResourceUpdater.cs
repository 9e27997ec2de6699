/*
 * Keeps store images in local storage up to date with the server's resource list. Furniture and
 * background goods mark their resources as required. A coroutine then downloads each required
 * image whose file is missing or whose recorded version is older, writes it as PNG, records the
 * version in a cached list saved to player prefs, and raises an event with the resource key. A
 * success flag makes later runs and checks return at once until it is reset, and a lobby panel, if
 * there is one, shows progress or failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using BlackSurvival.Model;
using Newtonsoft.Json;

public class WebResourceUpdater : SingletonMonoBehaviour<WebResourceUpdater>
{
	public delegate void WebResourceUpdateHandler(string resourceKey);
	public event WebResourceUpdateHandler OnWebResourceUpdate;

	public class LocalVersion
	{
		private const string LOCAL_VERSION_PATH = "/MetaData/WebResource/localVersion";
		
		/// <summary>
		/// Loaded once from prefs and then shared by every call; UpdateVersion changes only this
		/// list until SaveLocalVersion writes it back.
		/// </summary>
		static List<WebResource> cache;

		public static bool IsNewestVersion(WebResource webResource)
		{
			// Both the key and the image name must match. A local version of 3 against a server
			// version of 3 is current, 2 against 3 is not, and no local entry at all counts as
			// outdated.
			WebResource webResourceLocal = LoadLocalVersionInfo().Find(x => x.resourceKey == webResource.resourceKey && x.img == webResource.img);
			if (webResourceLocal != null) {
				return webResourceLocal.version >= webResource.version;
			}
			return false;
		}
		
		public static void UpdateVersion(WebResource webResource)
		{
			// Removing the old entries first leaves at most one entry per key and image pair, so a
			// re-download replaces the entry instead of adding a duplicate.
			LoadLocalVersionInfo().RemoveAll(x => x.resourceKey == webResource.resourceKey && x.img == webResource.img);
			LoadLocalVersionInfo().Add(webResource);
		}

		public static List<WebResource> LoadLocalVersionInfo()
		{
			if(cache != null)
				return cache;
			
			var json = PlayerPrefs.GetString(LOCAL_VERSION_PATH);
			try {
				if (json != null  && json != "") {
					cache = JsonConvert.DeserializeObject<List<WebResource>>(json);
					return cache;
				}
			} catch {
				ArchLogger.Error("WebResourceDBLoader local Version is crashed");
			}

			ArchLogger.DebugHighlight("WebResourceDBLoader local Version is inited");
			cache = new List<WebResource>();
			return cache;
		}
		
		public static void SaveLocalVersion()
		{
			// Must be called after UpdateVersion, because UpdateVersion only edits the in-memory
			// list.
			PlayerPrefs.SetString(LOCAL_VERSION_PATH, JsonConvert.SerializeObject(cache));
		}
		
		public static void RemoveLocalVersion()
		{
			// Deletes the version record and, recursively, the whole image folder.
			PlayerPrefs.DeleteKey(LOCAL_VERSION_PATH);
			if (Directory.Exists (WebResourceDB.WEB_RESOURCE_PATH)) {
				Directory.Delete (WebResourceDB.WEB_RESOURCE_PATH, true);
			}
		}

	}

	/// <summary>
	/// Set to true only by a finished run in which no download failed; while it is true, _Update
	/// and IsUpdateRequire return at once. UpdateCheckReset sets it back to false.
	/// </summary>
	bool updateSuccess = false;

	void WebResourceUpdate(string resourceKey)
	{
		if (OnWebResourceUpdate != null) {
			OnWebResourceUpdate (resourceKey);
		}
	}

	public void UpdateWebResource(List<InvenGoods> goodsList, System.Action callback = null)
	{
		AddUpdateList (goodsList);
		UpdateResource (callback);
	}

	public void UpdateResource(System.Action callback, System.Action<float> progressCallback = null)
	{
		// The folder is created before the coroutine starts so that the file writes have a
		// directory to go into.
		if (!Directory.Exists (WebResourceDB.WEB_RESOURCE_PATH)) {
			Directory.CreateDirectory (WebResourceDB.WEB_RESOURCE_PATH);
		}

		StartCoroutine(_Update(callback, progressCallback));
	}

	public IEnumerator _Update(System.Action callback, System.Action<float> progressCallback)
	{
		if (updateSuccess) {
			if (callback != null) {
				callback ();
			}
			yield break;
		}

		// Only resources marked as required are considered; the marks set by AddUpdateList stay on
		// the shared data.
		List<WebResource> updateList = GameDB.webResource.webResourceData.FindAll (x => x.require == true);

		bool updateResult = true;

		for (int i = 0; i < updateList.Count; i++) {

			// An image is skipped only when its file exists and its version is current; if either
			// is missing, it is downloaded.
			if (IsExistLocalData (updateList[i]) && LocalVersion.IsNewestVersion (updateList[i])) {
				continue;
			}

			// The panel opens at zero progress only when some image actually needs downloading.
			if(Lobby_Panel<LobbyWebResource>.inst != null && ! Lobby_Panel<LobbyWebResource>.Instance.IsOpened())
			{
				Lobby_Panel<LobbyWebResource>.Instance.open();
				Lobby_Panel<LobbyWebResource>.Instance.SetSlider(0f);
			}

			string resourceUrl = string.Format ("{0}/{1}.png", WebResourceDB.WEB_RESOURCE_URL, updateList [i].img);
			string resourcePath = string.Format ("{0}/{1}.png", WebResourceDB.WEB_RESOURCE_PATH, updateList [i].img); ;

			yield return SingletonMonoBehaviour<WebTextureCache>.Instance.DownLoadTexture (resourceUrl, resourcePath, false, (string err, WebTextureCache.WebTexture webTexture) => {
				if (webTexture != null && webTexture.texture != null) {
					if (File.Exists (resourcePath)) {
						File.Delete (resourcePath);
					}
					// The downloaded texture is re-encoded as PNG over the old file, and the
					// version is saved to prefs after each image, so work already done survives if
					// a later image fails.
					File.WriteAllBytes (resourcePath, webTexture.texture.EncodeToPNG ());
					
					LocalVersion.UpdateVersion (updateList [i]);
					LocalVersion.SaveLocalVersion ();

					WebResourceUpdate (updateList [i].resourceKey);
				} else {
					// A failed image keeps its old version, so it is tried again on the next run,
					// and it marks the whole run as failed.
					updateResult = false;
				}
			});

			if(Lobby_Panel<LobbyWebResource>.inst != null)
				Lobby_Panel<LobbyWebResource>.Instance.SetSlider((float)(i + 1) / (float)updateList.Count);
			if(progressCallback != null)
				progressCallback((float)(i + 1) / (float)updateList.Count);

		}

		updateSuccess = updateResult;

		if(Lobby_Panel<LobbyWebResource>.inst != null)
		{
			// On failure the panel is opened if needed to show the error; on success it is closed.
			if(!updateSuccess)
			{
				if(!Lobby_Panel<LobbyWebResource>.inst.IsOpened())
					Lobby_Panel<LobbyWebResource>.inst.open();
				Lobby_Panel<LobbyWebResource>.inst.ShowDownloadFail();
			}
			else{
				if(Lobby_Panel<LobbyWebResource>.inst.IsOpened())
					Lobby_Panel<LobbyWebResource>.inst.close();
			}
		}

		// The callback runs whether or not the downloads succeeded.
		if (callback != null) {
			callback ();
		}
	}

	public void UpdateCheckReset(){
		updateSuccess = false;
	}
		
	public bool IsUpdateRequire(List<InvenGoods> goodsList)
	{	
		// Goods are marked as required before the success check, so the marks are set even when
		// this returns false.
		AddUpdateList (goodsList);
		
		if (updateSuccess) {
			return false;
		}
		
		List<WebResource> requireList = GameDB.webResource.webResourceData.FindAll (x => x.require == true);

		// Returns true on the first required resource with an outdated version; only after all
		// versions pass does it look for missing files.
		for (int i = 0; i < requireList.Count; i++) {
			if (!LocalVersion.IsNewestVersion (requireList[i])) {
				return true;
			}
		}
		
		for (int i = 0; i < requireList.Count; i++) {
			if (!IsExistLocalData (requireList[i])) {
				return true;
			}
		}

		return false;
	}

	bool IsExistLocalData(WebResource webResource)
	{
		// Builds the path the same way _Update does, so the two must change together.
		return File.Exists(string.Format("{0}/{1}.png", WebResourceDB.WEB_RESOURCE_PATH, webResource.img));
	}

	void AddUpdateList(List<InvenGoods> goodsList)
	{
		// A null list is ignored; only furniture and background goods mark their resources, and
		// this method never clears a mark.
		if (goodsList != null) {
			for(int i = 0 ; i < goodsList.Count ; i++) {
				switch(goodsList[i].goodsType) {
				case GoodsType.FURNITURE:
				case GoodsType.BACKGROUND:
					var webResources = GameDB.webResource.Find(goodsList[i]);
					if(webResources != null && webResources.Count > 0)
						webResources.ForEach(x => x.require = true);
					break;
				}
			}
		}
	}
}
