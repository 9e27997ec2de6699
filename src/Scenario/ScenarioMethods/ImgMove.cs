/*
 * Sets the texture's depth, then moves it with DOTween over ms milliseconds to the target marker
 * plus x, with y subtracted as in Img. It finishes once that time has passed and does not block.
 */
using UnityEngine;
using DG.Tweening;
using Scenario;

namespace Scenario.ScenarioMethods {
	class ImgMove : ScenarioMethod {
		private float endTime;
		public ImgMove() {
		}
		public override string GetID() { return "imgMove"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			UITexture tex = UITexturePool.Instance.GetTexture(context.GetValue("id"));
			tex.depth = context.GetValue<int>("z"); // depth가 겹치는 경우 깜빡거린다
			float total = context.GetValue<float>("ms") * 0.001f;
			Vector3 mv3 = ScenarioManager.Instance.GetTargetPosition(context.GetValue("target"));
			tex.transform.DOLocalMove(new Vector3(mv3.x + context.GetValue<float>("x"), mv3.y - context.GetValue<float>("y"), 0), total);
			endTime = Time.time + total;
		}
		public override bool Update(JobContext context) {
			if(endTime <= Time.time) {
				return true;
			}
			return false;
		}
	}
}
