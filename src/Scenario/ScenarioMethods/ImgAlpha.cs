/*
 * Tweens the pooled texture's alpha to a over ms milliseconds through EffectControl and finishes
 * once that time passes; it does not block.
 */
using UnityEngine;
using Scenario;

namespace Scenario.ScenarioMethods {
	class ImgAlpha : ScenarioMethod {
		private float endTime;
		public ImgAlpha() {
		}
		public override string GetID() { return "imgAlpha"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			UITexture tex = UITexturePool.Instance.GetTexture(context.GetValue("id"));
			float time = context.GetValue<float>("ms") * 0.001f;
			EffectControl.Play_Alpha(tex.gameObject, time, context.GetValue<float>("a"));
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
