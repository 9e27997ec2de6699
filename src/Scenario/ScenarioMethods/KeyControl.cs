using BlackSurvival.Model;


namespace Scenario.ScenarioMethods
{
	class KeyControl : ScenarioMethod
	{
        public KeyControl()
        {
        }

		// method id
		public override string GetID()
		{
            return "keyControl";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return false;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            // key 속성값으로 어떤 키를 조작하는지 알려준다.
            // enable 속성값으로 키 조작을 활성화 또는 해제할 것인지 알려준다.
			string key = context.GetValue("key");
			string enable = context.GetValue("enable");

			switch( key ) 
			{
				case KEYTYPE_BACK_BTN:
                    // BackKeyControl 의 ignoreBackKey값으로 Android 시스템버튼을 무시할지 설정할 수 있다.
                    // Android 의 시스템버튼인 Back 버튼으로 게임이 종료되는 것을 막는다. Back 버튼으로 종료되면 저장되지 않기 때문이다.
					MonoBehaviourInstance<BackKeyControl>.inst.ignoreBackKey = (enable == "true")? false : true;
					break;
				default:
					ArchLogger.Error("[IngameUIContext] 적합하지 않은 key : {0}", context.GetValue("key"));
					break;
			}
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
			// 일회성으로 조작하면 다른 시나리오에 영향을 주지 않고 쉽게 조작이 가능해서
			// 반마다 실행해서 조작하도록 한다
			return true;
		}

		// 버튼을 입력으로 받는 값 키 종류들이다
		const string KEYTYPE_BACK_BTN			= "back";
    }
}
