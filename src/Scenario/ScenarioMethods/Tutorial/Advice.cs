/*
 * Shows a tutorial advice bubble and blocks until the bubble reports it is finished. Each Start
 * creates a fresh bubble under the scenario manager and sets it up from the context. Update
 * destroys the bubble once it is done, and Release hides and destroys it.
 */
using BlackSurvival.Model;
using UnityEngine;

namespace Scenario.ScenarioMethods.Tutorial
{
	public class Advice : ScenarioMethod 
	{
        ScenarioUI.AdviceUI adviceUI;

        public Advice()
        {
        }

        // method id
        public override string GetID()
        {
			return "advice";
        }

        // blocking method flag
        protected override bool IsBlockMethod()
        {
			return true;
        }

        // to create and setup your context 
		public override void Start(JobContext context)
		{
            var go = (GameObject)Object.Instantiate(Resources.Load("PoolPrefab/Scenario/Tutorial/Advice"));
            go.transform.parent = MonoBehaviourInstance<ScenarioManager>.Instance.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.name = "Advice";

            adviceUI = go.GetComponent<ScenarioUI.AdviceUI>();
            // Arguments are the text, the screen position the manager resolves for "target", "ms"
            // in seconds (1500 gives 1.5), pivot and trigger parsed from their names, which must
            // match enum members or Enum.Parse throws, and offset.
            adviceUI.SetAdviceUI(
                context.GetValue("text"),
                MonoBehaviourInstance<ScenarioManager>.Instance.GetTargetPosition(context.GetValue("target")),
                context.GetValue<float>("ms") / 1000,
                (UIWidget.Pivot)System.Enum.Parse(typeof(UIWidget.Pivot), context.GetValue("pivot")),
                (ScenarioUI.AdviceUI.AdviceTrigger)System.Enum.Parse(typeof(ScenarioUI.AdviceUI.AdviceTrigger), context.GetValue("trigger")),
                context.GetValue<float>("offset")
                );
        }

        // call context for each frame
        public override bool Update(JobContext context)
        {
            // A missing or already destroyed bubble counts as finished.
            if(adviceUI == null)
            {
                return true;
            }
            if (adviceUI.Finished)
            {
                Object.Destroy(adviceUI.gameObject);
                return true;
            }
            return false;
        }

        // release
        public override void Release()
        {
            adviceUI.Hide();
            Object.Destroy(adviceUI.gameObject);
        }
	}
}
