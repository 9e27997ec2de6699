/*
 * Ends play: it sets the mode to PLAYEND, closes ingame panels, and shows the win or lose result
 * with its effect. Any other result value logs and returns after the mode change and the panel
 * close have already run. It keeps the base Update, so it completes on its first tick.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods {
	// 시나리오 종료 후 승리, 패배 UI 팝업
	class GameResult : ScenarioMethod {
		public GameResult() {
		}
		public override string GetID() { return "gameResult"; }
		protected override bool IsBlockMethod() { return true; }
		public override void Start(JobContext context) {
			GlobalData.ModeStatus = GameMode.PLAYEND;

			Singleton<IngamePanelManager>.inst.closeAll();

			switch(context.GetValue("result")) {
				case "win":
					Ingame_Panel<Ingame_Result>.inst.SetResultSenario(true, false, null);
					Ingame_Panel<GameWinEffect>.inst.GameWin();
					break;
				case "lose":
					Ingame_Panel<Ingame_Result>.inst.SetResultSenario(false, false, null);
					Ingame_Panel<GameOverEffect>.inst.GameLose();
					break;
				default:
					ArchLogger.Error("[GameResult] 적합하지 않은 result");
					return;
			}
		}
	}
}
