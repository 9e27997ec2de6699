/*
 * Looks up one scenario by the "id" value and passes it as a one-item list to the manager's
 * ReloadScenarios in Start.
 */
using BlackSurvival.Model;
using System.Collections.Generic;

namespace Scenario.ScenarioMethods
{
	class ScenarioLoad : ScenarioMethod
	{
        public ScenarioLoad()
        {
        }
		
		// method id
		public override string GetID()
		{
			return "scenarioLoad";
		}
		
		// blocking method flag
		protected override bool IsBlockMethod()
		{
			return true;
		}

		// to create and setup your context 
		public override void Start(JobContext context)
		{
            var newScenarios = new List<ScenarioInfo>();
            newScenarios.Add(GameDB.scenario.GetScenario(context.GetValue("id")));
            MonoBehaviourInstance<ScenarioManager>.inst.ReloadScenarios(newScenarios);
		}
	}
}
