/*
 * Places the pooled UITexture named by id. It loads a picture chosen by the src prefix, positions
 * it at a target marker offset by x and y, sets depth and size, and fades alpha from 0 to a over
 * ms milliseconds. The "Screen" prefix instead captures the screen into the texture and finishes
 * on the next Update. It does not block, and it completes when the fade time has passed.
 */
using UnityEngine;
using System.Collections.Generic;
using Scenario;

namespace Scenario.ScenarioMethods {
	class Img : ScenarioMethod {
		/// <summary>
		/// Capture size is set to the screen size only when this object is constructed.
		/// </summary>
		private ScreenCapture screenCapture;
		private float endTime;
		private Transform nadja1;
		private Transform nadja2;
		private Transform background;
		// background view point; character View point
		private static Dictionary<string, int> ccv;

		public Img() {
			screenCapture = GameUtil.Bind<ScreenCapture>(ScenarioManager.Instance.transform, "ImgPool");

			screenCapture.width = Screen.width;
			screenCapture.height = Screen.height;
		}
		public override string GetID() { return "img"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			UITexture tex = UITexturePool.Instance.GetTexture(context.GetValue("id"));
			// A src with fewer than two parts skips loading, so the texture keeps its current
			// image but is still positioned and faded.
			var cmd = context.GetValue("src").Split('_');
			if(cmd.Length >= 2) {
				switch(cmd[0]) {
					case "CharFull":
						tex.mainTexture = AssetBundleManager.Instance.LoadFrom<Texture2D>("Character", string.Format("CharFull_{0}", cmd[1].PadLeft(5, '0')));
						tex.material = null;
						break;
					case "MobFull":
						tex.mainTexture = AssetBundleManager.Instance.LoadFrom<Texture2D>("Monster", string.Format("MobFull_{0}", cmd[1].PadLeft(3, '0')));
						tex.material = null;
						break;
					case "Background":
						tex.mainTexture = AssetBundleManager.Instance.LoadFrom<Texture2D>("Background", cmd[1]);
						tex.material = null;
						break;
					case "Scenario":
						tex.mainTexture = AssetBundleManager.Instance.LoadFrom<Texture2D>("CutScene", string.Format("Scenario_Cut_{0}", cmd[2].PadLeft(4, '0')));
						tex.material = null;
						break;
					case "Resource":
						tex.mainTexture = Resources.Load("Character/Resource_" + cmd[1]) as Texture2D;
						tex.material = null;
						break;
					case "ResourceMat":
						tex.mainTexture = Resources.Load("AnnounceResource/" + cmd[1]) as Texture2D;
						tex.material = null;
						break;
					case "Logo":
						tex.mainTexture = Resources.Load("Icon/BlackSurvival_Logo_" + cmd[1]) as Texture2D;
						tex.material = null;
						break;
					case "Screen":
						screenCapture.Capture(tex);
						tex.alpha = context.GetValue<float>("a");
						tex.depth = context.GetValue<int>("z");
						tex.color = new Color(1, 1, 1, tex.alpha);
						Vector3 tempV3 = ScenarioManager.Instance.GetTargetPosition(context.GetValue("target"));
						// x is added to and y subtracted from the target position: target (100,
						// 50) with x 10 and y 20 gives (110, 30).
						tex.transform.localPosition = new Vector3(tempV3.x + context.GetValue<float>("x"), tempV3.y - context.GetValue<float>("y"));
						// Finishes on the next Update, with no fade and no resizing.
						endTime = Time.time;
						return;
				}
			}

			Vector3 pos = ScenarioManager.Instance.GetTargetPosition(context.GetValue("target"));
			tex.transform.localPosition = new Vector3(pos.x + context.GetValue<float>("x"), pos.y - context.GetValue<float>("y"));
			tex.depth = context.GetValue<int>("z");
			// absolute "true" uses width and height as pixels; otherwise they are percentages of
			// the source texture, with the multiplication done first in integer math: a 512-wide
			// texture with width 50 gives 256.
			if(context.GetValue("absolute") == "true") {
				tex.SetDimensions(context.GetValue<int>("width"), context.GetValue<int>("height"));
			}
			else {
				// Without a loaded texture the size is left unchanged.
				if(tex.mainTexture != null) {
					tex.SetDimensions((tex.mainTexture.width * context.GetValue<int>("width") / 100),
						tex.mainTexture.height * context.GetValue<int>("height") / 100);
				}
			}


			// Alpha starts at 0 so the tween below fades it in up to a.
			tex.alpha = 0;
			float time = context.GetValue<float>("ms") * 0.001f;
			tex.color = new Color(1, 1, 1, 0);
			EffectControl.Play_Alpha(tex.gameObject, time, context.GetValue<float>("a"));
			endTime = Time.time + time;
		}
		public override bool Update(JobContext context) {
			if(endTime <= Time.time) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Release clears every pooled texture, not only this id.
		/// </summary>
		public override void Release() {
			UITexturePool.Instance.ReleaseAllTexture();
		}
	}
}
