/*
 * Drives a tutorial explanation box for scenario scripts. The first construction instantiates a
 * shared UI object under the scenario manager. Start then routes on the context's "type" value to
 * show or hide the box, place text at a target, set the pivot or change the UI state.
 * GetTargetPosition turns a named anchor under "ObjectPosition/" into a local position.
 */
using UnityEngine;
using Scenario.ScenarioUI;
using System.Text;
using System;

namespace Scenario.ScenarioMethods.Tutorial{
	class Explain : ScenarioMethod{
		
		static GameObject prefab;
		public static ScenarioUI.ExplainUI explainUI;
		StringBuilder sb = new StringBuilder();
		
		public Explain(){
			// prefab and explainUI are static, so only the first instance creates the object and
			// later instances reuse it. Once the object is destroyed, Unity's overloaded null
			// check reads it as null, so the next construction rebuilds it.
			if(prefab == null){
				prefab = GameObject.Instantiate(Resources.Load("PoolPrefab/Scenario/Tutorial/Explain")) as GameObject;
				prefab.transform.parent = ScenarioManager.Instance.transform;
				prefab.transform.localScale = Vector3.one;
				prefab.name = "Explain";
				// Bind finds the child by the name set just above, so the two names have to match.
				explainUI = MonoBehaviourInstance<ScenarioManager>.inst.transform.Bind<ScenarioUI.ExplainUI>("Explain");
				MonoBehaviourInstance<ScenarioManager>.inst.managed.Add(prefab);
			}
		}
		public override string GetID ()
		{
			return "explain";
		}
		protected override bool IsBlockMethod ()
		{
			return false;
		}
		public override void Start (JobContext context)
		{
			switch (context.GetValue ("type")) {
			case "show":
				explainUI.Show ();
				break;
			case "hide":
				explainUI.Hide ();
				break;
			case "setText":
				Vector2 targetPos = ScenarioManager.Instance.GetTargetPosition(context.GetValue ("target"));
				explainUI.SetText (context.GetValue ("text"), new Vector2(targetPos.x, targetPos.y));
				break;
			case "pivot":
				// Enum.Parse is case-sensitive here and throws on any name outside UIWidget.Pivot;
				// the "ui" case does the same with ExplainUI.UIState.
				explainUI.SetPivot ((UIWidget.Pivot)Enum.Parse (typeof(UIWidget.Pivot), context.GetValue ("pivot")));
				break;
			case "ui":
				explainUI.SetUIState ((ExplainUI.UIState)Enum.Parse (typeof(ExplainUI.UIState), context.GetValue ("state")));
				break;
			default:
				break;
			}
		}

		public override bool Update (JobContext context)
		{
			return true;
		}

		public override void Release ()
		{
			GameObject.Destroy (prefab);
		}

        public Vector2 GetTargetPosition(string targetName)
        {
            // Setting Length to zero reuses one builder; for example, target "Start" gives the
            // path "ObjectPosition/Start".
            sb.Length = 0;
            sb.Append("ObjectPosition/");
            sb.Append(targetName);
            Transform t = MonoBehaviourInstance<ScenarioManager>.Instance.transform.Bind<Transform>(sb.ToString());
            // A missing anchor is logged and yields Vector2.zero, so the caller gets the origin
            // and no exception.
            if (t == null)
            {
                ArchLogger.Error("[Cursor.GetTargetPosition] target is null");
                return Vector2.zero;
            }
            return t.localPosition;
        }
	}
}
