using BlackSurvival.Model;

namespace Scenario.ScenarioMethods
{
	class MethodLoader : ScenarioMethod
	{
        public MethodLoader()
        {
        }

		// method id
		public override string GetID()
		{
            return "methodLoader";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            var ns = context.GetValue("namespace");
            MonoBehaviourInstance<ScenarioManager>.Instance.AddMethodGroup("Scenario.ScenarioMethods." + ns);
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
		    return true;
		}
	}
}
