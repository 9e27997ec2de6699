/*
 * Blocking command that releases every pooled texture and finishes on its first Update.
 */
namespace Scenario.ScenarioMethods {
	class End : ScenarioMethod {
		public End() {
		}
		public override string GetID() { return "end"; }
		protected override bool IsBlockMethod() { return true; }
		public override void Start(JobContext context) {
			UITexturePool.Instance.ReleaseAllTexture();
		}
		public override bool Update(JobContext context) {
			return true;
		}
	}
}
