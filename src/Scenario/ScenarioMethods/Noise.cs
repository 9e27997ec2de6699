/*
 * Plays a gray, scrolling noise effect on a pooled texture found by id and finishes after the
 * given time. Start turns grayscale on. Update ramps the UV offset and the noise strength from 0
 * toward their targets, and at the end clears all three.
 */
using BlackSurvival.Model;
using UnityEngine;

namespace Scenario.ScenarioMethods
{
	class Noise : ScenarioMethod
	{
	    public Noise()
	    {
	    }

		// method id
		public override string GetID()
		{
            return "noise";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return false;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
			id = context.GetValue("id");
			uvY = context.GetValue<float>("speed");
            noise = context.GetValue<float>("level");
            UITexture target = MonoBehaviourInstance<UITexturePool>.inst.GetTexture(id);
            // Uses the draw call's dynamic material when one exists, otherwise the texture's own
            // material; Update makes the same choice.
            if (target.drawCall == null)
                target.material.SetFloat("_GrayScale", 1);
            else
                target.drawCall.dynamicMaterial.SetFloat("_GrayScale", 1);
			duration = context.GetValue<float>("ms") * 0.001f;
			endTime = Time.time + duration;
			startTime = Time.time;
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
		    UITexture actor = MonoBehaviourInstance<UITexturePool>.inst.GetTexture(id);
			if (endTime <= Time.time)
			{
                Material mat = actor.drawCall == null ? actor.material : actor.drawCall.dynamicMaterial;
                mat.SetFloat("_GrayScale", 0);
                actor.uvRect = new Rect(0, 0, 1, 1);
                mat.SetFloat("_Noise", 0);
				return true;
			}

            // Progress runs from 0 to 1: with ms 2000, r is 0.25 after 0.5 seconds, so a speed of
            // 0.4 gives a UV y offset of 0.1.
            float r = (Time.time - startTime) / duration;
			actor.uvRect = new Rect(0, Mathf.Lerp(0, uvY, r), 1f, 1f);
            if (actor.drawCall == null)
            {
                actor.material.SetFloat("_Noise", Mathf.Lerp(0, noise, r));
            }
            else
            {
                actor.drawCall.dynamicMaterial.SetFloat("_Noise", Mathf.Lerp(0, noise, r));
            }
			return false;
		}

		string id;
		float duration;
		float startTime;
		float endTime;

        float uvY;
        float noise;
	}
}
