/*
 * Stops background music at once; it does not block and finishes on its first Update.
 */
namespace Scenario.ScenarioMethods {
	class BgmOff : ScenarioMethod {
		public BgmOff() {
		}
		public override string GetID() { return "bgmOff"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			SoundManager.Instance.GetFx().StopSoundBGM();
		}
		public override bool Update(JobContext context) {
			return true;
		}
	}
}
