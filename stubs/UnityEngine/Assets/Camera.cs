// Stand-in for UnityEngine's Camera: projection values kept and a real screen/viewport/world mapping, nothing drawn.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (Object found in Engine.SceneObjects(typeof(Camera)))
				{
					Camera camera = (Camera)found;
					if (camera.enabled && camera.gameObject.tag == "MainCamera")
						return camera;
				}
				// Where no enabled camera is tagged MainCamera, this stub makes a placeholder one,
				// while Unity returns null.
				GameObject placeholder = new GameObject("Main Camera");
				placeholder.tag = "MainCamera";
				placeholder.isPlaceholder = true;
				return placeholder.AddComponent<Camera>();
			}
		}

		public bool orthographic { get; set; }

		public float orthographicSize { get; set; } = 5f;

		public float fieldOfView { get; set; } = 60f;

		public float nearClipPlane { get; set; } = 0.3f;

		public float farClipPlane { get; set; } = 1000f;

		public float depth { get; set; }

		public int cullingMask { get; set; } = -1;

		/// <summary>
		/// This is always the whole screen here; Unity derives it from the camera's viewport rect.
		/// </summary>
		private Rect pixelRect
		{
			get { return new Rect(0f, 0f, Screen.width, Screen.height); }
		}

		public float aspect
		{
			get
			{
				Rect pixels = pixelRect;
				return pixels.height > 0f ? pixels.width / pixels.height : 1f;
			}
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3(pixels.width > 0f ? (position.x - pixels.x) / pixels.width : 0f, pixels.height > 0f ? (position.y - pixels.y) / pixels.height : 0f, position.z);
		}

		private Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect pixels = pixelRect;
			return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0) * position.z;
			Vector3 local = new Vector3((position.x * 2f - 1f) * halfHeight * aspect, (position.y * 2f - 1f) * halfHeight, position.z);
			return transform.position + Rotate(transform.rotation, local, false);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Rotate(transform.rotation, position - transform.position, true);
			float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0) * local.z;
			if (halfHeight == 0f)
				return new Vector3(0.5f, 0.5f, local.z);
			return new Vector3((local.x / (halfHeight * aspect) + 1f) * 0.5f, (local.y / halfHeight + 1f) * 0.5f, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 viewport = ScreenToViewportPoint(position);
			Vector3 near = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, nearClipPlane));
			Vector3 far = ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, farClipPlane));
			return new Ray(near, far - near);
		}

		private static Vector3 Rotate(Quaternion q, Vector3 v, bool inverse)
		{
			float qx = inverse ? -q.x : q.x, qy = inverse ? -q.y : q.y, qz = inverse ? -q.z : q.z, qw = q.w;
			float tx = 2f * (qy * v.z - qz * v.y);
			float ty = 2f * (qz * v.x - qx * v.z);
			float tz = 2f * (qx * v.y - qy * v.x);
			return new Vector3(
				v.x + qw * tx + (qy * tz - qz * ty),
				v.y + qw * ty + (qz * tx - qx * tz),
				v.z + qw * tz + (qx * ty - qy * tx));
		}
	}

	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
		}
	}

	public struct RaycastHit
	{
		private Collider m_Collider;

		public Collider collider
		{
			get { return m_Collider; }
		}
	}

	public class Physics
	{
		/// <summary>
		/// Nothing is ever hit in this stub; Unity casts the ray against the scene's colliders.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);

		public Vector2 offset { get; set; }
	}
}
