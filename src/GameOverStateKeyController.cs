/*
 * Shows the win/lose overlay hints and chooses between the result and game-over states. On each
 * call, CheckState makes the overlay panel opaque while either end button is active and hides the
 * label for the other outcome; otherwise it makes the panel transparent. It then returns RESULT
 * once the result panel's alpha is above 0.1, and GAME_OVER otherwise. The confirm key calls the
 * end handler of GameOverEffect.
 */
using UnityEngine;


class GameOverStateKeyController : BaseKeyController
{
	/// <summary>
	/// Looked up during construction, so Ingame_Result must exist by then.
	/// </summary>
	UIPanel gameResult = Ingame_Panel<Ingame_Result>.inst.GetComponent<UIPanel>();
	// ----------------------------------
	GameObject buttonWin;
	GameObject buttonLose;
	GameObject labelWin;
	GameObject labelLose;
	UIPanel panel;

	//------------------------------------------------------

	// return state
	public override IngameState CheckState()
	{
		if (buttonWin.activeSelf || buttonLose.activeSelf)
		{
			panel.alpha = 1;
			if (buttonWin.activeSelf)
			{
				labelLose.SetActive(false);
			}
			if (buttonLose.activeSelf)
			{
				labelWin.SetActive(false);
			}
		}
		else
		{
			panel.alpha = 0;
		}

		if (gameResult.alpha > .1f)
		{
			return IngameState.RESULT;
		}
		else
		{
			return IngameState.GAME_OVER;
		}
	}

	// navigate key set
	public GameOverStateKeyController() : base()
	{
		// Child objects are found by name once, and the cached references are read on every
		// CheckState call.
		buttonWin = Ingame_Panel<GameWinEffect>.inst.transform.Find("Btn_Result").gameObject;
		buttonLose = Ingame_Panel<GameOverEffect>.inst.transform.Find("Btn_Confirm").gameObject;

		labelWin = CommandOverlay.Instance.GetLabel("result_win").gameObject;
		labelLose = CommandOverlay.Instance.GetLabel("result_lose").gameObject;
		panel = CommandOverlay.Instance.GetPanel("OverlayWinLosePanel");
		DefAction(ArchActionCode.GAMEOVER_CONFIRM, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				Ingame_Panel<GameOverEffect>.inst.OnClickEnd();
				return false;
			}
			return true;
		});
	}
}
