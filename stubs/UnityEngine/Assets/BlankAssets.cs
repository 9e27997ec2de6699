// Stand-in helper of the engine stand-in: makes the blank placeholder asset of a type, for asset bundles and the core's placeholders.
using System;
using System.IO;

namespace UnityEngine
{
	internal static class BlankAssets
	{
		public static Object Make(Type type, string assetName)
		{
			if (type == typeof(Object))
				type = TypeForName(assetName);
			string name = Path.GetFileNameWithoutExtension(assetName);
			Object asset;
			if (type == typeof(Texture2D) || type == typeof(Texture))
				asset = new Texture2D(2, 2);
			else if (type == typeof(Material))
				asset = new Material(Shader.Find("Standard"));
			else if (type == typeof(Shader))
				return Shader.Find(name);
			else if (type == typeof(Sprite))
				asset = Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
			else if (type == typeof(TextAsset))
				asset = new TextAsset();
			else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = new GameObject(name, true);
				prefab.isPlaceholder = true;
				return type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
			}
			else if (!type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
				asset = (Object)Activator.CreateInstance(type);
			else
				return null;
			asset.name = name;
			return asset;
		}

		private static Type TypeForName(string assetName)
		{
			switch (Path.GetExtension(assetName).ToLowerInvariant())
			{
				case ".prefab":
					return typeof(GameObject);
				case ".mat":
					return typeof(Material);
				case ".shader":
					return typeof(Shader);
				case ".txt":
				case ".bytes":
				case ".json":
				case ".csv":
				case ".xml":
					return typeof(TextAsset);
				case ".ttf":
				case ".otf":
					return typeof(Font);
				default:
					return typeof(Texture2D);
			}
		}
	}
}
