/*
 * Plays background music from a src like "Map_<name>", where the part after the first underscore
 * must name a SoundBGMType member or Enum.Parse throws. Other prefixes log an error, and a src
 * without an underscore does nothing.
 */
using UnityEngine;
using System;
using Scenario;

namespace Scenario.ScenarioMethods {
	class Bgm : ScenarioMethod {
		public Bgm() {
		}
		public override string GetID() { return "bgm"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			var src = context.GetValue("src");
			var cmd = src.Split('_');
			if(cmd.Length >= 2) {
				switch(cmd[0]) {
					case "Map":
						SoundManager.Instance.GetFx().PlaySoundBGM((SoundBGMType)Enum.Parse(typeof(SoundBGMType), cmd[1]));
						break;
					default:
						ArchLogger.Error("[ScenarioMethod.Bgm] Src 파라미터에 문제가 있습니다.");
						break;
				}
			}
		}
		public override bool Update(JobContext context) {
			return true;
		}
	}
}
