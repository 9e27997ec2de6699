/*
 * Fades a shared minimap panel to a target alpha without blocking and counts as done once the fade
 * time has passed. The panel is built once and registered in the manager's managed list, and
 * Release fades it out and destroys it.
 */
using BlackSurvival.Model;
using DG.Tweening;
using UnityEngine;

namespace Scenario.ScenarioMethods.Intro
{
	class MiniMap : ScenarioMethod
	{
	    static GameObject prefab;
		static UIPanel miniMapUI;

	    public MiniMap()
	    {
	        if (prefab == null)
	        {
	            prefab = (GameObject)Object.Instantiate(Resources.Load("PoolPrefab/Scenario/Intro/MiniMap")) as GameObject;
	            prefab.transform.parent = MonoBehaviourInstance<ScenarioManager>.Instance.transform;
	            prefab.transform.localScale = Vector3.one;
	            prefab.name = "MiniMap";

	            // Looked up by name under the manager, so it must match the name set just above.
	            miniMapUI = GameUtil.Bind<UIPanel>(MonoBehaviourInstance<ScenarioManager>.Instance.transform, "MiniMap");

                MonoBehaviourInstance<ScenarioManager>.inst.managed.Add(prefab);
	        }
	    }

		// method id
		public override string GetID()
		{
            return "miniMap";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return false;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            duration = context.GetValue<float>("ms") * 0.001f;
            // The "a" value is the target alpha, reached over "ms" converted to seconds.
            EffectControl.Play_Alpha(miniMapUI.gameObject, duration, context.GetValue<float>("a"), UITweener.Style.Once);
            endTime = Time.time + duration;
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
			if (endTime <= Time.time)
			{
				return true;
			}
			return false;
		}

        //release
        public override void Release() 
        {
            // Starts a 0.1 second fade to 0 before the object is destroyed.
            EffectControl.Play_Alpha(miniMapUI.gameObject, 0.1f, 0f, UITweener.Style.Once);
            Object.Destroy(prefab);
        }
        

        private float duration;
        private float endTime;

	}

}
