/*
 * Shows up to three options from the id1–id3 and text1–text3 values, placing each one in a fixed
 * slot, and blocks until ChoiceUI reports a nonzero result. The 1-based result picks the matching
 * id, whose switch is set to "true" for a later condition command. ChoiceUI is bound once and
 * shared across instances.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods {
	// Conditional반복을 위해 block으로 지정.	
	class Choice : ScenarioMethod {
		private static ChoiceUI choiceUI;
		public Choice() {
			if(choiceUI == null) {
				choiceUI = GameUtil.Bind<ChoiceUI>(ScenarioManager.Instance.transform, "Choices");
			}
		}
		public override string GetID() { return "choice"; }
		protected override bool IsBlockMethod() { return true; }
		public override void Start(JobContext context) {
			int count = 0;
			if(context.IsContainsValue("id1")) {
				choiceUI.SetText(context.GetValue("text1"), 0);
				count++;
			}
			if(context.IsContainsValue("id2")) {
				choiceUI.SetText(context.GetValue("text2"), 1);
				count++;
			}
			if(context.IsContainsValue("id3")) {
				choiceUI.SetText(context.GetValue("text3"), 2);
				count++;
			}
			choiceUI.Show(count);
		}
		public override bool Update(JobContext context) {
			if(choiceUI.result != 0) {
				ScenarioManager.Instance.SetSwitch(context.GetValue("id" + choiceUI.result), "true");
				return true;
			}
			return false;
		}
		public override void Release() {
			if(choiceUI != null) {
				choiceUI.Close();
			}
		}
	}
}
