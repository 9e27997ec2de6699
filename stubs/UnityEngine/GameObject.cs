// Stand-in for UnityEngine.GameObject: a named node with components, active flag, layer and tag; placeholders fill themselves on demand.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true;
		internal bool isAsset;
		internal bool isPlaceholder;
		internal int placeholderDepth;
		internal bool dontDestroyOnLoad;
		internal GameObject prefabSource;
		private bool activeSet;
		private Transform ownTransform;
		private string tagValue = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false)
		{
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			ownTransform = (Transform)Engine.CreateComponent(this, typeof(Transform));
			components.Add(ownTransform);
			if (!asset)
				Engine.AddRoot(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is stored as the layer, unlike Unity, which rejects a layer outside 0 to 31 with
		/// an error.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return tagValue; }
			// Any string is stored, unlike Unity, which throws when the tag is not defined in the
			// project's tag list.
			set { tagValue = value; }
		}

		public bool activeSelf
		{
			get { return selfActive; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (isAsset || !selfActive)
					return false;
				Transform p = ownTransform.parentTransform;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			bool firstOnPlaceholder = isPlaceholder && !activeSet;
			activeSet = true;
			if (destroyed)
				return;
			if (selfActive == value)
			{
				if (value && firstOnPlaceholder && activeInHierarchy)
					Engine.ActivatePlaceholder(this);
				return;
			}
			bool was = activeInHierarchy;
			selfActive = value;
			Engine.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			// On a placeholder, a component that is not found is made by
			// Engine.AddPlaceholderComponent and returned, unlike Unity's GetComponent, which
			// never creates one and gives null.
			if (isPlaceholder && Engine.CanAdd(type))
				return Engine.AddPlaceholderComponent(this, type);
			return null;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component c in components)
			{
				if (c is T t)
					result.Add(t);
			}
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T), false);
		}

		private Component GetComponentInChildren(Type type, bool includeInactive)
		{
			foreach (Component c in Engine.ComponentsInChildren(this, type, includeInactive))
				return c;
			// This placeholder fallback also creates a component here, where Unity's
			// GetComponentInChildren would give null.
			if (isPlaceholder && Engine.CanAdd(type))
				return Engine.AddPlaceholderComponent(this, type);
			return null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			foreach (Component c in Engine.ComponentsInChildren(this, typeof(T), includeInactive))
				result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			return (T)(object)GetComponentInParent(typeof(T));
		}

		private Component GetComponentInParent(Type type)
		{
			for (Transform t = ownTransform; t != null; t = t.parentTransform)
			{
				if (!t.gameObject.activeInHierarchy)
					continue;
				Component c = t.gameObject.FindComponent(type);
				if (c != null)
					return c;
			}
			return null;
		}

		public void SendMessage(string methodName)
		{
			Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, null, false, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.SendMessage(this, methodName, value, true, options);
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			Engine.BroadcastMessage(this, methodName, parameter, options);
		}

		public static GameObject Find(string name)
		{
			return Engine.FindGameObject(name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			foreach (GameObject go in Engine.ActiveGameObjects())
			{
				if (go.tagValue == tag)
					return go;
			}
			return null;
		}
	}
}
