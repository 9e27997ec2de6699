using BlackSurvival.Model;

namespace Scenario.ScenarioMethods
{
	class Sync : ScenarioMethod
	{
        public Sync()
        {
        }

		// method id
		public override string GetID()
		{
            return "sync";
		}
	
		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return true;
		}
			
		// to create and setup your context 
		public override void Start(JobContext context)
		{
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
		    return true;
		}
	}
}
