// Stand-in for UnityEngine.Object: identity, names, the destroyed-is-null rule, Instantiate, Destroy and the Find helpers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int nextInstanceId;

		private string objectName;
		internal bool destroyed;
		private int instanceId;

		public Object()
		{
			instanceId = ++nextInstanceId;
		}

		public virtual string name
		{
			get { return objectName ?? ""; }
			set { objectName = value; }
		}

		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = ++nextInstanceId;
			copy.destroyed = false;
			return copy;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		private static bool IsAlive(Object o)
		{
			return (object)o != null && !o.destroyed;
		}

		/// <summary>
		/// Two different destroyed objects compare equal here, since both count as null. Unity
		/// compares two non-null references by instance id even when both are destroyed, so there
		/// only an object compared with itself is equal.
		/// </summary>
		public static bool operator ==(Object x, Object y)
		{
			bool xAlive = IsAlive(x);
			bool yAlive = IsAlive(y);
			if (!xAlive || !yAlive)
				return xAlive == yAlive;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if ((object)o == null && other != null)
				return false;
			return this == o;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public static implicit operator bool(Object exists)
		{
			return IsAlive(exists);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original, null);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.Destroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.DontDestroyOnLoad(target);
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object c in Engine.SceneObjects(type))
				return c;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return new List<Object>(Engine.SceneObjects(type)).ToArray();
		}
	}
}
