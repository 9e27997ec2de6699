// Stand-in for UnityEngine's immediate-mode GUI types, Cursor and Handheld: values kept, the labels of the last frame kept for the screen dump, vibration logged.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		UpperCenter = 1,
		UpperRight = 2,
		MiddleLeft = 3,
		MiddleCenter = 4,
		MiddleRight = 5,
		LowerLeft = 6,
		LowerCenter = 7,
		LowerRight = 8
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		private readonly GUIStyleState m_Normal = new GUIStyleState();

		public GUIStyleState normal
		{
			get { return m_Normal; }
		}

		public TextAnchor alignment { get; set; }

		public int fontSize { get; set; }
	}

	public class GUI
	{
		internal static readonly System.Collections.Generic.List<string> labels = new System.Collections.Generic.List<string>();

		public static void Label(Rect position, string text)
		{
			labels.Add(text);
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
			labels.Add(text);
		}
	}

	public enum CursorLockMode
	{
		None = 0,
		Locked = 1,
		Confined = 2
	}

	public class Cursor
	{
		public static CursorLockMode lockState { get; set; }
	}

	public sealed class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Handheld.Vibrate");
		}
	}
}
