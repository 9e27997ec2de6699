/*
 * Scenario step that waits for the number of milliseconds given in ms, measured against Unity's
 * scaled Time.time.
 */
using UnityEngine;

namespace Scenario.ScenarioMethods
{
	internal class Wait : ScenarioMethod
	{
		private float endTime = 0;

		public Wait()
		{

		}

		public override string GetID()
		{
			return "wait";
		}

		protected override bool IsBlockMethod()
		{
			return true;
		}

		public override void Start(JobContext context)
		{
			// ms is converted to seconds; for example, 1500 becomes 1.5.
			float ms = context.GetValue<float>("ms") * 0.001f;

			endTime = Time.time + ms;
		}

		public override bool Update(JobContext context)
		{	
			if(endTime <= Time.time)
			{
				return true;
			}

			return false;
		}
	}
}
