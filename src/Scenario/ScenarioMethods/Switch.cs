using BlackSurvival.Model;

namespace Scenario.ScenarioMethods
{
	class Switch : ScenarioMethod
	{
        public Switch()
        {
        }

		// method id
		public override string GetID()
		{
            return "switch";
		}
	
		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return true;
		}
			
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            MonoBehaviourInstance<ScenarioManager>.Instance.SetSwitch(context.GetValue("id"), context.GetValue("value"));
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
		    return true;
		}
	}
}
