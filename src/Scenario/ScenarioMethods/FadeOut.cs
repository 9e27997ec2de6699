/*
 * Drives the plain fade to 1, or for "eye" runs EyeFadeIn, over ms milliseconds. Once the time
 * passes, Update snaps both Fade(1, 0) and EyeFadeIn(0), so both layers finish in the same state
 * whichever type was chosen. It does not block.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods {
	class FadeOut : ScenarioMethod {
		private ScenarioUI.FadeUI fadeUI;
		private float endTime;
		public FadeOut() {
			fadeUI = GameUtil.Bind<ScenarioUI.FadeUI>(ScenarioManager.Instance.transform, "Fade");
		}
		public override string GetID() { return "fadeOut"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			float totalTime = context.GetValue<float>("ms") * 0.001f;
			switch(context.GetValue("type")) {
				case "eye":
					fadeUI.EyeFadeIn(totalTime);
					break;
				default:
					fadeUI.Fade(1, totalTime);
					break;
			}
			endTime = Time.time + totalTime;
		}
		public override bool Update(JobContext context) {
			if(endTime <= Time.time) {
				fadeUI.Fade(1, 0);
				fadeUI.EyeFadeIn(0);
				return true;
			}
			return false;
		}
	}
}
