/*
 * Tweens the fog color over ms milliseconds. r, g and b are 0–255 integers divided by 255, so 128
 * becomes about 0.502, and alpha stays 1 through the three-argument Color. It does not block.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods {
	class FogColor : ScenarioMethod {
		private FogUI fogUI;
		private float endTime;
		public FogColor() {
			fogUI = GameUtil.Bind<FogUI>(ScenarioManager.Instance.transform, "Fog");
		}
		public override string GetID() { return "fogColor"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			float time = context.GetValue<float>("ms") * 0.001f;
			var r = context.GetValue<int>("r") / 255.0f;
			var g = context.GetValue<int>("g") / 255.0f;
			var b = context.GetValue<int>("b") / 255.0f;
			fogUI.FogColor(new Color(r, g, b), time);
			endTime = Time.time + time;
		}
		public override bool Update(JobContext context) {
			if(endTime <= Time.time)
				return true;
			return false;
		}
	}
}
