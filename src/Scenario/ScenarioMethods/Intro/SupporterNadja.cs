/*
 * Slides a shared character panel between two horizontal spots while fading it to a target alpha,
 * and shakes the whole scenario root vertically until the move time ends. Start picks the
 * destination and reads the shake settings. Update applies a decaying sine offset each frame and
 * puts the root back at zero when it finishes.
 */
using BlackSurvival.Model;
using DG.Tweening;
using UnityEngine;

namespace Scenario.ScenarioMethods.Intro
{
	class SupporterNadja : ScenarioMethod
	{
	    static GameObject prefab;
		static UIPanel nadja;

	    public SupporterNadja()
	    {
	        if (prefab == null)
	        {
	            prefab = (GameObject)Object.Instantiate(Resources.Load("PoolPrefab/Scenario/Intro/SupporterNadja")) as GameObject;
	            prefab.transform.parent = MonoBehaviourInstance<ScenarioManager>.Instance.transform;
	            prefab.transform.localScale = Vector3.one;
                // Starts off to the right at x 1000, the same spot as position "F".
                prefab.transform.localPosition = new Vector3(1000, -50, 0); 
	            prefab.name = "SupporterNadja";

	            nadja = GameUtil.Bind<UIPanel>(MonoBehaviourInstance<ScenarioManager>.Instance.transform, "SupporterNadja");
	        }
	    }

		// method id
		public override string GetID()
		{
            return "supporterNadja";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return false;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
			string position = context.GetValue("position");
            float duration = context.GetValue<float>("ms") * 0.001f;
            int x = 0,y = 0;
            startTime = Time.time;
            endTime = context.GetValue<float>("endTime");
            fq = context.GetValue<float>("fq");
            speed = context.GetValue<float>("speed");
            level = context.GetValue<int>("level");
			
            // The finish time comes from "ms", not from the "endTime" value read above.
            endTime = Time.time + duration;

            // "A" moves the panel in to x 350 and "F" moves it out to x 1000; any other value
            // targets 0, 0.
            switch (position)
            {
                case "A":       // 진입
                    x = 350;
                    y = -50;
                    break;
                case "F":       // 등장
                    x = 1000;
                    y = -50;
                    break;
            }

            nadja.transform.DOLocalMove(new Vector3(x, y, 0), duration, false);
            EffectControl.Play_Alpha(nadja.gameObject, duration, context.GetValue<float>("a"), UITweener.Style.Once);
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
			if (endTime <= Time.time)
			{
				// Returning the root to rest ensures the shake leaves no offset.
				MonoBehaviourInstance<ScenarioManager>.Instance.transform.localPosition = Vector3.zero;
				return true;
			}
            
            float wave = Time.time - startTime;
            float x = 0f;
            // Decaying shake: with fq 20, speed 2 and level 1, the amplitude at 0.5 seconds is
            // 0.5^1 * 10 = 5 units.
            float y = Mathf.Sin(wave * fq) * Mathf.Pow(0.5f, wave * speed) * 10 * level;
            MonoBehaviourInstance<ScenarioManager>.Instance.transform.localPosition = new Vector3(x, y, 0);

            return false;
		}

        //release
        public override void Release() 
        {
            Object.Destroy(prefab);
        }
        

        private float endTime;
        private float startTime;
        private float fq;
        private float speed;
        private float level;

	}

}
