/*
 * Thin facade that forwards tooltip, skill-casting, hacking, loading and character-info requests
 * to the matching panel singletons. Hacking uses a fixed total time and warning time. Its night
 * flag and message key come from the current game state, and it also receives the player's current
 * field type.
 */
using System;
using UnityEngine;

public class IngameUIManager : MonoBehaviourInstance<IngameUIManager>
{
	const float HACKING_TIME = 10f;
	const float HACKING_WARNING_TIME = 5f;

	public PanelHacking panelHacking
	{
		get { return Ingame_Panel<PanelHacking>.inst; }
	}

	public PanelTooltip panelTooltip
	{
		get { return Ingame_Panel<PanelTooltip>.inst; }
	}

	public void ShowTooltip(string desc, Vector2 position, float duration, PanelTooltip.ArrowDirection arrowDirection = PanelTooltip.ArrowDirection.NONE, Action buttonEvent = null)
	{
		panelTooltip.ShowTooltip(position, desc, duration, arrowDirection, buttonEvent);
	}

	public void HideTooltip()
	{
		panelTooltip.Hide();
	}

	public void ShowCastingUI(float duration, string icon, string text, Action endCallback)
	{
		Ingame_Panel<PanelSkillCasting>.inst.StartProgress(duration, icon, text, endCallback);
	}

	public void HideCastingUI()
	{
		Ingame_Panel<PanelSkillCasting>.inst.close();
	}

	public void ShowHackingUI(Action endCallback)
	{
		bool isNight = Ingame.inst.game.IsNight;
		// The same night flag both goes to the panel and chooses the message key.
		panelHacking.StartProgress(HACKING_TIME, HACKING_WARNING_TIME, isNight, isNight ? "HackMsg2" : "HackMsg1", Ingame.inst.player.currentFieldType, endCallback);
	}

	public void HideHackingUI(bool isShowActionLog)
	{
		panelHacking.CancelHacking(isShowActionLog);
	}

	public void OpenLoading()
	{
		Ingame_Panel<IngameLoading>.inst.open();
	}

	public void CloseLoading()
	{
		Ingame_Panel<IngameLoading>.inst.close();
	}

	public void OpenCharInfo()
	{
		Ingame_Panel<Ingame_CharInfo>.inst.openPopup();
	}

	public void CloseCharInfo()
	{
		Ingame_Panel<Ingame_CharInfo>.inst.close();
	}
}
