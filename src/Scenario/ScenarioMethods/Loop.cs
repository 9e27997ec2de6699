/*
 * Repeats a job node for as long as a named switch stays "true". Start reads the switch, sets it
 * to "true" the first time it is seen, and then binds a new queue for this node to the manager.
 */
using BlackSurvival.Model;

namespace Scenario.ScenarioMethods
{
	class Loop : ScenarioMethod
	{
        string switchKey;

        public Loop()
        {
        }

		// method id
		public override string GetID()
		{
            return "loop";
		}
	
		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return true;
		}
			
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            switchKey = context.GetValue("switch");

            var currentLoop = MonoBehaviourInstance<ScenarioManager>.Instance.GetSwitch(switchKey);
            if (currentLoop == null)
            {
                MonoBehaviourInstance<ScenarioManager>.Instance.SetSwitch(switchKey, "true");
            }
            // A switch that is already "false" ends the loop without binding a queue.
            if (currentLoop == "false")
            {
                return;
            }

            var queue = new JobQueue(context.GetJobNode());
            // The node is added to its own queue only while the switch reads "true".
            if(MonoBehaviourInstance<ScenarioManager>.Instance.GetSwitch(switchKey).Equals("true"))
            {
                queue.Enqueue(context.GetJobNode());
            }

            MonoBehaviourInstance<ScenarioManager>.Instance.BindQueue(queue);
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
		    return true;
		}
	}
}
