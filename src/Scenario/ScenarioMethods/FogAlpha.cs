/*
 * Tweens the fog alpha to a over ms milliseconds and reports done once Time.time reaches the end;
 * it does not block.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods {
	class FogAlpha : ScenarioMethod {
		private FogUI fogUI;
		private float endTime;
		public FogAlpha() {
			fogUI = GameUtil.Bind<FogUI>(ScenarioManager.Instance.transform, "Fog");
		}
		public override string GetID() { return "fogAlpha"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			float time = context.GetValue<float>("ms") * 0.001f;
			fogUI.FogAlpha(context.GetValue<float>("a"), time);
			endTime = Time.time + time;
		}
		public override bool Update(JobContext context) {
			if(endTime <= Time.time)
				return true;
			return false;
		}
	}
}
