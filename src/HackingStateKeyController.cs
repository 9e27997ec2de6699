/*
 * Handles the choices panel. CheckState returns HACKING while that panel is open, otherwise
 * GAME_OVER in PASSCODE mode, otherwise BASIC. The two keys pass 1 and 2 to ExcuteSelect on
 * key-down.
 */
using UnityEngine;

public class HackingStateKeyController : BaseKeyController
{
	// return state
	public override IngameState CheckState()
	{
		if (Ingame_Panel<Ingame_Choices>.inst.IsOpened())
		{
			return IngameState.HACKING;
		}
		// Checked after the panel test, so an open choices panel wins even in PASSCODE mode.
		if (GlobalData.ModeStatus == GameMode.PASSCODE )
		{
			return IngameState.GAME_OVER;
		}
		else
		{
			return IngameState.BASIC;
		}
	}

	// Operation by state
	public override void EnterState() { }
	public override void ExitState() { }

	// navigate key set
	public HackingStateKeyController() : base()
	{
		DefAction(ArchActionCode.HACKING_USE_CODE,
			   (ArchInput input) =>
			   {
				   if (input.isKeyDown)
				   {
					   Ingame_Panel<Ingame_Choices>.inst.ExcuteSelect(1);
					   return false;
				   }
				   return true;
			   });

		DefAction(ArchActionCode.HACKING_CLOSE,
			   (ArchInput input) =>
			   {
				   if (input.isKeyDown)
				   {
					   Ingame_Panel<Ingame_Choices>.inst.ExcuteSelect(2);
					   return false;
				   }
				   return true;
			   });
	}
}
