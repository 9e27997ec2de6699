// Stand-in for NGUI's UIInput: keeps the typed value, shows it in its label (the label's first text while empty) and fires onChange and onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType
	{
		Default,
		NumberPad,
	}

	public KeyboardType keyboardType = KeyboardType.Default;
	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private string mValue = "";
	private string mDefaultText = "";
	private bool mDoInit = true;

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			Init();
			if (mValue == v)
				return;
			mValue = v;
			if (label != null)
				label.text = mValue.Length > 0 ? mValue : mDefaultText;
			EventDelegate.Execute(onChange);
		}
	}

	private void Init()
	{
		if (mDoInit && label != null)
		{
			mDoInit = false;
			mDefaultText = label.text;
		}
	}

	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}
