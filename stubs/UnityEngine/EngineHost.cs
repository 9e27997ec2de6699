// Stand-in-only host API of the engine stand-in: scene registry, the frame loop, input by SendMessage and the hierarchy dump.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameStep
		{
			get { return Engine.frameStep; }
			set { Engine.frameStep = value; }
		}

		public static bool QuitRequested
		{
			get { return Engine.quitRequested; }
		}

		public static void RegisterScene(string sceneName, Type rootBehaviour, params Type[] otherSceneObjects)
		{
			Type[] roots = new Type[otherSceneObjects.Length + 1];
			roots[0] = rootBehaviour;
			otherSceneObjects.CopyTo(roots, 1);
			Engine.RegisterScene(sceneName, roots);
		}

		public static void RegisterScene(string sceneName, string rootParent, Type rootBehaviour, params Type[] otherSceneObjects)
		{
			RegisterScene(sceneName, rootBehaviour, otherSceneObjects);
			Engine.sceneRootParents[sceneName] = rootParent;
		}

		public static void SetSceneFields(Type behaviour, Action<Component> setFields)
		{
			Engine.sceneFieldSetters[behaviour] = setFields;
		}

		public static void Frame()
		{
			Engine.Frame();
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
				Engine.Frame();
		}

		public static bool RunUntil(Func<bool> condition, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
					return true;
				Engine.Frame();
				if (Engine.HasRunningCoroutines())
					Engine.Sleep();
			}
			return condition();
		}

		public static void Reset()
		{
			Engine.Reset();
		}

		public static void ApplicationPause(bool pause)
		{
			Engine.DispatchToAll("OnApplicationPause", pause, true);
		}

		public static void ApplicationQuit()
		{
			Engine.quitRequested = true;
			Engine.DispatchQuit();
		}

		public static bool SendMessage(string gameObjectPath, string method, object arg)
		{
			GameObject target = FindByPath(gameObjectPath);
			if (target == null || !target.activeInHierarchy)
				return false;
			if (arg is string text)
				arg = Engine.ConvertArgument(target, method, text);
			if (arg == null)
				target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			else
				target.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
			return true;
		}

		public static GameObject FindByPath(string gameObjectPath)
		{
			string[] parts = gameObjectPath.Trim('/').Split('/');
			GameObject found = null;
			foreach (GameObject root in Engine.roots.ToArray())
			{
				if (root.name != parts[0])
					continue;
				Transform current = root.transform;
				for (int i = 1; i < parts.Length && current != null; i++)
				{
					Transform next = null;
					int hash = parts[i].LastIndexOf('#'), nth = 0;
					bool indexed = hash > 0 && int.TryParse(parts[i].Substring(hash + 1), out nth) && nth > 0;
					string name = indexed ? parts[i].Substring(0, hash) : parts[i];
					foreach (Transform child in current.children)
					{
						if (child.name != name)
							continue;
						if (indexed ? --nth == 0 : next == null || (!next.gameObject.activeInHierarchy && child.gameObject.activeInHierarchy))
							next = child;
						if (indexed && nth == 0)
							break;
					}
					current = next;
				}
				if (current != null && (found == null || (!found.activeInHierarchy && current.gameObject.activeInHierarchy)))
					found = current.gameObject;
			}
			return found;
		}

		public static void DumpHierarchy(TextWriter writer)
		{
			foreach (GameObject root in Engine.roots.ToArray())
			{
				if (root.activeInHierarchy)
					Dump(writer, root, 0);
			}
			foreach (string label in GUI.labels)
				writer.WriteLine("GUI \"" + label.Replace("\n", "\\n") + "\"");
		}

		private static void Dump(TextWriter writer, GameObject go, int depth)
		{
			writer.Write(new string(' ', depth * 2));
			writer.Write(go.name);
			foreach (Component c in go.components)
			{
				if (c is Transform)
					continue;
				writer.Write(" [" + c.GetType().Name);
				PropertyInfo text = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
				if (text != null && text.PropertyType == typeof(string) && text.GetIndexParameters().Length == 0)
				{
					string value = text.GetValue(c) as string;
					writer.Write(" \"" + (value ?? "").Replace("\n", "\\n") + "\"");
				}
				writer.Write("]");
			}
			writer.WriteLine();
			foreach (Transform child in go.transform.children)
			{
				if (child.gameObject.selfActive)
					Dump(writer, child.gameObject, depth + 1);
			}
		}
	}
}
