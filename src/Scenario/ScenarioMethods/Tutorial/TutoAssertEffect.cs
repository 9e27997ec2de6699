/*
 * Tutorial scenario step that switches the health warning of an AssertUI on or off. The first
 * construction loads the Assert prefab, instantiates it under the ScenarioManager and registers it
 * in the manager's managed list. The static fields then share that instance with every later
 * TutoAssertEffect. Start applies the type given in the context, Update returns true at once, and
 * Release hides and destroys the AssertUI's object.
 */
using UnityEngine;
using Scenario.ScenarioMethods;
using Scenario.ScenarioUI;

namespace Scenario.ScenarioMethods.Tutorial
{
	public class TutoAssertEffect : ScenarioMethod
	{
		static GameObject prefab;
		static AssertUI  assertUI;
		public TutoAssertEffect ()
		{
			if(prefab == null)
			{
				prefab = (GameObject)Object.Instantiate(Resources.Load("PoolPrefab/Scenario/Tutorial/Assert"));
				prefab.transform.parent = MonoBehaviourInstance<ScenarioManager>.Instance.transform;
				prefab.transform.localScale = Vector3.one;
				prefab.transform.localPosition = new Vector3(-640, 360, 0);
				// This name must match the path passed to GameUtil.Bind below.
				prefab.name = "Assert";
				
				assertUI = GameUtil.Bind<AssertUI>(MonoBehaviourInstance<ScenarioManager>.inst.transform, "Assert");
				assertUI = GameUtil.Bind<AssertUI>(MonoBehaviourInstance<ScenarioManager>.inst.transform, "Assert");
				// 관리함 
				MonoBehaviourInstance<ScenarioManager>.inst.managed.Add(prefab);
			}
		}

		public override string GetID()
		{
			return "tutoAssertEffect";
		}

		protected override bool IsBlockMethod()
		{
			return true;
		}

		public override void Start(JobContext context)
		{
			switch(context.GetValue("type"))
			{
			case "health":
				ArchLogger.DebugHighlight("assert : {0} enable : {1}", assertUI, context.GetValue("enable"));
				// Only the exact text "true" enables the warning; any other value, including a
				// missing one, disables it.
				assertUI.SetHealthAssert(context.GetValue("enable") == "true" ? true : false);
				break;
			default:
				ArchLogger.Error("[TutoAssertEffect] 적합하지 않은 타입 {0}", context.GetValue("type"));
				break;			
			}
		}

		public override bool Update(JobContext context)
		{
			return true;
		}

		public override void Release ()
		{
			assertUI.Hide();
			Object.Destroy(assertUI.gameObject);
		}

	}
}
