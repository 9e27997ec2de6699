/*
 * Drives the intro title sequence from the scenario and blocks until the chosen wait ends. The
 * "type" value decides both what Start does and what Update waits for, so each method reads it on
 * every call.
 */
using BlackSurvival.Model;
using DG.Tweening;
using UnityEngine;

namespace Scenario.ScenarioMethods
{
	class IntroControl : ScenarioMethod
	{
        ScenarioUI.IntroUI intro;

        public IntroControl()
        {
            // Bound once per instance from the manager's "Intro" child.
            intro = GameUtil.Bind<ScenarioUI.IntroUI>(MonoBehaviourInstance<ScenarioManager>.Instance.transform, "Intro");
        }

		// method id
		public override string GetID()
		{
            return "introControl";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
			string type = context.GetValue("type");
            switch (type)
            {
                case "start":
                    string title = context.GetValue("text");
                    intro.SetIntroTitle(title);
                    intro.ShowDirecting_Intro();
                    break;
                case "wait":
                    break;
            }
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
			string type = context.GetValue("type");
			switch (type)
            {
                case "start":
                    return true;
                // "wait" holds the scenario until the intro UI stops its direction.
                case "wait":
                    if (intro.isDoingDirection == false)
                        return true;
                    break;
                // Keeps waiting while no IntroEffect exists, and ends once one exists and is not
                // playing.
                case "waitNormalGame":
                    if(MonoBehaviourInstance<IntroEffect>.inst != null)
                    {
                        if(MonoBehaviourInstance<IntroEffect>.inst.IsPlaying == false)
                        {
                            return true;
                        }
                    }
                    break;
             }
			
			// Any other type value returns false on every frame.
			return false;
		}
	}
}
