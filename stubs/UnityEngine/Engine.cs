// Stand-in for the Unity engine's native core: object registry, lifecycle messages, coroutines, invokes, destroys, scene loads and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	internal static class Engine
	{
		private const int MaxPlaceholderDepth = 3;
		private const BindingFlags InstanceAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static GameObject creatingFor;
		private static List<Component> deferredAwake;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly Dictionary<string, Type[]> scenes = new Dictionary<string, Type[]>();
		internal static readonly Dictionary<string, string> sceneRootParents = new Dictionary<string, string>();
		internal static readonly Dictionary<Type, Action<Component>> sceneFieldSetters = new Dictionary<Type, Action<Component>>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> messageMethods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static string activeScene = "";
		private static string pendingScene;
		private static AsyncOperation pendingSceneOperation;
		private static bool inEndOfFrame;
		internal static bool quitRequested;
		private static bool quitDispatched;
		internal static float frameStep = 1f / 60f;

		private sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		internal static void Reset()
		{
			for (int pass = 0; pass < 3 && roots.Count > 0; pass++)
			{
				foreach (GameObject go in roots.ToArray())
					DestroyNow(go);
			}
			roots.Clear();
			deferredAwake = null;
			behaviours.Clear();
			coroutines.Clear();
			invokes.Clear();
			GUI.labels.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			sceneRootParents.Clear();
			sceneFieldSetters.Clear();
			activeScene = "";
			pendingScene = null;
			pendingSceneOperation = null;
			inEndOfFrame = false;
			quitRequested = false;
			quitDispatched = false;
			frameStep = 1f / 60f;
			Time.Reset();
			Application.Reset();
			Screen.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
		}

		internal static int IndexOf<T>(List<T> list, T item) where T : class
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (ReferenceEquals(list[i], item))
					return i;
			}
			return -1;
		}

		internal static bool Remove<T>(List<T> list, T item) where T : class
		{
			int index = IndexOf(list, item);
			if (index < 0)
				return false;
			list.RemoveAt(index);
			return true;
		}

		internal static void AddRoot(GameObject go)
		{
			if (IndexOf(roots, go) < 0)
				roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			Remove(roots, go);
		}

		internal static int RootIndex(GameObject go)
		{
			return IndexOf(roots, go);
		}

		internal static void SetRootIndex(GameObject go, int index)
		{
			if (!Remove(roots, go))
				return;
			roots.Insert(Math.Max(0, Math.Min(index, roots.Count)), go);
		}

		internal static bool CanAdd(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters && type != typeof(Transform);
		}

		internal static Component CreateComponent(GameObject go, Type type)
		{
			GameObject previous = creatingFor;
			creatingFor = go;
			try
			{
				Component c = (Component)Activator.CreateInstance(type, true);
				c.owner = go;
				return c;
			}
			finally
			{
				creatingFor = previous;
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			return AddComponent(go, type, false);
		}

		internal static Component AddPlaceholderComponent(GameObject go, Type type)
		{
			GameObject prefab = go.prefabSource;
			if (prefab != null && prefab.FindComponent(type) == null)
				AddComponent(prefab, type, true);
			return AddComponent(go, type, true);
		}

		private static Component AddComponent(GameObject go, Type type, bool placeholder)
		{
			if (type == null || !CanAdd(type))
			{
				Debug.LogError("AddComponent: '" + (type == null ? "null" : type.Name) + "' can't be added to '" + go.name + "'.");
				return null;
			}
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && go.FindComponent(required) == null && CanAdd(required))
						AddComponent(go, required, placeholder);
				}
			}
			Component c = CreateComponent(go, type);
			go.components.Add(c);
			if (!go.isAsset && c is MonoBehaviour mb)
				behaviours.Add(mb);
			List<Component> filled = null;
			if (go.isPlaceholder)
			{
				List<Component> outer = deferredAwake;
				deferredAwake = filled = new List<Component>();
				FillSerializedFields(c, go.placeholderDepth);
				if (sceneFieldSetters.TryGetValue(type, out Action<Component> setFields))
					setFields(c);
				deferredAwake = outer;
			}
			if (deferredAwake != null)
			{
				deferredAwake.Add(c);
				if (filled != null)
					deferredAwake.AddRange(filled);
			}
			else if (go.activeInHierarchy || (placeholder && !go.isAsset && go.selfActive))
			{
				Awaken(c);
				AwakenDeferred(filled);
			}
			return c;
		}

		internal static GameObject CreatePlaceholderChild(Transform parent, string name, int depth)
		{
			GameObject go = new GameObject(name, true);
			go.isAsset = parent.owner.isAsset;
			go.isPlaceholder = true;
			go.placeholderDepth = depth;
			go.layer = parent.owner.layer;
			go.transform.parentTransform = parent;
			parent.children.Add(go.transform);
			return go;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		/// <summary>
		/// Unity fills serialized fields from saved scene or prefab data and leaves unassigned
		/// object references null. Here, a placeholder object's null serialized fields in types
		/// outside this assembly are invented: strings get "", one-dimensional arrays and Lists
		/// come back empty, and GameObject, Transform or addable component fields get a new
		/// placeholder child named after the field. Children stop at MaxPlaceholderDepth: a
		/// component at depth 0 makes children at depth 1, theirs make depth 2 and then 3, and
		/// fields at depth 3 stay null.
		/// </summary>
		private static void FillSerializedFields(Component c, int depth)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(InstanceAll))
				{
					if (!IsSerialized(f) || f.GetValue(c) != null)
						continue;
					Type ft = f.FieldType;
					if (ft == typeof(string))
						f.SetValue(c, "");
					else if (ft == typeof(GameObject) || ft == typeof(Transform) || CanAdd(ft))
					{
						if (depth >= MaxPlaceholderDepth || c.owner.destroyed)
							continue;
						GameObject child = CreatePlaceholderChild(c.owner.transform, f.Name, depth + 1);
						if (ft == typeof(GameObject))
							f.SetValue(c, child);
						else if (ft == typeof(Transform))
							f.SetValue(c, child.transform);
						else
							f.SetValue(c, AddPlaceholderComponent(child, ft));
					}
					else if (ft.IsArray && ft.GetArrayRank() == 1)
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, Activator.CreateInstance(ft));
				}
			}
		}

		private static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			(Type, string, int) key = (type, name, parameters);
			if (messageMethods.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(InstanceAll))
				{
					if (m.Name == name && m.GetParameters().Length == parameters && !m.ContainsGenericParameters)
					{
						found = m;
						break;
					}
				}
			}
			messageMethods[key] = found;
			return found;
		}

		private static object Call(Component target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return null;
			}
		}

		private static object CallMessage(Component target, string name)
		{
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			return m == null ? null : Call(target, m, null);
		}

		private static void AwakenDeferred(List<Component> list)
		{
			if (list == null)
				return;
			foreach (Component d in list)
			{
				if (!d.destroyed && !d.awoken && !d.owner.isAsset)
					Awaken(d);
			}
		}

		private static void Awaken(Component c)
		{
			if (!(c is MonoBehaviour))
			{
				c.awoken = true;
				return;
			}
			if (!c.awoken)
			{
				c.awoken = true;
				CallMessage(c, "Awake");
			}
			if (!c.destroyed && c.owner.activeInHierarchy && ((Behaviour)c).enabledValue && !c.enableSent)
			{
				c.enableSent = true;
				CallMessage(c, "OnEnable");
			}
		}

		private static void Disable(Component c)
		{
			if (!c.enableSent)
				return;
			c.enableSent = false;
			CallMessage(c, "OnDisable");
		}

		private static void Subtree(GameObject go, bool onlyActive, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children)
			{
				if (!onlyActive || child.owner.selfActive)
					Subtree(child.owner, onlyActive, into);
			}
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			bool now = go.activeInHierarchy;
			if (now == wasActive)
				return;
			List<GameObject> objects = new List<GameObject>();
			Subtree(go, true, objects);
			foreach (GameObject o in objects)
			{
				foreach (Component c in o.components.ToArray())
				{
					if (c.destroyed || o.activeInHierarchy != now)
						continue;
					if (now)
						Awaken(c);
					else if (c is MonoBehaviour mb)
					{
						Disable(mb);
						StopCoroutines(mb, r => true);
					}
				}
			}
		}

		internal static void ActivatePlaceholder(GameObject go)
		{
			List<GameObject> objects = new List<GameObject>();
			Subtree(go, true, objects);
			foreach (GameObject o in objects)
			{
				foreach (Component c in o.components)
				{
					if (c.GetType().Assembly != typeof(Engine).Assembly)
						c.enableSent = false;
				}
			}
			ActivationChanged(go, false);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour) || b.owner == null || !b.owner.activeInHierarchy)
				return;
			if (b.enabledValue)
				Awaken(b);
			else
				Disable(b);
		}

		internal static IEnumerable<GameObject> ActiveGameObjects()
		{
			List<GameObject> all = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
			{
				if (root.selfActive)
					Subtree(root, true, all);
			}
			return all;
		}

		internal static IEnumerable<Object> SceneObjects(Type type)
		{
			foreach (GameObject go in ActiveGameObjects())
			{
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
						yield return c;
				}
			}
		}

		internal static IEnumerable<Component> ComponentsInChildren(GameObject go, Type type, bool includeInactive)
		{
			if (!includeInactive && !go.selfActive)
				yield break;
			List<GameObject> objects = new List<GameObject>();
			Subtree(go, !includeInactive, objects);
			foreach (GameObject o in objects)
			{
				foreach (Component c in o.components.ToArray())
				{
					if (!c.destroyed && type.IsInstanceOfType(c))
						yield return c;
				}
			}
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name.Contains("/"))
			{
				string path = name.TrimStart('/');
				int slash = path.IndexOf('/');
				string rootName = slash < 0 ? path : path.Substring(0, slash);
				foreach (GameObject root in roots.ToArray())
				{
					if (root.name != rootName || !root.activeInHierarchy)
						continue;
					GameObject found = slash < 0 ? root : FindActivePath(root.transform, path.Substring(slash + 1));
					if (found != null)
						return found;
				}
				return null;
			}
			foreach (GameObject go in ActiveGameObjects())
			{
				if (go.name == name)
					return go;
			}
			return null;
		}

		private static GameObject FindActivePath(Transform from, string path)
		{
			Transform current = from;
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part && child.owner.selfActive)
					{
						next = child;
						break;
					}
				}
				if (next == null)
					return null;
				current = next;
			}
			return current.owner;
		}

		internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			int receivers = 0;
			foreach (Component c in go.activeInHierarchy ? go.components.ToArray() : new Component[0])
			{
				if (!(c is MonoBehaviour) || c.destroyed)
					continue;
				if (Deliver(c, methodName, value, hasValue))
					receivers++;
			}
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		private static bool Deliver(Component c, string methodName, object value, bool hasValue)
		{
			MethodInfo withArg = FindMethod(c.GetType(), methodName, 1);
			MethodInfo withoutArg = FindMethod(c.GetType(), methodName, 0);
			if (withArg != null && (hasValue || withoutArg == null))
			{
				Type p = withArg.GetParameters()[0].ParameterType;
				if (value == null ? !p.IsValueType : p.IsInstanceOfType(value))
				{
					Call(c, withArg, new object[] { value });
					return true;
				}
				if (value == null && p.IsValueType)
				{
					Call(c, withArg, new object[] { Activator.CreateInstance(p) });
					return true;
				}
			}
			if (withoutArg != null)
			{
				Call(c, withoutArg, null);
				return true;
			}
			return false;
		}

		internal static object ConvertArgument(GameObject go, string methodName, string value)
		{
			foreach (Component c in go.components)
			{
				MethodInfo m = c is MonoBehaviour ? FindMethod(c.GetType(), methodName, 1) : null;
				if (m == null)
					continue;
				Type p = m.GetParameters()[0].ParameterType;
				if (p == typeof(GameObject))
				{
					int slash = value.IndexOf('/');
					GameObject root = slash < 0 ? null : EngineHost.FindByPath(value.Substring(0, slash));
					Transform found = root == null ? null : root.transform.Find(value.Substring(slash + 1));
					return EngineHost.FindByPath(value) ?? (found == null ? null : found.gameObject);
				}
				if (typeof(Component).IsAssignableFrom(p))
					return EngineHost.FindByPath(value) == null ? null : EngineHost.FindByPath(value).GetComponent(p);
				if (p.IsEnum)
					return Enum.Parse(p, value, true);
				if (p != typeof(string) && typeof(IConvertible).IsAssignableFrom(p))
					return Convert.ChangeType(value, p, System.Globalization.CultureInfo.InvariantCulture);
				return value;
			}
			return value;
		}

		internal static void BroadcastMessage(GameObject go, string methodName, object value, SendMessageOptions options)
		{
			int receivers = 0;
			foreach (Component c in ComponentsInChildren(go, typeof(MonoBehaviour), false))
			{
				if (Deliver(c, methodName, value, value != null))
					receivers++;
			}
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		internal static void DispatchToAll(string methodName, object value, bool hasValue)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.destroyed || !mb.awoken)
					continue;
				MethodInfo m = FindMethod(mb.GetType(), methodName, hasValue ? 1 : 0);
				if (m != null)
					Call(mb, m, hasValue ? new object[] { value } : null);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				Debug.LogError("Coroutine couldn't be started: the routine is null.");
				return null;
			}
			if (owner.owner == null || !owner.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine();
			c.owner = owner;
			c.routine = routine;
			c.methodName = methodName;
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, string methodName, object value, bool hasValue)
		{
			MethodInfo m = FindMethod(owner.GetType(), methodName, hasValue ? 1 : 0) ?? FindMethod(owner.GetType(), methodName, hasValue ? 0 : 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			IEnumerator routine = (IEnumerator)m.Invoke(owner, BindingFlags.DoNotWrapExceptions, null, args, null);
			return StartCoroutine(owner, routine, methodName);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines)
			{
				if (!c.done && ReferenceEquals(c.owner, owner) && match(c))
					c.done = true;
			}
		}

		private static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					c.done = true;
					Debug.LogException(e);
					return;
				}
				if (c.done)
					return;
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.done = true;
						return;
					}
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested && !(current is YieldInstruction))
				{
					c.stack.Push(nested);
					continue;
				}
				c.waitingOn = current;
				c.yieldFrame = Time.frameCount;
				c.yieldedAtEndOfFrame = inEndOfFrame;
				if (current is WaitForSeconds wait)
					c.resumeTime = Time.time + wait.seconds;
				return;
			}
		}

		private static bool Ready(Coroutine c, bool endOfFrame)
		{
			object w = c.waitingOn;
			if (w is WaitForEndOfFrame)
				return endOfFrame && (c.yieldFrame < Time.frameCount || !c.yieldedAtEndOfFrame);
			if (endOfFrame || c.yieldFrame >= Time.frameCount)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= c.resumeTime;
			if (w is Coroutine other)
				return other.done;
			if (w is AsyncOperation op)
				return op.done;
			return true;
		}

		private static void RunCoroutines(bool endOfFrame)
		{
			inEndOfFrame = endOfFrame;
			for (int i = 0; i < coroutines.Count; i++)
			{
				Coroutine c = coroutines[i];
				if (c.done)
					continue;
				if (c.owner.destroyed || c.owner.owner == null || !c.owner.owner.activeInHierarchy)
				{
					c.done = true;
					continue;
				}
				if (Ready(c, endOfFrame))
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			inEndOfFrame = false;
		}

		internal static bool HasRunningCoroutines()
		{
			foreach (Coroutine c in coroutines)
			{
				if (!c.done)
					return true;
			}
			return false;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			InvokeEntry e = new InvokeEntry();
			e.owner = owner;
			e.method = method;
			e.time = Time.time + delay;
			e.repeat = repeat;
			invokes.Add(e);
		}

		internal static void CancelInvokes(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Exists(e => ReferenceEquals(e.owner, owner) && (method == null || e.method == method));
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (!invokes.Contains(e) || e.time > Time.time)
					continue;
				if (e.owner.destroyed)
				{
					invokes.Remove(e);
					continue;
				}
				if (e.repeat > 0f)
					e.time += e.repeat;
				else
					invokes.Remove(e);
				// A method name with no parameterless match is skipped silently here, while Unity
				// logs an error when an invoked method can't be called.
				CallMessage(e.owner, e.method);
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj == null)
				return;
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			if (obj is GameObject go)
				DestroyGameObject(go);
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
				DestroyComponent(c);
			else
				obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Disable(mb);
				if (mb.awoken)
					CallMessage(mb, "OnDestroy");
				StopCoroutines(mb, r => true);
				CancelInvokes(mb, null);
				Remove(behaviours, mb);
			}
			c.destroyed = true;
			Remove(c.owner.components, c);
		}

		private static void DestroyGameObject(GameObject go)
		{
			List<GameObject> objects = new List<GameObject>();
			if (go.activeInHierarchy)
			{
				Subtree(go, true, objects);
				foreach (GameObject o in objects)
				{
					foreach (Component c in o.components.ToArray())
					{
						if (!c.destroyed)
							Disable(c);
					}
				}
				objects.Clear();
			}
			Subtree(go, false, objects);
			foreach (GameObject o in objects)
			{
				foreach (Component c in o.components.ToArray())
				{
					if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken)
						CallMessage(mb, "OnDestroy");
				}
			}
			foreach (GameObject o in objects)
			{
				foreach (Component c in o.components)
				{
					c.destroyed = true;
					if (c is MonoBehaviour mb)
					{
						StopCoroutines(mb, r => true);
						CancelInvokes(mb, null);
						Remove(behaviours, mb);
					}
				}
				o.destroyed = true;
			}
			Transform parent = go.transform.parentTransform;
			if (parent != null)
				Remove(parent.children, go.transform);
			else
				Remove(roots, go);
		}

		private static void RunPendingDestroys()
		{
			List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(entry => entry.Value <= Time.time);
			pendingDestroys.RemoveAll(entry => entry.Value <= Time.time);
			foreach (KeyValuePair<Object, float> entry in due)
				DestroyNow(entry.Key);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component c)
				go = c.owner;
			if (go == null)
				return;
			if (go.transform.parentTransform != null)
			{
				// Unity only warns for any object that has a parent, while here a placeholder
				// child is instead detached to the root, keeping its world position, and then kept
				// across loads.
				if (!go.isPlaceholder)
				{
					Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
					return;
				}
				go.transform.SetParent(null, true);
			}
			go.dontDestroyOnLoad = true;
		}

		internal static Object Instantiate(Object original, Transform parent)
		{
			if ((object)original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (source == null && original is Component oc)
				source = oc.owner;
			if (source == null)
				return original is Material material ? new Material(material) : original.CloneAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneObject(source, null, map, pairs);
			clone.name = source.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> pair in pairs)
				CopyFields(pair.Key, pair.Value, map);
			List<GameObject> objects = new List<GameObject>();
			Subtree(clone, false, objects);
			foreach (GameObject o in objects)
			{
				o.isAsset = false;
				foreach (Component c in o.components)
				{
					if (c is MonoBehaviour mb)
						behaviours.Add(mb);
				}
			}
			if (parent != null)
			{
				clone.transform.parentTransform = parent;
				parent.children.Add(clone.transform);
			}
			else
				AddRoot(clone);
			ActivationChanged(clone, false);
			return original is Component ? (Object)map[original] : clone;
		}

		private static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject go = new GameObject(source.name, true);
			go.selfActive = source.selfActive;
			go.layer = source.layer;
			go.tag = source.tag;
			go.isPlaceholder = source.isPlaceholder;
			go.placeholderDepth = source.placeholderDepth;
			go.prefabSource = source.isAsset ? source : source.prefabSource;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			if (parent != null)
			{
				go.transform.parentTransform = parent;
				parent.children.Add(go.transform);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component copy = CreateComponent(go, c.GetType());
				go.components.Add(copy);
				if (c is Behaviour b)
					((Behaviour)copy).enabledValue = b.enabledValue;
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in source.transform.children)
			{
				if (!child.owner.destroyed)
					CloneObject(child.owner, go.transform, map, pairs);
			}
			return go;
		}

		private static readonly object Skip = new object();

		private static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool stand = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(InstanceAll))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!stand && !IsSerialized(f)))
						continue;
					object value = CopyValue(f.GetValue(source), map, 0);
					if (!ReferenceEquals(value, Skip))
						f.SetValue(target, value);
				}
			}
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			if (value == null)
				return null;
			if (value is Object o)
				return map.TryGetValue(o, out object mapped) ? mapped : o;
			Type type = value.GetType();
			if (type.IsValueType || value is string)
				return value;
			if (value is Delegate || depth > 8)
				return Skip;
			if (value is Array array && type.GetArrayRank() == 1)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object element = CopyValue(array.GetValue(i), map, depth + 1);
					if (ReferenceEquals(element, Skip))
						return Skip;
					copy.SetValue(element, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object element = CopyValue(item, map, depth + 1);
					if (ReferenceEquals(element, Skip))
						return Skip;
					copy.Add(element);
				}
				return copy;
			}
			// Inside a [Serializable] class, every field that is not readonly or [NonSerialized]
			// is copied, private ones included, while Unity's Instantiate copies only the public
			// and [SerializeField] fields of such a class.
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				object copy = Activator.CreateInstance(type, true);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(InstanceAll))
					{
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
							continue;
						object element = CopyValue(f.GetValue(value), map, depth + 1);
						if (!ReferenceEquals(element, Skip))
							f.SetValue(copy, element);
					}
				}
				return copy;
			}
			return Skip;
		}

		internal static void RegisterScene(string sceneName, Type[] roots)
		{
			scenes[sceneName] = roots;
			sceneRootParents.Remove(sceneName);
		}

		internal static AsyncOperation RequestScene(string sceneName)
		{
			if (!scenes.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
				return null;
			}
			pendingScene = sceneName;
			pendingSceneOperation = new AsyncOperation();
			return pendingSceneOperation;
		}

		/// <summary>
		/// Nothing is read from a scene file, unlike Unity. All roots not marked dontDestroyOnLoad
		/// are destroyed. Then a placeholder "Main Camera" tagged MainCamera with a Camera is made,
		/// plus one placeholder object for each registered type, named after that type and holding
		/// a component of it, all optionally under one placeholder parent named in
		/// sceneRootParents.
		/// </summary>
		private static void LoadPendingScene()
		{
			string sceneName = pendingScene;
			AsyncOperation operation = pendingSceneOperation;
			pendingScene = null;
			pendingSceneOperation = null;
			foreach (GameObject root in roots.ToArray())
			{
				if (!root.dontDestroyOnLoad)
					DestroyNow(root);
			}
			activeScene = sceneName;
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.isPlaceholder = true;
			AddComponent(camera, typeof(Camera));
			Type[] rootTypes = scenes[sceneName];
			GameObject[] sceneRoots = new GameObject[rootTypes.Length];
			for (int i = 0; i < rootTypes.Length; i++)
			{
				sceneRoots[i] = new GameObject(rootTypes[i].Name);
				sceneRoots[i].isPlaceholder = true;
			}
			string rootParent;
			if (sceneRootParents.TryGetValue(sceneName, out rootParent))
			{
				GameObject parent = new GameObject(rootParent);
				parent.isPlaceholder = true;
				foreach (GameObject sceneRoot in sceneRoots)
					sceneRoot.transform.SetParent(parent.transform, false);
			}
			for (int i = rootTypes.Length - 1; i >= 0; i--)
				AddComponent(sceneRoots[i], rootTypes[i]);
			operation.done = true;
		}

		internal static void Frame()
		{
			// Each frame moves time by the fixed frameStep, 1/60 s unless changed, however long
			// the frame really took, while Unity advances Time by the measured frame time. This
			// frame loop sends no FixedUpdate.
			Time.Advance(frameStep);
			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour mb in snapshot)
			{
				if (mb.started || mb.destroyed || !mb.awoken || !mb.enabledValue || !mb.owner.activeInHierarchy)
					continue;
				mb.started = true;
				if (CallMessage(mb, "Start") is IEnumerator routine)
					StartCoroutine(mb, routine, "Start");
			}
			RunMessage(snapshot, "Update");
			RunInvokes();
			RunCoroutines(false);
			RunMessage(behaviours.ToArray(), "LateUpdate");
			GUI.labels.Clear();
			// OnGUI is called once per frame, after LateUpdate, while Unity calls it once per GUI
			// event, often several times a frame.
			RunMessage(behaviours.ToArray(), "OnGUI");
			RunCoroutines(true);
			// Due Destroy calls take effect here, after OnGUI and end-of-frame coroutines, while
			// Unity finishes them after the Update loop and before rendering, so destroyed objects
			// stay reachable longer within the frame here.
			RunPendingDestroys();
			if (pendingScene != null)
				LoadPendingScene();
			if (quitRequested)
				DispatchQuit();
		}

		internal static void DispatchQuit()
		{
			if (quitDispatched)
				return;
			quitDispatched = true;
			DispatchToAll("OnApplicationQuit", null, false);
		}

		private static void RunMessage(MonoBehaviour[] snapshot, string name)
		{
			foreach (MonoBehaviour mb in snapshot)
			{
				if (!mb.started || mb.destroyed || !mb.enabledValue || !mb.owner.activeInHierarchy)
					continue;
				MethodInfo m = FindMethod(mb.GetType(), name, 0);
				if (m != null)
					Call(mb, m, null);
			}
		}

		internal static void Sleep()
		{
			Thread.Sleep(1);
		}
	}
}
