/*
 * Keeps a catalog of downloadable bundle records and a cache of the Unity asset bundles opened
 * from them, and loads objects out of those bundles by name. Records arrive through
 * InputLatestAssetBundle or InputLatestAssetBundles. GetAssetBundle opens a bundle from its
 * record's FullPath on first use and returns the cached one after that. The Dynamic loaders first
 * map an object name to its bundle through AssetBundleIndexer. The component survives scene loads
 * and unloads every cached bundle when it is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;
using System.IO;
using Newtonsoft.Json.Linq;
using Valvador.Http;
using Valvador.Resource;
using Valvador;
using AssetBundle = UnityEngine.AssetBundle;

public class AssetBundleManager : SingletonMonoBehaviour<AssetBundleManager>
{
    // extension of asset bundle = .unity3d
    private const string ASSET_BUNDLE_PATH = @"assetbundles\";
    private const string OBJECT_NAME = "AssetBundleManager";
    private static AssetBundleManager _instance;
    /// <summary>
    /// Catalog of bundle records, null until the first Input call; name lookups return the first
    /// match, and Clear empties it without touching bundles already opened.
    /// </summary>
    private List<BlackSurvival.Model.AssetBundle> AllAssetBundleInfos = null;
    private BlackSurvival.Model.AssetBundle _assetBundleInfo = null;
    /// <summary>
    /// Opened bundles, found by the name set in GetAssetBundle; entries leave only through
    /// UnloadAssetBundle, UnloadAllAssetBundle or OnDestroySingleton.
    /// </summary>
    private List<AssetBundle> assetBundles = new List<AssetBundle> ();
    private Action<float> _progressCallback = null;
    private Action<BlackSurvival.Model.AssetBundle> _successCallback = null;
    private Action<Exception> _errorCallback = null;

    protected override void OnAwakeSingleton ()
    {
        // Kept across scene loads so the catalog and the opened bundles stay available.
        DontDestroyOnLoad (this.gameObject);
    }

    protected override void OnDestroySingleton ()
    {
        // Unload(true) also destroys the objects already loaded from each bundle, and the list is
        // then set to null.
        if (assetBundles != null) {
            foreach (UnityEngine.AssetBundle bundle in assetBundles) {
                bundle.Unload (true);
            }
            
            assetBundles.Clear ();
            assetBundles = null;
        }
    }

    /// <summary>
    /// Returns the live cache list itself, so changes made by the caller affect the manager.
    /// </summary>
    public List<AssetBundle> GetAssetListForTest ()
    {
        return assetBundles;
    }

    /// <summary>
    /// Empties only the catalog; bundles already opened stay cached and can still be loaded by
    /// name.
    /// </summary>
    public void Clear ()
    {
        ArchLogger.DebugHighlight ("[AssetBundleManager] Clear()");
        if (AllAssetBundleInfos != null) {
            AllAssetBundleInfos.Clear ();
        }
    }

    /// <summary>
    /// Each record's name is the cache key; objects loaded from those bundles are destroyed with
    /// them, and names not in the cache are skipped.
    /// </summary>
    public void UnLoadLocalizedAssets (List<BlackSurvival.Model.AssetBundle> bundleNames)
    {
        if (bundleNames == null) {
            return;
        }
        foreach (BlackSurvival.Model.AssetBundle bundle in bundleNames) {
            ArchLogger.DebugHighlight ("[AssetBundleManager.UnLoadLocalizedAssets] localizedAsset = {0}", bundle.name);
            UnloadAssetBundle (bundle.name, true);
        }
    }

    /// <summary>
    /// Calls Delete on every catalog record; the records themselves stay in the catalog.
    /// </summary>
    public void DeleteAllAsset ()
    {
        if (AllAssetBundleInfos == null) {
            return;
        }
        foreach (var item in AllAssetBundleInfos) {
            item.Delete ();
        }
    }

    /// <summary>
    /// Exact, case-sensitive name match; logs and returns null when the catalog is missing or has
    /// no such name.
    /// </summary>
    public BlackSurvival.Model.AssetBundle GetBundleInfo (string assetName)
    {
        if (AllAssetBundleInfos == null) {
            ArchLogger.Error ("[bundleManager] GetBundleVersion : AllAssetBundleInfos is null", assetName);
            return null;
        }

        var asset = AllAssetBundleInfos.Find (x => {
            return x.name.Equals (assetName);
        });

        if (asset == null) {
            ArchLogger.Error ("[bundleManager] GetBundleVersion : not found  {0} asset", assetName);
            return null;
        }

        return asset;
    }


    public int GetAssetCount ()
    {
        if (AllAssetBundleInfos == null) {
            return 0;
        }
        else {
            return AllAssetBundleInfos.Count;
        }
    }


    /// <summary>
    /// Appends only records not already present, judged by List.Contains and so by the record
    /// type's equality, and keeps the existing order; a null argument throws at Count.
    /// </summary>
    public void InputLatestAssetBundles (List<BlackSurvival.Model.AssetBundle> _Bundles)
    {
        if (AllAssetBundleInfos == null) {
            AllAssetBundleInfos = new List<BlackSurvival.Model.AssetBundle> ();
        }

        for (int i = 0; i < _Bundles.Count; i++) {
            if (AllAssetBundleInfos.Contains (_Bundles [i]) == false) {
                AllAssetBundleInfos.Add (_Bundles [i]);
            }
        }
    }

    /// <summary>
    /// Single-record variant that logs an error instead of adding a duplicate.
    /// </summary>
    public void InputLatestAssetBundle (BlackSurvival.Model.AssetBundle _Bundle)
    {
        if(AllAssetBundleInfos == null){
            AllAssetBundleInfos =  new List<BlackSurvival.Model.AssetBundle>();
        }
        if(AllAssetBundleInfos.Contains(_Bundle) == false){
            AllAssetBundleInfos.Add(_Bundle);
        }else{
            ArchLogger.Error("[AssetBundleManager.InputLatestAssetBundle] already exist bundle {0} ", _Bundle);
        }
    }

    /// <summary>
    /// Returns an empty string when the catalog is missing or the name is unknown; LoadAssetBundle
    /// treats empty as not available.
    /// </summary>
    public string GetAssetFullPath (string _AssetName)
    {
        if (AllAssetBundleInfos == null) {
            return string.Empty;
        }
        var retval = AllAssetBundleInfos.Find (bundle => bundle.name == _AssetName);
        if (retval != null) {
            return retval.FullPath;
        }
        ArchLogger.LogTrace (OBJECT_NAME, "GetAssetFullPath", "failed to find a target asset.");
        return string.Empty;
    }

    #region loader..

    /// <summary>
    /// Opens the bundle through the cache if needed; returns null when it cannot be opened, and
    /// also when the object is not a T, because of the as cast.
    /// </summary>
    public T LoadFrom<T> (string assetBundleName, string objectName) where T : UnityEngine.Object
    {
        AssetBundle bundle = GetAssetBundle (assetBundleName);
        if (bundle == null) {
            return null;
        }

        UnityEngine.Object obj = bundle.LoadAsset (objectName);
        return obj as T;
    }

    /// <summary>
    /// Asks only the indexer whether the name maps to a bundle; it does not check that the bundle
    /// is in the catalog or on disk.
    /// </summary>
    public bool IsDynamicResourceExists (string objName)
    {
        string bundleName;
        return AssetBundleIndexer.Instance.TryGetBundleName (objName, out bundleName);
    }

    public T DynamicLoadForm<T> (string objName) where T : UnityEngine.Object
    {
        string bundleName;
        if (AssetBundleIndexer.Instance.TryGetBundleName (objName, out bundleName)) {
            return LoadFrom<T> (bundleName, objName);
        }
        ArchLogger.Error ("[DynamicLoadForm] {0} fail.", objName);

        return null;
    }

    /// <summary>
    /// Loads every sub-asset of type T stored under objName and returns the first whose name equals
    /// objName exactly; returns null when none match or the bundle cannot be opened.
    /// </summary>
    public T DynamicLoadSubForm<T> (string objName) where T : UnityEngine.Object
    {
        string bundleName;
        T[] objects = null;
        if (AssetBundleIndexer.Instance.TryGetBundleName (objName, out bundleName)) {
            objects = LoadSubFrom<T> (bundleName, objName);
            if (objects == null || objects.Length <= 0) {
                ArchLogger.DebugHighlight ("AssetBundle NULL");
                return null;
            }
            for (int i = 0; i < objects.Length; i++) {
                if (objects [i].name == objName) {
                    return objects [i];
                }
            }
        }
        ArchLogger.Error ("[DynamicLoadSubForm] {0} fail.", objName);

        return null;
    }

    public T[] LoadSubFrom<T> (string assetBundleName, string objectName) where T : UnityEngine.Object
    {
        AssetBundle bundle = GetAssetBundle (assetBundleName);
        if (bundle == null) {
            ArchLogger.Error ("[LoadForm] assetBundle is null = " + assetBundleName);
            return null;
        }
        return bundle.LoadAssetWithSubAssets<T> (objectName);
    }

    /// <summary>
    /// Loads objectName as a GameObject and returns every T component on it and its children.
    /// </summary>
    public T[] LoadFormAll<T>(string assetBundleName, string objectName) where T : UnityEngine.Object
    {
        AssetBundle bundle = GetAssetBundle(assetBundleName);
        if (bundle == null)
        {
            ArchLogger.Error("[LoadForm] assetBundle is null = " + assetBundleName);
            return null;
        }
        GameObject go = bundle.LoadAsset<GameObject>(objectName);
        if (go == null)
        {
            return null;
        }
        ArchLogger.DebugHighlight(go.name);
        return go.GetComponentsInChildren<T>();
    }

    /// <summary>
    /// Checks the cache first; on a miss it opens the file at the catalog path, adds the bundle to
    /// the cache and returns it, and returns null when the name is not in the catalog.
    /// </summary>
    public AssetBundle GetAssetBundle (string bundleName)
    {

        AssetBundle bundle = assetBundles.Find (t => t.name == bundleName);
        if (bundle != null) {
            return bundle;
        }

        AssetBundle assetBundle = LoadAssetBundle (bundleName);
        if (assetBundle != null) {
            // Renaming to the requested name is what lets the name-based Find and Exist calls in
            // this class match the catalog name.
            assetBundle.name = bundleName;
            if (!assetBundles.Exists (x => {
                    return x.name.Equals (assetBundle.name);
                })) {
                assetBundles.Add (assetBundle);
            } else {
                ArchLogger.Error ("[AssetBundleManager.GetAssetBundle] already exist bunlde {0}", bundleName);
            }

        }
        return assetBundle;
        
    }
        
    public AssetBundle LoadAssetBundle (string _BundleName)
    {
        var path = Path.Combine (ArchFileHandler.GetWritablePath (),
            string.Format ("{0}{1}{2}", ASSET_BUNDLE_PATH, _BundleName, ".unity3d"));

        // The catalog path decides which file is opened; an unknown name returns null before any
        // file access.
        path = GetAssetFullPath (_BundleName);
        if (String.IsNullOrEmpty (path)) {
            return null;
        }
        AssetBundle _AssetBundle = AssetBundle.LoadFromFile (path);
        return _AssetBundle;
    }

    /// <summary>
    /// The bundle leaves the cache before it is unloaded, so no lookup can return an unloaded
    /// bundle; with unloadAllLoadedObjects false, objects already loaded from it remain.
    /// </summary>
    public void UnloadAssetBundle (string bundleName, bool unloadAllLoadedObjects = false)
    {
        
        AssetBundle bundle = assetBundles.Find (t => t.name == bundleName);
        if (bundle == null) {
            return;
        }
       
        assetBundles.Remove (bundle);
        bundle.Unload (unloadAllLoadedObjects);
    }

    public void UnloadAllAssetBundle ()
    {
        if (assetBundles == null) {
            return;
        }
        foreach (UnityEngine.AssetBundle bundle in assetBundles) {
            bundle.Unload (true);
        }
            
        assetBundles.Clear ();
    }

    #endregion

    /// <summary>
    /// Returns the text after the last '/', e.g. "bundles/ui/main.unity3d" gives "main.unity3d"; a
    /// path with no '/' comes back whole.
    /// </summary>
    private string getAssetName (string path)
    {
        string[] tokens = path.Split (new char[]{ '/' });
        return tokens [tokens.Length - 1];
    }
}
