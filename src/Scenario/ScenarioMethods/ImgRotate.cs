/*
 * Rotates the texture to an absolute z angle of -r degrees over ms milliseconds, because
 * DOLocalRotate takes a target, not a step: r 90 ends at z -90 whatever the starting angle. It
 * does not block.
 */
using UnityEngine;
using DG.Tweening;
using Scenario;

namespace Scenario.ScenarioMethods {
	class ImgRotate : ScenarioMethod {
		private float endTime;
		public ImgRotate() {
		}
		public override string GetID() { return "imgRotate"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			UITexture tex = UITexturePool.Instance.GetTexture(context.GetValue("id"));
			int angle = context.GetValue<int>("r");
			float time = context.GetValue<float>("ms") * 0.001f;
			tex.transform.DOLocalRotate(new Vector3(0, 0, -angle), time);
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
