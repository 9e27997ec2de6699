// Stand-in for NGUI's UICamera: the input state kept as plain static values, and a simulated touch delivered as OnPress/OnClick messages.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject last;
		internal GameObject pressed;
		internal Vector2 pos;
	}

	private static readonly List<UICamera> list = new List<UICamera>();

	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static GameObject selectedObject;
	public static GameObject hoveredObject;
	public static Vector3 lastWorldPosition = Vector3.zero;
	public static bool interactingWithUI;

	public bool useMouse = true;
	public bool useTouch = true;

	public static UICamera first
	{
		get { return list.Count > 0 ? list[0] : null; }
	}

	private void OnEnable()
	{
		list.Add(this);
	}

	private void OnDisable()
	{
		list.Remove(this);
	}

	public void FakeInput(Vector2 position, bool pressed, bool unpressed, bool hover, bool secondary)
	{
		currentTouchID = secondary ? -2 : -1;
		if (currentTouch == null)
			currentTouch = new MouseOrTouch();
		currentTouch.pos = position;
		// The target is whatever hoveredObject already holds, and the position is stored but never
		// raycast, unlike NGUI, which finds the object under the touch itself.
		GameObject target = hoveredObject;
		if (target != null)
			lastWorldPosition = target.transform.position;
		if (hover)
			currentTouch.last = target;
		if (pressed)
		{
			currentTouch.pressed = target;
			selectedObject = target;
			interactingWithUI = target != null;
			if (target != null)
				target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		if (unpressed)
		{
			GameObject was = currentTouch.pressed;
			currentTouch.pressed = null;
			interactingWithUI = target != null;
			if (was != null)
			{
				was.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				if (was == target)
					was.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
