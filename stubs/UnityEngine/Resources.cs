// Stand-in for UnityEngine.Resources: a file under the output's Resources folder when one exists, otherwise a blank placeholder asset (a prefab for GameObject and component types).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.FullName + "|" + path;
			if (loaded.TryGetValue(key, out Object asset) && asset != null)
				return asset;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			string file = FileFor(path);
			if (file != null && (asset = FromFile(file, systemTypeInstance, name)) != null)
			{
				loaded[key] = asset;
				return asset;
			}
			// A path with no matching file still gives an asset here (a placeholder prefab, its
			// component or a blank asset), where Unity returns null.
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
			{
				GameObject prefab = PrefabFor(path, name);
				asset = systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(GameObject) ? prefab : prefab.GetComponent(systemTypeInstance);
			}
			else
				asset = BlankAssets.Make(systemTypeInstance, name);
			if (asset != null)
				loaded[key] = asset;
			return asset;
		}

		private static string FileFor(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			if (!Directory.Exists(folder))
				return null;
			foreach (string candidate in Directory.GetFiles(folder, Path.GetFileName(full) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(candidate) == Path.GetFileName(full))
					return candidate;
			}
			return null;
		}

		private static Object FromFile(string file, Type type, string name)
		{
			string extension = Path.GetExtension(file).ToLowerInvariant();
			bool image = extension == ".png" || extension == ".jpg" || extension == ".jpeg";
			Object asset = null;
			if (image && (type == typeof(Object) || type == typeof(Texture) || type == typeof(Texture2D)))
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(file));
				asset = texture;
			}
			else if ((extension == ".ttf" || extension == ".otf") && (type == typeof(Object) || type == typeof(Font)))
				asset = new Font();
			else if (!image && (type == typeof(Object) || type == typeof(TextAsset)))
				asset = new TextAsset(File.ReadAllText(file));
			if (asset != null)
				asset.name = name;
			return asset;
		}

		private static GameObject PrefabFor(string path, string name)
		{
			string key = "prefab|" + path;
			if (loaded.TryGetValue(key, out Object existing) && existing != null)
				return (GameObject)existing;
			GameObject prefab = new GameObject(name, true);
			prefab.isPlaceholder = true;
			loaded[key] = prefab;
			return prefab;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			// Finished at once and nothing is freed, unlike Unity's asynchronous unload.
			operation.done = true;
			return operation;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> entry in new List<KeyValuePair<string, Object>>(loaded))
			{
				if (ReferenceEquals(entry.Value, assetToUnload))
					loaded.Remove(entry.Key);
			}
		}

		internal static void Reset()
		{
			loaded.Clear();
		}
	}
}
