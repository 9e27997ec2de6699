/*
 * Groups tab buttons by name in a static map, so that selecting one button deselects every other
 * button in its group. A button joins its group in OnEnable and again whenever groupName is set.
 * OnDisable deselects it and removes it from the group. Clicks arrive through OnClick for
 * draggable or strict buttons and through the OnPress release for all others. Both paths are
 * guarded by the static current field and end in PushButton or PopButton. These fire onClick and
 * then onSelect or onDeselect, along with the SelectEvent and DeselectEvent hooks for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArchTabButton : ArchTweenButton
{
	[SerializeField]
	public bool startSelection;

	[SerializeField]
	private string _groupName = string.Empty;
	public string groupName
	{
		get
		{
			return this._groupName;
		}
		set
		{
			// Unregister runs before the name changes so the button leaves its old group's list;
			// Register then adds it to the new group. An empty name means the button belongs to no
			// group.
			Unregister(this);
			this._groupName = value;
			Register(this);
		}
	}

	/// <summary>
	/// Shared by all instances and keyed by group name. A list stays in the map, possibly empty,
	/// after its last button unregisters.
	/// </summary>
	private static Dictionary<string, List<ArchTabButton>> groupMap = new Dictionary<string, List<ArchTabButton>>();
	private static void Register(ArchTabButton tabButton)
	{
		if(string.IsNullOrEmpty(tabButton.groupName) == false)
		{
			if(groupMap.ContainsKey(tabButton.groupName))
			{
				// The Contains check prevents duplicates when both OnEnable and the groupName
				// setter register the same button.
				if(groupMap[tabButton.groupName].Contains(tabButton) == false)
					groupMap[tabButton.groupName].Add(tabButton);
			}
			else
			{
				groupMap.Add(tabButton.groupName, new List<ArchTabButton>());
				groupMap[tabButton.groupName].Add(tabButton);
			}
		}
	}
	private static void Unregister(ArchTabButton tabButton)
	{
		if(string.IsNullOrEmpty(tabButton.groupName) == false && groupMap.ContainsKey(tabButton.groupName) && groupMap[tabButton.groupName].Contains(tabButton))
			groupMap[tabButton.groupName].Remove(tabButton);
	}
	private enum ButtonState
	{
		Deselected,
		Selected,
	}
	private ButtonState buttonState = ButtonState.Deselected;

	public List<EventDelegate> onSelect = new List<EventDelegate>();
	public List<EventDelegate> onDeselect = new List<EventDelegate>();

	[SerializeField]
	public bool buttonExcutePushOnly = true;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Registering before PushButton means a startSelection button deselects the group members
		// that are already registered.
		Register(this);
		if(this.startSelection)
			this.PushButton();
	}

	/// <summary>
	/// 버튼선택 상태
	/// </summary>
	public bool IsPushed()
	{
		return this.buttonState == ButtonState.Selected;
	}

	public void PushButton()
	{
		// Pushing an already selected button returns here and fires no onClick.
		if(this.buttonState == ButtonState.Selected) return;

		// 그룹내 다른 버튼에 선택을 해제합니다.
		if(groupMap.ContainsKey(this.groupName))
		{
			// PopButtonInternal only acts on buttons that are Selected, so the other members of
			// the group are unaffected.
			for(int i=0; i<groupMap[this.groupName].Count; i++)
			{
				if(groupMap[this.groupName][i] != this)
					groupMap[this.groupName][i].PopButtonInternal();
			}
		}

		// The state changes before onClick runs, so onClick handlers see IsPushed() return true.
		this.PushButtonInternal();

		// ButtonState와 상관없이 onClick이벤트 발생
		EventDelegate.Execute(this.onClick);
	}

	public void PopButton()
	{
		if(this.buttonState == ButtonState.Deselected) return;

		// ButtonState와 상관없이 onClick이벤트 발생
		EventDelegate.Execute(this.onClick);

		// Unlike PushButton, onClick runs before deselection here, so its handlers still see
		// IsPushed() return true.
		this.PopButtonInternal();
	}

	/// <summary>
	/// Only the Deselected to Selected transition runs SelectEvent and then onSelect; repeated
	/// calls do nothing.
	/// </summary>
	private void PushButtonInternal()
	{
		if(this.buttonState == ButtonState.Deselected)
		{
			this.buttonState = ButtonState.Selected;
			this.SelectEvent();
			EventDelegate.Execute(this.onSelect);
		}
	}
	private void PopButtonInternal()
	{
		if(this.buttonState == ButtonState.Selected)
		{
			this.buttonState = ButtonState.Deselected;
			this.DeselectEvent();
			EventDelegate.Execute(this.onDeselect);
		}
	}

	protected override void OnClick()
	{
		if(this.isDraggable || this.isStrictButton)
		{
			// current blocks re-entry while a click is being handled, and touches with IDs -2 and
			// -3 are ignored.
			if (current == null && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3)
			{
				current = this;

				if(this.enabledFx)
					SoundManager.Instance.GetFx().PlaySoundFX(this.onclickFXType);

				switch(this.buttonState)
				{
					case ButtonState.Selected:
                        if (!buttonExcutePushOnly)
                            this.PopButton();
						break;
					case ButtonState.Deselected:
						this.PushButton();
						break;
				}
				current = null;
			}
		}
	}

	protected override void OnPress(bool pressed)
	{
		if(this.isDraggable || this.isStrictButton)
		{
			return;
		}

		if (current == null && UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3)
		{
			current = this;

			// Acts only on release, and only when the touch last hit this button's own transform.
			if(!pressed && UICamera.currentTouch.last.transform == transform)
			{
				if(this.enabledFx)
					SoundManager.Instance.GetFx().PlaySoundFX(this.onclickFXType);

				switch(this.buttonState)
				{
					case ButtonState.Selected:
                        if (!buttonExcutePushOnly)
						    this.PopButton();
						break;
					case ButtonState.Deselected:
						this.PushButton();
						break;
				}
			}
			current = null;
		}
	}

	protected void OnDisable()
	{
		// Deselects without firing onClick, so a selected tab that gets disabled still raises
		// onDeselect.
		this.PopButtonInternal();

		Unregister(this);
	}

	/// <summary>
	/// Subclass hooks that run before the onSelect and onDeselect lists.
	/// </summary>
	protected virtual void SelectEvent()
	{
	}

	protected virtual void DeselectEvent()
	{
	}
}
