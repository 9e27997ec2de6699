/*
 * Scenario step that puts the "timer" value on the in-game fake timer and, when "type" is "stop",
 * then halts it.
 */
using UnityEngine;

namespace Scenario.ScenarioMethods.Tutorial{
	class FieldTimer : ScenarioMethod{
		
		public FieldTimer(){
			
		}
		public override string GetID ()
		{
			return "fieldTimer";
		}
		protected override bool IsBlockMethod ()
		{
			return true;
		}
		public override void Start (JobContext context)
		{
			// The value is shown before the stop check, so a stop command still displays "timer"
			// first.
			Ingame_Panel<Ingame_Basic>.inst.ShowFakeTime(context.GetValue<int>("timer"));
			if(context.GetValue("type") == "stop") {
				Ingame_Panel<Ingame_Basic>.inst.StopFakeTimer();
			}
		}
		public override bool Update (JobContext context)
		{
			return true;
		}

	}
}
