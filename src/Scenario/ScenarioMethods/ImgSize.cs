/*
 * Resizes the pooled texture from its current size toward a target: when absolute is not "true",
 * width and height are percentages of the source texture, so a 400-pixel texture with width 50
 * gives 200; otherwise they are used as given. Each frame it lerps by the fraction of ms elapsed
 * since Start, and finishes at the target size when ms has passed.
 */
using UnityEngine;
using Scenario;

namespace Scenario.ScenarioMethods {
	class ImgSize : ScenarioMethod {
		private float oriWidth, oriHeight;
		private float width, height;
		private float startTime;
		private float endTime;
		public ImgSize() {
		}
		public override string GetID() { return "imgSize"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			UITexture tex = UITexturePool.Instance.GetTexture(context.GetValue("id"));
			float time = context.GetValue<float>("ms") * 0.001f;
			oriWidth = tex.width;
			oriHeight = tex.height;
			if(context.GetValue("absolute") != "true") {
				width = (tex.mainTexture.width * context.GetValue<int>("width") / 100);
				height = (tex.mainTexture.height * context.GetValue<int>("height") / 100);
			} else {
				width = context.GetValue<int>("width");
				height = context.GetValue<int>("height");
			}

			startTime = Time.time;
			endTime = Time.time + time;
		}
		public override bool Update(JobContext context) {
			if(endTime <= Time.time) {
				UITexturePool.Instance.GetTexture(context.GetValue("id")).SetDimensions((int)width, (int)height);
				return true;
			}

			float delta = (Time.time - startTime) / (endTime - startTime);
			UITexture tex = UITexturePool.Instance.GetTexture(context.GetValue("id"));
			tex.SetDimensions((int)Mathf.Lerp(oriWidth, width, delta), (int)Mathf.Lerp(oriHeight, height, delta));
			return false;
		}
	}
}
