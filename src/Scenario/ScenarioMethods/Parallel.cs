using BlackSurvival.Model;

namespace Scenario.ScenarioMethods
{
	class Parallel : ScenarioMethod
	{
        public Parallel()
        {
        }

		// method id
		public override string GetID()
		{
            return "parallel";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            JobQueue queue = new JobQueue(context.GetJobNode());
            queue.anonymous = true;
            MonoBehaviourInstance<ScenarioManager>.Instance.BindQueue(queue);
            context.SetObject(queue.GetHashCode().ToString(), queue);
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
		    return true;
		}
	}
}
