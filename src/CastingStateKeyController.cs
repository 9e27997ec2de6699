/*
 * Keeps the casting state while PanelSkillCasting is open and otherwise returns BASIC. The cancel
 * key, on key-down, plays a sound and hides that panel.
 */
using UnityEngine;

class CastingStateKeyController : BaseKeyController
{
	// return state
	public override IngameState CheckState()
	{
		if (Ingame_Panel<PanelSkillCasting>.inst.IsOpened())
		{
			return IngameState.CASTRING;
		}
		else
		{
			return IngameState.BASIC;
		}
	}

	// navigate key set
	public CastingStateKeyController() : base()
	{
		DefAction(ArchActionCode.CASTRING_CANCLE, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				Ingame_Panel<PanelSkillCasting>.inst.Hide();
				return false;
			}
			return true;
		});
	}
}
