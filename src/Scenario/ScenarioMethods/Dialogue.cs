/*
 * Shows a dialogue line, moving the box only when both x and y are present and changing the face
 * only when face is given. It blocks until DialogueUI is Idle or null_. The UI is bound and
 * Init'ed only while the cached reference is null; Release clears the UI and drops the reference,
 * so the next Dialogue binds and Init's it again.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods {
	class Dialogue : ScenarioMethod {
		private static DialogueUI dialogueUI;
		public Dialogue() {
			if(dialogueUI == null) {
				dialogueUI = GameUtil.Bind<DialogueUI>(ScenarioManager.Instance.transform, "Dialogue");
				dialogueUI.Init();
			}
		}
		public override string GetID() { return "dialogue"; }
		protected override bool IsBlockMethod() { return true; }
		public override void Start(JobContext context) {
			if(context.GetValue("x") != null && context.GetValue("y") != null) {
				dialogueUI.SetPosition(new Vector2(context.GetValue<float>("x"), context.GetValue<float>("y")));
			}

			if(context.GetValue("face") != null) {
				dialogueUI.SetFace(context.GetValue("face"));
			}

			dialogueUI.SetDialogue(context.GetValue("name"), context.GetValue("text"));
		}
		public override bool Update(JobContext context) {
			if((dialogueUI.GetState() == DialogueUI.State.Idle || dialogueUI.GetState() == DialogueUI.State.null_) == true)
				return true;
			return false;
		}
		public override void Release() {
			if(dialogueUI != null) {
				dialogueUI.Clear();
				dialogueUI = null;
			}
		}
	}
}
