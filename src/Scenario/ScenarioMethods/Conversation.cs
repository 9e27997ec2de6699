/*
 * Shows a name and a text line in the shared ConversationUI and blocks until the UI state is Idle
 * or null_. Release closes the box, but the cached UI reference stays for later instances.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods {
	class Conversation : ScenarioMethod {
		private static ConversationUI conversationUI;
		public Conversation() {
			if(conversationUI == null) {
				conversationUI = GameUtil.Bind<ConversationUI>(ScenarioManager.Instance.transform, "Conversation");
			}
		}
		public override string GetID() { return "conversation"; }
		protected override bool IsBlockMethod() { return true; }
		public override void Start(JobContext context) {
			conversationUI.SetConversation(context.GetValue("name"), context.GetValue("text"));
		}
		public override bool Update(JobContext context) {
			if((conversationUI.GetState() == ConversationUI.State.Idle || conversationUI.GetState() == ConversationUI.State.null_) == true)
				return true;
			return false;
		}
		public override void Release() {
			if(conversationUI != null) {
				conversationUI.Close();
			}
		}
	}
}
