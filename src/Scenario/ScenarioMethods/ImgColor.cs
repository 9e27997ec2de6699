/*
 * Tweens the pooled texture's color over ms milliseconds. r, g and b are 0–255 integers scaled to
 * 0–1, so 255, 128, 0 gives roughly (1, 0.502, 0). It does not block and finishes when the time is
 * up.
 */
using UnityEngine;
using Scenario;

namespace Scenario.ScenarioMethods {
	class ImgColor : ScenarioMethod {
		private float endTime;
		public ImgColor() {
		}
		public override string GetID() { return "imgColor"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			UITexture tex = UITexturePool.Instance.GetTexture(context.GetValue("id"));
			float time = context.GetValue<float>("ms") * 0.001f;
			float r = context.GetValue<int>("r") / 255.0f;
			float g = context.GetValue<int>("g") / 255.0f;
			float b = context.GetValue<int>("b") / 255.0f;
			Color color = new Color(r, g, b);
			EffectControl.Play_Color(tex.gameObject, time, color);
			endTime = Time.time + time;
		}
		public override bool Update(JobContext context) {
			if(endTime <= Time.time) {
				return true;
			}
			return false;
		}
	}
}
