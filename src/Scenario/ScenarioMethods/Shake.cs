/*
 * Shakes the scenario root vertically for a set time without blocking, then resets it to zero.
 */
using BlackSurvival.Model;
using UnityEngine;

namespace Scenario.ScenarioMethods
{
	class Shake : ScenarioMethod
	{
	    public Shake()
	    {
	    }

		// method id
		public override string GetID()
		{
            return "shake";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return false;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
			// ms arrives in milliseconds, so 1500 means 1.5 seconds of shaking.
			duration = context.GetValue<float>("ms") * 0.001f;
			startTime = Time.time;
			endTime = Time.time + duration;
            fq = context.GetValue<float>("fq");
            speed = context.GetValue<float>("speed"); 
            level = context.GetValue<int>("level");	
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
		    if (endTime <= Time.time)
			{
				MonoBehaviourInstance<ScenarioManager>.Instance.transform.localPosition = Vector3.zero;
				return true;
			}
			// The seconds since Start drive both the sine wave and its decay.
			float wave = Time.time - startTime;
			float x = 0.0f;
			// The amplitude halves every 1/speed seconds: with speed 2 and level 3 it starts at 30
			// units and is 15 after 0.5 seconds.
			float y = Mathf.Sin(wave * fq) * Mathf.Pow(0.5f, wave * speed) * 10 * level;
			MonoBehaviourInstance<ScenarioManager>.Instance.transform.localPosition = new Vector3(x, y, 0f);
			return false;
		}

		float duration;
		float startTime;
		float endTime;

        float fq;
        float speed;    
        int level;
        
	}
}
