/*
 * Keeps a record, stored as JSON in PlayerPrefs, of the asset bundles on disk and their versions.
 * It also keeps a second stored map from each asset's file name to the bundle that holds it.
 * AssetBundles.Instance loads the record once and drops entries whose files are gone.
 * IsUpdateRequired takes the server's latest list, first deletes local bundles that list no longer
 * names, and then returns the bundles whose versions differ; after a download, Add records the
 * bundle and refreshes the index. AssetBundleIndexer builds its map from the record on first use
 * when none is stored, and both classes rewrite their whole key on every change.
 */
using BlackSurvival.Protocol;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace BlackSurvival.Model
{
    public class AssetBundles
    {
        /// <summary>
        /// Set on the first read of Instance and never cleared; Delete empties its list but keeps
        /// the object.
        /// </summary>
        private static AssetBundles instance;

        [JsonIgnore]
        public static readonly string AssetBundlesKeyName = "AssetBundles";

        [JsonIgnore]
        public static readonly string AssetBundlePath = Path.Combine(ArchFileHandler.GetWritablePath(), "assetbundles");

        /// <summary>
        /// This is the only state Save writes. Entries are matched by name, and also by language
        /// for localized and sound bundles, as FindAssetBundle shows.
        /// </summary>
        public List<AssetBundle> assetBundles;

        public AssetBundles()
        {
            assetBundles = new List<AssetBundle>();
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes made through either reference affect
        /// both.
        /// </summary>
        public AssetBundles(List<AssetBundle> assetBundles)
        {
            this.assetBundles = assetBundles;
        }

        [JsonIgnore]
        public static AssetBundles Instance
        {
            get
            {
                // Loading and pruning happen once; later reads return the same object.
                if (instance == null)
                {
                    if (PlayerPrefs.HasKey(AssetBundlesKeyName))
                    {
                        try
                        {
                            instance = JsonConvert.DeserializeObject<AssetBundles>(PlayerPrefs.GetString(AssetBundlesKeyName));

                            // Entries whose files have vanished from disk are dropped, and the
                            // shorter record is saved at once so the stored JSON matches the disk.
                            if (instance.assetBundles.RemoveAll(ab =>
                            {
                                return !ab.IsFileExists;
                            }) > 0)
                            {
                                instance.Save();
                            }
                        }
                        catch (Exception exception)
                        {
                            // A parse or save failure is only logged; when no object was
                            // deserialized, the check below starts an empty record instead.
                            ArchLogger.Exception(exception);
                        }
                    }

                    // Reached when there is no stored key or after a failed parse.
                    if (instance == null)
                    {
                        instance = new AssetBundles();
                    }
                }
                return instance;
            }
        }

        public List<AssetBundle> GetAssetBundles()
        {
            return assetBundles;
        }

        /// <summary>
        /// Deletes local bundles that the server's latest list no longer names. A localized
        /// non-sound bundle needs a match on both name and language, so a bundle "text" held for
        /// language A is deleted when the server lists "text" only for language B. Every other
        /// bundle, localized sound ones included, needs only a name match. A bundle with no match
        /// is deleted unless the index still maps an asset to it, in which case it is handed to
        /// AssetBundleManager as current.
        /// </summary>
        public void DeleteUntrackedFiles(List<AssetBundle> latestAssetBundles)
        {
            foreach (AssetBundle asset in this.assetBundles)
            {
                if (asset.isLocalizedResource && !asset.isSound)
                {
                    if (!latestAssetBundles.Exists(x => x.name == asset.name && x.language == asset.language))
                    {
                        ArchLogger.Log("[AssetBundle] Delete: Untracked  localized asset {0} has founded.", asset.name);
                        asset.Delete();
                    }
                }
                else if (!latestAssetBundles.Exists(o => o.name == asset.name))
                {
                    // The bundle survives only while some asset file name in AssetBundleIndexer
                    // still points at it.
                    if (!AssetBundleIndexer.Instance.IsLocalTackingBundle(asset.name))
                    {
                        ArchLogger.Log("[AssetBundle] Delete: Untracked asset {0} has founded.", asset.name);
                        asset.Delete();
                    }
                    else
                    {
                        SingletonMonoBehaviour<AssetBundleManager>.Instance.InputLatestAssetBundle(asset);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the server bundles that must be downloaded, after DeleteUntrackedFiles has run
        /// against the same list. Each server entry is compared through GetAssetBundleVersion. On a
        /// mismatch, any old local entry's file is deleted and the server entry joins the result;
        /// on a match, the entry is registered with AssetBundleManager. An empty server list gives
        /// an empty result but still runs the deletion pass over every local bundle.
        /// </summary>
        public List<AssetBundle> IsUpdateRequired(List<AssetBundle> latestAssetBundles)
        {
            List<AssetBundle> assetBundles = new List<AssetBundle>();

            DeleteUntrackedFiles(latestAssetBundles);

            foreach (AssetBundle asset in latestAssetBundles)
            {
                int savedVersion = this.GetAssetBundleVersion(asset);

                // A bundle never recorded gives -1, so it is returned for download. With a stored
                // version of 3 and a server version of 4, the old copy is deleted and the bundle
                // is returned; with 4 and 4, nothing is downloaded.
                if (savedVersion != asset.version)
                {
                    // Uses the same matching as the version lookup, so the entry deleted is the
                    // one whose version was compared.
                    AssetBundle oldBundle = this.FindAssetBundle(asset);

                    if (oldBundle != null)
                    {
                        ArchLogger.Log("[AssetBundle] Replace: {0}-{1}", oldBundle.GetSaveName(), oldBundle.version);
                        oldBundle.Delete();
                    }

                    ArchLogger.Log("[AssetBundle] Update: {0} ", asset.GetSaveName());
                    assetBundles.Add(asset);
                }
                else
                {
                    SingletonMonoBehaviour<AssetBundleManager>.Instance.InputLatestAssetBundle(asset);
                }
            }

            return assetBundles;
        }

        /// <summary>
        /// Returns the first recorded entry that matches the argument, or null. Localized is tested
        /// first, so a localized sound bundle takes that branch. Localized and sound bundles match
        /// on name and language, all others on name alone.
        /// </summary>
        public AssetBundle FindAssetBundle(AssetBundle bundle)
        {
            if (bundle.isLocalizedResource)
            {
                // This scan only feeds the debug message; the returned value comes from the Find
                // below.
                if(!assetBundles.Exists(ab => ab.name == bundle.name && ab.language == bundle.language))
                {
                    ArchLogger.DebugHighlight("[FindAssetBundle] bundle data does not exsit  = (name : " + bundle.name + " / languague = " + bundle.language + ")");
                }
                return assetBundles.Find(ab => ab.name == bundle.name && ab.language == bundle.language);
            }
            else if (bundle.isSound)
            {
                return assetBundles.Find(x => x.name == bundle.name && x.language == bundle.language);
            }
            else
            {
                return assetBundles.Find(ab => ab.name == bundle.name);
            }
        }

        /// <summary>
        /// Reads two versions: the PlayerPrefs integer under the argument's GetSaveName() and the
        /// version of the matching record entry, each -1 when absent. It returns the smaller of the
        /// two. For example, PlayerPrefs 2 and record 5 give 2, so a server version of 5 still
        /// counts as changed. With no PlayerPrefs value, the result is -1 whatever the record says.
        /// </summary>
        public int GetAssetBundleVersion(AssetBundle bundle)
        {
            AssetBundle assetBundle = FindAssetBundle(bundle);
            int savedVersion = PlayerPrefs.GetInt(bundle.GetSaveName(), -1);
            int version = -1;
            if (assetBundle != null)
            {
                version = assetBundle.version;
            }

            ArchLogger.Log(string.Format("[AssetName] <color=#00FF00>{0}</color> || <color=#00FF7F>SavedVer :: {1}</color> || <color=#FF8040>FileVer :: {2}</color> ", bundle.GetSaveName(), savedVersion, version), true);

            // Together the three branches yield the minimum of the two values.
            if (savedVersion < version)
            {
                return savedVersion;
            }
            else if (savedVersion > version)
            {
                return version;
            }
            else
            {
                return version;
            }
        }

        /// <summary>
        /// Records a downloaded bundle only when its file exists on disk; otherwise it just logs an
        /// error. A new entry is appended and indexed. An existing entry with another version has
        /// only its version replaced and is re-indexed. An identical entry returns without saving.
        /// </summary>
        public void Add(AssetBundle assetBundle)
        {
            if (assetBundle.IsFileExists)
            {
                AssetBundle tempAssetBundle = this.FindAssetBundle(assetBundle);

                if (tempAssetBundle == null)
                {
                    if (assetBundle.isSound)
                    {
                        if (this.assetBundles.Exists(x => x.name.Equals(assetBundle.name) && x.language == assetBundle.language))
                        {
                            ArchLogger.Error("[AssetBundle.Add Sound] already exsit bunle: {0}", assetBundle.name);
                            this.assetBundles.RemoveAll(x => x.name.Equals(assetBundle.name) && x.language == assetBundle.language);
                        }
                    }
                    else
                    {
                        // Because FindAssetBundle found nothing, this name-only test can succeed
                        // only for a localized non-sound bundle. In that case every other-language
                        // entry with the same name is removed from the list, and its file is not
                        // deleted.
                        if (this.assetBundles.Exists(x => x.name.Equals(assetBundle.name)))
                        {
                            ArchLogger.Error("[AssetBundle.Add] already exsit bunle: {0}", assetBundle.name);
                            this.assetBundles.RemoveAll(x => x.name.Equals(assetBundle.name));
                        }
                    }
						
                    this.assetBundles.Add(assetBundle);
                    AssetBundleIndexer.Instance.AddIndexes(assetBundle);
                }
                else if (tempAssetBundle.version != assetBundle.version)
                {
                    // Only the version is copied; the recorded entry keeps its other fields.
                    tempAssetBundle.version = assetBundle.version;
                    AssetBundleIndexer.Instance.AddIndexes(assetBundle);
                }
                else
                {
                    return;
                }

                ArchLogger.Log("<color=#FF0000>AssetBundle added</color> : {0}", assetBundle.FileName);

                // Reached after either kind of change, and the whole list is written again.
                Save();
            }
            else
            {
                Valvador.Log.Logger.Error("<color=#FF0000>AssetBundle not exists</color> : {0}", new object[] { assetBundle.FileName });
            }
        }


        public void Save()
        {
            Debug.Log("<color=#86E57F>[SAVE ASSET BUNDLES]</color>");
            PlayerPrefs.SetString(AssetBundlesKeyName, JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Deletes every recorded bundle file and clears the list, then removes the stored key. The
        /// singleton stays alive but empty, and AssetBundleIndexer's map is left as it was.
        /// </summary>
        public void Delete()
        {
            DeleteAllAssetBundles();
            PlayerPrefs.DeleteKey(AssetBundlesKeyName);
        }

        /// <summary>
        /// Returns null, not an empty list, when no localized non-sound bundle is recorded, so
        /// callers must test for null.
        /// </summary>
        public List<AssetBundle> GetLocalizedAssets()
        {
            if(this.assetBundles.Exists(x=>x.isLocalizedResource && x.isSound == false))
            {
                return this.assetBundles.FindAll(x => x.isLocalizedResource && x.isSound == false);
            }

            return null;
        }

        /// <summary>
        /// Follows the same null-on-none rule, for every bundle flagged as sound whatever its
        /// localized flag.
        /// </summary>
        public List<AssetBundle> GetSoundAssets()
        {
            if (this.assetBundles.Exists(x => x.isSound == true))
            {
                return this.assetBundles.FindAll(x => x.isSound == true);
            }

            return null;
        }

        /// <summary>
        /// Changes only the list in memory: no files are deleted and nothing is stored until the
        /// next Save.
        /// </summary>
        public void RemoveLocalizedAssets()
        {
            this.assetBundles.RemoveAll(x => x.isLocalizedResource && x.isSound == false);
        }

        private int DeleteAllAssetBundles()
        {
            // The count is taken before clearing; Delete ignores it.
            int result = this.assetBundles.Count;

            foreach (AssetBundle bundle in this.assetBundles)
            {
                bundle.Delete();
            }

            this.assetBundles.Clear();
            return result;
        }
    }

    /// <summary>
    /// Maps an asset's file name, without folder or extension, to the name of the bundle that holds
    /// it. The map is stored in PlayerPrefs as a bare JSON dictionary.
    /// </summary>
    public class AssetBundleIndexer
    {
        [JsonIgnore]
        public static readonly string AssetBundleIndexesKeyName = "AssetBundleIndexes";

        private static AssetBundleIndexer instance;

        /// <summary>
        /// Keys come from Path.GetFileNameWithoutExtension, so "a/icon.png" and "b/icon.prefab"
        /// share the key "icon", and whichever bundle was indexed last owns it.
        /// </summary>
        private Dictionary<string, string> indexMap;

        public AssetBundleIndexer()
        {
            this.indexMap = new Dictionary<string, string>();
        }

        [JsonIgnore]
        public static AssetBundleIndexer Instance
        {
            get
            {
                if(instance == null)
                {
                    // Assigned before loading, so a failed parse leaves an empty map rather than
                    // no instance.
                    instance = new AssetBundleIndexer();

                    if (PlayerPrefs.HasKey(AssetBundleIndexesKeyName))
                    {
                        try
                        {
                            ArchLogger.Debug("[AssetBundleIndexer] Load Asset Index.");
                            instance.indexMap = JsonConvert.DeserializeObject<Dictionary<string, string>>(PlayerPrefs.GetString(AssetBundleIndexesKeyName));
                            ArchLogger.Debug(instance.ToString());
                        }
                        catch (Exception exception)
                        {
                            ArchLogger.Exception(exception);
                        }
                    }
                    else
                    {
                        ArchLogger.Debug("[AssetBundleIndexer] Create New Asset Index.");

                        // Reached only when no map is stored; reading AssetBundles.Instance here
                        // may itself load and prune the bundle record.
                        var assetBundles = AssetBundles.Instance.assetBundles;

                        for (int i = 0; i < assetBundles.Count; i++)
                        {
                            instance.AddIndexes(assetBundles[i]);
                        }

                        // Makes sure the key exists even when no bundle added any index, so the
                        // next start loads the map instead of rebuilding it.
                        instance.Save();
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Skips bundles flagged ignoreIndexing, then asks AssetBundleManager for the loaded bundle
        /// of that name; if none comes back, nothing is indexed or saved. Each asset name inside is
        /// cut to its file name without extension and pointed at this bundle's name, and the map is
        /// saved once at the end.
        /// </summary>
        public void AddIndexes(AssetBundle assetbundle)
        {
            if (assetbundle.ignoreIndexing)
            {
                return;
            }

            ArchLogger.DebugHighlight("[AddIndexes] {0}, {1}", SingletonMonoBehaviour<AssetBundleManager>.Instance, assetbundle.name);

            var assetBundle = SingletonMonoBehaviour<AssetBundleManager>.Instance.GetAssetBundle(assetbundle.name);

            if (assetBundle != null)
            {
                string[] names = assetBundle.GetAllAssetNames();

                for (int i = 0; i < names.Length; i++)
                {
                    var key = Path.GetFileNameWithoutExtension(names[i]);

                    // An existing key is overwritten, so the bundle indexed most recently wins.
                    if (this.indexMap.ContainsKey(key))
                    {
                        this.indexMap[key] = assetbundle.name;
                    }
                    else
                    {
                        this.indexMap.Add(key, assetbundle.name);
                    }            
                }

                this.Save();
            }
        }

        /// <summary>
        /// Removing an absent key changes nothing, but the map is still saved.
        /// </summary>
        public void RemoveIndex(string fileName)
        {
            this.indexMap.Remove(fileName);
            this.Save();
        }

        /// <summary>
        /// Saves once after all the removals rather than once per key.
        /// </summary>
        public void RemoveIndexes(string[] fileNames)
        {
            for(int i=0;i<fileNames.Length;i++)
            {
                this.indexMap.Remove(fileNames[i]);
            }
            this.Save();
        }
        
        /// <summary>
        /// Drops every key that points at the bundle's name. Keys are gathered first and removed
        /// afterwards, because removing from a Dictionary while enumerating it throws. The map is
        /// saved even when nothing matched.
        /// </summary>
        public void RemoveIndexes(AssetBundle assetbundle)
        {
            List<string> keys = new List<string>();

            foreach (KeyValuePair<string,string> kv in indexMap)
            {
                 if(kv.Value == assetbundle.name)
                {
                    keys.Add(kv.Key);
                }
            }

            for(int i=0;i<keys.Count;i++)
            {
                this.indexMap.Remove(keys[i]);
            }
            this.Save();
        }

        /// <summary>
        /// Exact-case lookup that returns null for an unknown name. TryGetBundleName lowercases its
        /// argument first, so the two can disagree on mixed-case input.
        /// </summary>
        public string GetBundleName(string fileName)
        {
            string name = null;
            
            try
            {
                name = this.indexMap[fileName];
            }
            catch(KeyNotFoundException)
            {
                return null;
            }
            return name;
        }

        public bool TryGetBundleName(string fileName, out string bundleName)
        {
            return this.indexMap.TryGetValue(fileName.ToLower(), out bundleName);
        }
        
        public void Save()
        {
            Debug.Log("<color=#86E57F>[SAVE ASSET BUNDLES INDEXES]</color>");
            ArchLogger.DebugHighlight(this.ToString());
            PlayerPrefs.SetString(AssetBundleIndexesKeyName, JsonConvert.SerializeObject(this.indexMap));
        }

        /// <summary>
        /// True while any asset key still maps to this bundle; it checks with a linear scan over
        /// all values.
        /// </summary>
        public bool IsLocalTackingBundle(string bundleName)
        {
            ArchLogger.DebugHighlight("로컬 트래킹 확인 : {0} -> {1}", bundleName, this.indexMap.ContainsValue(bundleName));
            return this.indexMap.ContainsValue(bundleName);
        }

        /// <summary>
        /// Writes one "key : value" line per entry; it is logged on load and on every Save.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (var kv in this.indexMap)
            {
                sb.Append(kv.Key).Append(" : ").AppendLine(kv.Value);
            }
            return sb.ToString();
        }
    }
}
