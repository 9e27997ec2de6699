// Stand-in for UnityEngine's AssetBundle: opens a bundle file that exists and answers blank placeholder assets, since nothing in it is decoded.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public sealed class AssetBundle : Object
	{
		private static readonly HashSet<string> openFiles = new HashSet<string>();

		private readonly string filePath;
		private readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		private bool unloaded;

		private AssetBundle(string filePath)
		{
			this.filePath = filePath;
			name = Path.GetFileNameWithoutExtension(filePath);
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				Debug.LogError("Unable to open archive file: " + path);
				return null;
			}
			string fullPath = Path.GetFullPath(path);
			if (openFiles.Contains(fullPath))
			{
				Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
				return null;
			}
			using (FileStream stream = File.OpenRead(fullPath))
			{
				if (stream.Length == 0)
				{
					Debug.LogError("Unable to read header from archive file: " + path);
					return null;
				}
			}
			openFiles.Add(fullPath);
			return new AssetBundle(fullPath);
		}

		public Object LoadAsset(string name)
		{
			return LoadAsset(name, typeof(Object));
		}

		public T LoadAsset<T>(string name) where T : Object
		{
			return LoadAsset(name, typeof(T)) as T;
		}

		public T[] LoadAssetWithSubAssets<T>(string name) where T : Object
		{
			T asset = LoadAsset<T>(name);
			return asset == null ? new T[0] : new T[] { asset };
		}

		/// <summary>
		/// This is always empty here, while Unity lists the asset names stored in the bundle.
		/// </summary>
		public string[] GetAllAssetNames()
		{
			return new string[0];
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloaded)
				return;
			unloaded = true;
			openFiles.Remove(filePath);
			if (unloadAllLoadedObjects)
			{
				foreach (Object asset in assets.Values)
				{
					if (asset != null)
						DestroyImmediate(asset);
				}
			}
			assets.Clear();
		}

		internal static void Reset()
		{
			openFiles.Clear();
		}

		/// <summary>
		/// Any non-empty name yields a cached blank asset in this stub; Unity returns null for a
		/// name the bundle lacks.
		/// </summary>
		private Object LoadAsset(string assetName, System.Type type)
		{
			if (unloaded || string.IsNullOrEmpty(assetName))
				return null;
			string key = type.FullName + ":" + assetName;
			Object asset;
			if (assets.TryGetValue(key, out asset) && asset != null)
				return asset;
			asset = BlankAssets.Make(type, assetName);
			if (asset != null)
				assets[key] = asset;
			return asset;
		}
	}
}
