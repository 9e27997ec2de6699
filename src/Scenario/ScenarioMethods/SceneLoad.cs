using BlackSurvival.Model;

namespace Scenario.ScenarioMethods
{
	class SceneLoad : ScenarioMethod
	{
        public SceneLoad()
        {
        }
		
		// method id
		public override string GetID()
		{
			return "sceneLoad";
		}
		
		// blocking method flag
		protected override bool IsBlockMethod()
		{
			return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
			SceneName sceneName = (SceneName)System.Enum.Parse(typeof(SceneName), context.GetValue("scene"));
            string scenarioID = context.GetValue("scenarioID");
            if(scenarioID != null)
            {
                // 이전까지 플레이했던 시나리오들을 클리어 로그에 기록한다
                var before = ScenarioLoader.Instance.GetScenarioData();
                for(int i = 0; i < before.Count; ++i)
                {
                    Singleton<EventLogger>.inst.LogScenarioClear(before[i]);
                }

                // 기존의 시나리오를 모두 제거하고 새로운 시나리오를 로드한다
                ScenarioLoader.Instance.Clear();
                ScenarioLoader.Instance.AddScenario(GameDB.scenario.GetScenario(scenarioID));

                // 새로운 시나리오를 시작일지에 기록한다
                Singleton<EventLogger>.inst.LogScenarioStart(GameDB.scenario.GetScenario(scenarioID));
            }
            if( sceneName == SceneName.Ingame )
            {
                Ingame.InitScenario();
            }
            GlobalData.LoadScene(sceneName);
		}

		// call context for each frame
		public override bool Update(JobContext context)
		{
		    return true;
		}
	}
}
