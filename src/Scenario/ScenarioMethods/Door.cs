/*
 * Plays the door animation named by type over ms and optionally relabels it, without blocking. The
 * label goes through the static inst and the animation through a freshly bound instance; both come
 * from Ingame_Door under the manager's parent, which Awake ensures exists.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;
namespace Scenario.ScenarioMethods {
	class Door : ScenarioMethod {//시나리오에서 입구, 출구 문 열고 닫기.
		private float endTime;
		private DoorAnimationManager doorAnimation;
		public Door() {
			doorAnimation = GameUtil.Bind<DoorAnimationManager>(ScenarioManager.Instance.transform.parent,"Ingame_Door");
		}
		public override string GetID() { return "door"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			
			var text = context.GetValue<string>("text");
			if(!string.IsNullOrEmpty(text)) {
				DoorAnimationManager.inst.ChangeLabel(text);
			}
			doorAnimation.PlayAnimation(context.GetValue("type"), context.GetValue<float>("ms"));
		}
		public override bool Update(JobContext context) {
			return true;
		}
	}
}
