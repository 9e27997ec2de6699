/*
 * Shows one line of text on a shared label pair and blocks until the effect ends. Start fades the
 * main label in, the tween's finish callback fades it out again, and Update grows and fades the
 * shadow copy each frame until the total time has passed.
 */
using BlackSurvival.Model;
using DG.Tweening;
using UnityEngine;

namespace Scenario.ScenarioMethods.Intro
{
	class EffectText : ScenarioMethod
	{
	    /// <summary>
	    /// Shared by every instance and built only while prefab is null.
	    /// </summary>
	    static GameObject prefab;
		static UILabel effectLabel;
		static UILabel shadowLabel;

	    public EffectText()
	    {
	        if (prefab == null)
	        {
	            prefab = (GameObject)Object.Instantiate(Resources.Load("PoolPrefab/Scenario/Intro/EffectLabel")) as GameObject;
	            prefab.transform.parent = MonoBehaviourInstance<ScenarioManager>.Instance.transform;
	            prefab.transform.localScale = Vector3.one;
	            prefab.name = "EffectLabel";

	            effectLabel = GameUtil.Bind<UILabel>(MonoBehaviourInstance<ScenarioManager>.Instance.transform, "EffectLabel");
	            shadowLabel = GameUtil.Bind<UILabel>(effectLabel.transform, "ShadowLabel");
	        }
	    }

		// method id
		public override string GetID()
		{
            return "effectText";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{ 
           return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            //effect
            duration = context.GetValue<float>("ms") * 0.001f;
            delay = context.GetValue<float>("delay") * 0.001f;
            text = context.GetValue("text");
            shadowLabel.text = text;
            effectLabel.text = text;

            var tweenAlpha = effectLabel.GetComponent<TweenAlpha>();
            tweenAlpha.AddOnFinished(new EventDelegate(FadeOutText));
            tweenAlpha.delay = 0;
            EffectControl.Play_Alpha(effectLabel.gameObject, duration, 1, UITweener.Style.Once);
            // The total covers fade-in, fade-out and delay: ms 500 and delay 1000 give the current
            // time plus 0.5 * 2 + 1 = 2 seconds.
            endTime = Time.time + (duration * 2) + delay;
            EffectStartTime = Time.time;
		}
		
		// call context for each frame
		public override bool Update(JobContext context)
		{
			if (endTime <= Time.time)
			{
                // Resetting to scale 1 and alpha 200 lets the next text start from the same look.
                fSize = 1f;
                bAlpha = 200;
                shadowLabel.transform.localScale = new Vector3(fSize, fSize, 1);
                shadowLabel.color = new Color32(255, 255, 255, (byte)(bAlpha));
				return true;
			}

            //effect
            if (EffectStartTime < Time.time)
            {
                // Alpha falls by 4 and scale rises by 0.02 each frame, so alpha goes from 200 to 0
                // after 50 frames, with the scale near 2.
                if(bAlpha > 0)
                {
                    shadowLabel.color = new Color32(255, 255, 255, (byte)(bAlpha));
                    shadowLabel.transform.localScale = new Vector3(fSize, fSize, 1);
                    fSize += 0.02f;
                    bAlpha -= bChange;
                }
            }

			return false;
		}

        //release
        public override void Release() 
        {
            // Destroys the shared object; the next constructor then sees it as null and builds a
            // new one.
            Object.Destroy(prefab);
        }
        /// <summary>
        /// Called when the tween finishes: applies the stored delay to the label's TweenAlpha, then
        /// fades the label to 0 over 1 second.
        /// </summary>
        void FadeOutText() 
        {
            var tweenAlpha = effectLabel.GetComponent<TweenAlpha>();
            tweenAlpha.delay = delay;
            TweenAlpha.Begin(effectLabel.gameObject, 1, 0f);
				
        }
        private byte bChange = 4;
        private float fSize = 1f;
        private int bAlpha = 200;
        private string text;
        private float delay;

        private float duration;
        private float endTime;
        private float EffectStartTime;
	}

}
