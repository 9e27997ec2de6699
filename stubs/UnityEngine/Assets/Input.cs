// Stand-in for UnityEngine's Input, Touch and TouchPhase, read from a queue that a host may feed through InputFeed; nothing pressed by default.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public Vector2 position { get; set; }

		public TouchPhase phase { get; set; }
	}

	public class Input
	{
		private static readonly string[] defaultAxes = { "Horizontal", "Vertical", "Fire1", "Fire2", "Fire3", "Jump", "Mouse X", "Mouse Y", "Mouse ScrollWheel", "Submit", "Cancel" };

		private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static Touch[] touches = new Touch[0];
		private static Vector3 mouse;
		private static int frame = -1;

		public static Vector3 mousePosition
		{
			get
			{
				Refresh();
				return mouse;
			}
		}

		public static int touchCount
		{
			get
			{
				Refresh();
				return touches.Length;
			}
		}

		public static bool anyKey
		{
			get
			{
				Refresh();
				return held.Count > 0;
			}
		}

		public static bool anyKeyDown
		{
			get
			{
				Refresh();
				return down.Count > 0;
			}
		}

		public static Touch GetTouch(int index)
		{
			Refresh();
			if (index < 0 || index >= touches.Length)
				throw new ArgumentException("Index out of bounds.");
			return touches[index];
		}

		public static bool GetKey(KeyCode key)
		{
			Refresh();
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			Refresh();
			return down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			Refresh();
			return up.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return GetKey(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(KeyCode.Mouse0 + button);
		}

		public static float GetAxis(string axisName)
		{
			Refresh();
			float value;
			if (axes.TryGetValue(axisName, out value))
				return value;
			if (Array.IndexOf(defaultAxes, axisName) < 0)
				throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			return 0f;
		}

		/// <summary>
		/// This is always empty here; Unity lists the names of connected joysticks.
		/// </summary>
		public static string[] GetJoystickNames()
		{
			return new string[0];
		}

		internal static void Reset()
		{
			held.Clear();
			down.Clear();
			up.Clear();
			axes.Clear();
			touches = new Touch[0];
			mouse = default(Vector3);
			frame = -1;
			lock (InputFeed.queue)
				InputFeed.queue.Clear();
		}

		private static void Refresh()
		{
			if (frame == Time.frameCount)
				return;
			frame = Time.frameCount;
			down.Clear();
			up.Clear();
			lock (InputFeed.queue)
			{
				while (InputFeed.queue.Count > 0)
				{
					InputFeed.Event e = InputFeed.queue.Peek();
					if (e.kind == InputFeed.Kind.Key && (down.Contains(e.key) || up.Contains(e.key)))
						break;
					InputFeed.queue.Dequeue();
					switch (e.kind)
					{
						case InputFeed.Kind.Key:
							if (e.pressed && held.Add(e.key))
								down.Add(e.key);
							else if (!e.pressed && held.Remove(e.key))
								up.Add(e.key);
							break;
						case InputFeed.Kind.Mouse:
							mouse = e.position;
							break;
						case InputFeed.Kind.Axis:
							axes[e.axis] = e.value;
							break;
						case InputFeed.Kind.Touches:
							touches = e.touches;
							break;
					}
				}
			}
		}
	}

	public static class InputFeed
	{
		internal enum Kind
		{
			Key,
			Mouse,
			Axis,
			Touches
		}

		internal struct Event
		{
			public Kind kind;
			public KeyCode key;
			public bool pressed;
			public Vector3 position;
			public string axis;
			public float value;
			public Touch[] touches;
		}

		internal static readonly Queue<Event> queue = new Queue<Event>();

		public static void Press(KeyCode key)
		{
			Enqueue(new Event { kind = Kind.Key, key = key, pressed = true });
		}

		public static void Release(KeyCode key)
		{
			Enqueue(new Event { kind = Kind.Key, key = key, pressed = false });
		}

		public static void MoveMouse(Vector3 position)
		{
			Enqueue(new Event { kind = Kind.Mouse, position = position });
		}

		public static void SetAxis(string axisName, float value)
		{
			Enqueue(new Event { kind = Kind.Axis, axis = axisName, value = value });
		}

		public static void SetTouches(params Touch[] touches)
		{
			Enqueue(new Event { kind = Kind.Touches, touches = (Touch[])touches.Clone() });
		}

		private static void Enqueue(Event e)
		{
			lock (queue)
				queue.Enqueue(e);
		}
	}
}
