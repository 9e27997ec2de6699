/*
 * Maps goods to downloadable image entries. A key is built as "type_subtype", looked up in a
 * dictionary that groups all entries sharing that key, and can then be narrowed to one entry by
 * image name. The local folder and the CDN address are fixed once, from the writable path and
 * ApiConstants.url_CDN.
 */
using System.Collections.Generic;

using BlackSurvival.Model;

using Newtonsoft.Json;

public class WebResourceDB
{
	public static readonly string WEB_RESOURCE_PATH = ArchFileHandler.GetWritablePath () + "/WebResource";
	public static readonly string WEB_RESOURCE_URL = ApiConstants.url_CDN + "WebResource";

	public readonly List<WebResource> webResourceData;
	public Dictionary<string, List<WebResource>> webResourceDic;
	
	/// <summary>
	/// This constructor leaves webResourceDic null, so every lookup on an instance built this way
	/// throws NullReferenceException.
	/// </summary>
	public WebResourceDB() {
		webResourceData = new List<WebResource> ();
	}
	
	public WebResourceDB(Model model) {
		webResourceData = model.webResourceData;
		
		webResourceDic = new Dictionary<string, List<WebResource>> ();
		// Entries are appended in list order. For entries A with key K, B with key L and C with
		// key K, the dictionary holds K→[A,C] and L→[B].
		for (int i = 0; i < webResourceData.Count; ++i) {
			if(webResourceDic.ContainsKey(webResourceData[i].resourceKey)){
				webResourceDic[webResourceData[i].resourceKey].Add(webResourceData[i]);
			}else{
				List<WebResource> list = new List<WebResource>();
				list.Add(webResourceData[i]);
				webResourceDic.Add(webResourceData[i].resourceKey, list);
			}
		}
	}
	
	public string GetResourceKey(GoodsType goodsType, string subType) {
		string resourceKey = null;
		switch (goodsType) {
		case GoodsType.FURNITURE:
			// A known furniture subtype is replaced by its code, giving "FURNITURE_" plus
			// furType.code; an unknown one falls back to the raw subType text.
			FurnitureType furType = GameDB.product.FindFurniture(subType);
			if (furType != null) {
				resourceKey = string.Format ("{0}_{1}", goodsType, furType.code);
			} else {
				resourceKey = string.Format ("{0}_{1}", goodsType, subType);
			}
			break;
		
		default:
			resourceKey = string.Format ("{0}_{1}", goodsType, subType);
			break;
		}
		return resourceKey;
	}
	
	public List<WebResource> Find(Goods goods) {
		string resourceKey = GetResourceKey (goods.goodsType, goods.subType);
		return FindByResourceKey (resourceKey);
	}
	
	public List<WebResource> FindByResourceKey(string resourceKey) {
		// Unknown keys and empty lists both log an error and return null; lists built by the
		// constructor always hold at least one entry.
		if (webResourceDic.ContainsKey (resourceKey)) {
			List<WebResource> list = webResourceDic[resourceKey];
			if(list.Count > 0) {
				return list;
			}
		}
		ArchLogger.Error("WebResourceDB {0} is null", resourceKey);	// error log
		return null;
	}
	
	public WebResource FindByResourceImg(string resourceKey, string img) {
		List<WebResource> webResourceList = FindByResourceKey(resourceKey);
		if (webResourceList != null) {
			// Matches on exact img equality; a missing key and a missing image both end in the
			// same generic error log.
			WebResource webResource = webResourceList.Find(x => x.img == img);
			if(webResource != null) {
				return webResource;
			}
		}
		
		ArchLogger.Error("WebResourceDB FindByResourceImg is null");	// error log
		return null;
	}
	
	public class Model
	{
		[JsonProperty("webResource")] public List<WebResource> webResourceData; 
	}
}
