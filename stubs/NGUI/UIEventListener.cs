// Stand-in for NGUI's event components (UIEventListener, UIEventTrigger, UIButtonMessage, UIKeyBinding, UIPlayTween, UIPlayAnimation): react to the input messages sent to their GameObject.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;
	public BoolDelegate onPress;
	public BoolDelegate onHover;
	public VectorDelegate onDrag;

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	private void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}

	private void OnPress(bool isPressed)
	{
		if (onPress != null)
			onPress(gameObject, isPressed);
	}

	private void OnHover(bool isOver)
	{
		if (onHover != null)
			onHover(gameObject, isOver);
	}

	private void OnDrag(Vector2 delta)
	{
		if (onDrag != null)
			onDrag(gameObject, delta);
	}
}

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();

	private void OnClick()
	{
		EventDelegate.Execute(onClick);
	}

	private void OnPress(bool pressed)
	{
		EventDelegate.Execute(pressed ? onPress : onRelease);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	/// <summary>
	/// Only a click sends the message here. NGUI's UIButtonMessage also lets the trigger be hover,
	/// press, release or double-click, and it can include children.
	/// </summary>
	private void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName))
			return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIKeyBinding : MonoBehaviour
{
	public KeyCode keyCode = KeyCode.None;

	private void Update()
	{
		// All three messages go out on key-down here. NGUI sends the release and the click when
		// the key comes back up.
		if (keyCode != KeyCode.None && Input.GetKeyDown(keyCode))
		{
			gameObject.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
	}
}

public class UIPlayTween : MonoBehaviour
{
	private const int OnClickTrigger = 0;
	private const int OnHoverTrigger = 1;
	private const int OnPressTrigger = 2;
	private const int OnHoverTrueTrigger = 3;
	private const int OnHoverFalseTrigger = 4;
	private const int OnPressTrueTrigger = 5;
	private const int OnPressFalseTrigger = 6;

	public GameObject tweenTarget;
	public bool includeChildren;
	public Enum playDirection;
	public Enum trigger;

	private int triggerValue
	{
		get { return trigger == null ? OnClickTrigger : Convert.ToInt32(trigger); }
	}

	private void OnClick()
	{
		if (enabled && triggerValue == OnClickTrigger)
			Play(true);
	}

	private void OnHover(bool isOver)
	{
		int t = triggerValue;
		if (!enabled)
			return;
		if (t == OnHoverTrigger)
			Play(isOver);
		else if ((t == OnHoverTrueTrigger && isOver) || (t == OnHoverFalseTrigger && !isOver))
			Play(true);
	}

	private void OnPress(bool isPressed)
	{
		int t = triggerValue;
		if (!enabled)
			return;
		if (t == OnPressTrigger)
			Play(isPressed);
		else if ((t == OnPressTrueTrigger && isPressed) || (t == OnPressFalseTrigger && !isPressed))
			Play(true);
	}

	private void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		int direction = playDirection == null ? 1 : Convert.ToInt32(playDirection);
		if (direction == -1)
			forward = !forward;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
		foreach (UITweener tw in tweens)
			tw.Play(direction == 0 ? !tw.isForward : forward);
	}
}

/// <summary>
/// Empty, so no input plays anything, whereas NGUI's UIPlayAnimation plays an animation clip when
/// it is triggered.
/// </summary>
public class UIPlayAnimation : MonoBehaviour
{
}
