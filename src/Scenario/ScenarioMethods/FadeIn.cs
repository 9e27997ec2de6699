/*
 * Drives the plain fade to 0 and the eye fade through EyeFadeOut over ms milliseconds (500 gives
 * 0.5 s), then finishes once that time passes. For "eye" the eye layer animates and the plain fade
 * snaps at once; every other type does the reverse. It does not block.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods {
	class FadeIn : ScenarioMethod {
		ScenarioUI.FadeUI fadeUI;
		float endTime;
		public FadeIn() {
			fadeUI = GameUtil.Bind<ScenarioUI.FadeUI>(ScenarioManager.Instance.transform, "Fade");
		}
		public override string GetID() { return "fadeIn"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			float totalTime = context.GetValue<float>("ms") * 0.001f;
			switch(context.GetValue("type")) {
				case "eye":
					fadeUI.EyeFadeOut(totalTime);
					fadeUI.Fade(0, 0);
					break;
				default:
					fadeUI.Fade(0, totalTime);
					fadeUI.EyeFadeOut(0);
					break;
			}
			endTime = Time.time + totalTime;
		}
		public override bool Update(JobContext context) {
			if(endTime <= Time.time)
				return true;
			return false;
		}
	}
}
