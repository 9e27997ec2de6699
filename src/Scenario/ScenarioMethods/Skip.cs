/*
 * Shows or hides the skip prompt and, for "show", blocks until the player's skip flag is set.
 */
using BlackSurvival.Model;

namespace Scenario.ScenarioMethods
{
	class Skip : ScenarioMethod
	{
        public Skip()
        {
        }

		// method id
		public override string GetID()
		{
            return "skip";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
			// Stored because Update decides how to finish from it.
			type = context.GetValue("type");
            switch (type)
            {
                case "show":
                    string desc = context.GetValue("desc");
                    MonoBehaviourInstance<SkipUI>.inst.desc = desc;
                    MonoBehaviourInstance<SkipUI>.inst.SetAlpha(1f);
                    break;

                case "hide":
                    MonoBehaviourInstance<SkipUI>.inst.SetAlpha(0f);
                    break;
            }
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
            // "hide" finishes on the first frame; "show" and any other type wait until GetSkipFlag
            // returns true.
            if (MonoBehaviourInstance<SkipUI>.inst.GetSkipFlag() || type == "hide")
            {
                return true;
            }
            return false;
		}

        // release
        public override void Release()
        {
            // Resets the shared SkipUI when this step is released.
            MonoBehaviourInstance<SkipUI>.inst.Reset();
        }

        string type;
	}
}
