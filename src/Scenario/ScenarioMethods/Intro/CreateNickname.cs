/*
 * Blocking intro step. If the player has no nickname it opens the nickname popup and waits for
 * CreateNicknameUI to set nicknameFinish, then clears the flag; with a nickname it finishes at
 * once. The UI prefab is instantiated once under the manager and cached statically. Release
 * destroys it, and Unity's null check then makes the next constructor rebuild it. Its namespace is
 * not the one Init registers.
 */
using UnityEngine;
using Scenario;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods.Intro {
	class CreateNickname : ScenarioMethod {
		private bool isSkip;
		private static GameObject prefab;
		private static CreateNicknameUI createNicknameUI;
		public CreateNickname() {
			if(prefab == null) {
				prefab = Object.Instantiate(Resources.Load("PoolPrefab/Scenario/Intro/CreateNicknameUI")) as GameObject;
				prefab.transform.parent = ScenarioManager.Instance.transform;
				prefab.transform.localScale = Vector3.one;
				prefab.name = "CreateNicknameUI";
				createNicknameUI = GameUtil.Bind<CreateNicknameUI>(ScenarioManager.Instance.transform, "CreateNicknameUI");
			}
		}

		public override string GetID() { return "createNickname"; }
		protected override bool IsBlockMethod() { return true; }
		public override void Start(JobContext context) {
			if(string.IsNullOrEmpty(Lobby.inst.user.PlayUser.nickname) == true) {
				createNicknameUI.OnClickShowNickNamePopUp();
			}
			else {
				isSkip = true;
			}
		}
		public override bool Update(JobContext context) {
			if(isSkip == true)
				return true;

			if(createNicknameUI.nicknameFinish == true) {
				createNicknameUI.nicknameFinish = false;
				return true;
			}
			return false;
		}
		public override void Release() {
			Object.Destroy(prefab);
		}
	}
}
