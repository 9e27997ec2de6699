// Stand-in for UnityEngine.Transform: the hierarchy node with local position, rotation and scale, world values computed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		private Vector3 localPositionValue = new Vector3(0f, 0f, 0f);
		private Quaternion localRotationValue = Quaternion.identity;
		private Vector3 localScaleValue = new Vector3(1f, 1f, 1f);

		protected Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = value; }
		}

		public Quaternion localRotation
		{
			get { return localRotationValue; }
			set { localRotationValue = value; }
		}

		public Vector3 localScale
		{
			get { return localScaleValue; }
			set { localScaleValue = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotationValue.eulerAngles; }
			set { localRotationValue = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
			set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
			set { localRotationValue = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		private Vector3 lossyScale
		{
			get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = localRotationValue * Vector3.Scale(localScaleValue, position) + localPositionValue;
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = parentTransform == null ? position : parentTransform.InverseTransformPoint(position);
			p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
			return new Vector3(Divide(p.x, localScaleValue.x), Divide(p.y, localScaleValue.y), Divide(p.z, localScaleValue.z));
		}

		private static float Divide(float value, float scale)
		{
			return scale == 0f ? 0f : value / scale;
		}

		public void Rotate(Vector3 axis, float angle)
		{
			localRotationValue = localRotationValue * Quaternion.AngleAxis(angle, axis);
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent)
		{
			SetParent(parent, true);
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == parentTransform)
				return;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasActive = owner.activeInHierarchy;
			if (parentTransform != null)
				Engine.Remove(parentTransform.children, this);
			else
				Engine.RemoveRoot(owner);
			parentTransform = parent;
			if (parent != null)
				parent.children.Add(this);
			else if (!owner.isAsset)
				Engine.AddRoot(owner);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				localScaleValue = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
			}
			Engine.ActivationChanged(owner, wasActive);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null)
					t = t.parentTransform;
				return t;
			}
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// A placeholder object grows children until the index exists, while Unity throws for
			// any index past childCount; a negative index still throws.
			while (owner.isPlaceholder && index >= children.Count && index >= 0)
				Engine.CreatePlaceholderChild(this, children.Count.ToString(), owner.placeholderDepth);
			if (index < 0 || index >= children.Count)
				throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		public Transform Find(string n)
		{
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in current.children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					// On a placeholder a missing part is created rather than giving null as Unity
					// does.
					if (!current.owner.isPlaceholder)
						return null;
					next = Engine.CreatePlaceholderChild(current, part, current.owner.placeholderDepth).transform;
				}
				current = next;
			}
			return current;
		}

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
			{
				if (t == parent)
					return true;
			}
			return false;
		}

		public int GetSiblingIndex()
		{
			return parentTransform == null ? Engine.RootIndex(owner) : Engine.IndexOf(parentTransform.children, this);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null)
			{
				Engine.SetRootIndex(owner, index);
				return;
			}
			List<Transform> list = parentTransform.children;
			Engine.Remove(list, this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void DetachChildren()
		{
			foreach (Transform child in new List<Transform>(children))
				child.SetParent(null, true);
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}
}
