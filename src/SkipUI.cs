/*
 * Tracks a single skip request. The panel's alpha marks whether a skip is offered, and a click
 * asks for confirmation in a two-button popup. Confirming sets a flag that callers read through
 * GetSkipFlag until Reset clears the flag, the description and the alpha.
 */
using UnityEngine;

public class SkipUI : MonoBehaviourInstance<SkipUI>
{
	private UIPanel panel;
	private bool skipFlag = false;

	[HideInInspector]
	public string desc = string.Empty;

	protected override void _Awake()
	{
		panel = GetComponent<UIPanel>();
		panel.alpha = 0;
	}

	public void SetAlpha(float alpha)
	{
		panel.alpha = alpha;
	}

	public bool IsSkipable()
	{
		// Skipping is offered only while the panel is visible and no skip has been confirmed, so
		// clicks after confirming do nothing.
		return panel.alpha > 0 && skipFlag == false;
	}

	public void OnClick()
	{
		if (IsSkipable() == false)
		{
			return;
		}

		PopUpControl.inst.CustomSimplePopup(
			ButtonCountType.TWO,
			BlackSurvival.Model.PopupTitleType.DEFAULT,
			LocalizationDB.Dynamic("알림"),
			desc,
			"예", "아니오",
			DoSkip,
			null
		);
	}

	public void DoSkip()
	{
		skipFlag = true;
	}

	public bool GetSkipFlag()
	{
		return skipFlag;
	}

	public void Reset()
	{
		skipFlag = false;
		desc = string.Empty;
		SetAlpha(0f);
	}
}
