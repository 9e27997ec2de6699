/*
 * If the switch named by "switch" is "true", runs this job's child node as a new queue bound to
 * the manager, and blocks until that queue is empty and idle. Otherwise it finishes at once, so
 * the parent queue waits only for a branch it starts.
 */
namespace Scenario.ScenarioMethods {
	class Condition : ScenarioMethod {
		JobQueue queue;
		public Condition() {
		}
		public override string GetID() { return "condition"; }
		protected override bool IsBlockMethod() { return true; }
		public override void Start(JobContext context) {
			string switchID = context.GetValue("switch");
			string value = ScenarioManager.Instance.GetSwitch(switchID);
			if(value == "true") {
				queue = new JobQueue(context.GetJobNode());
				ScenarioManager.Instance.BindQueue(queue);
			}
		}
		public override bool Update(JobContext context) {
			if(queue == null || (queue.Count == 0 && queue.ActiveCount == 0)) {
				return true;
			}
			return false;
		}
	}
}
