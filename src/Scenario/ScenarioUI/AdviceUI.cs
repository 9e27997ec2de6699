/*
 * Shows an advice bubble that ends either after a set time or on a touch, then sets Finished and
 * hides itself through ExplainUI's InternalHide.
 */
using UnityEngine;

namespace Scenario.ScenarioUI
{
	public class AdviceUI : ExplainUI
	{
		public enum AdviceTrigger
		{
			Time,
			Touch
		}

		private AdviceTrigger trigger;
		private float endTime;
		private bool finished;

		public bool Finished { get { return finished; } }

		public void SetAdviceUI(string text, Vector2 target, float time, UIWidget.Pivot pivot, AdviceTrigger trigger, float offset)
		{
			this.trigger = trigger;
			finished = false;
			// endTime is an absolute Time.time, so a time of 3 set at 10 s ends at 13 s.
			endTime = Time.time + time;
			arrowOffset = offset;

			SetPivot(pivot);
			SetText(text, target);
		}

		public void OnClick()
		{
			if (trigger == AdviceTrigger.Touch)
			{
				finished = true;
				InternalHide();
			}
		}

		void LateUpdate()
		{
			if (trigger == AdviceTrigger.Time && finished == false && endTime <= Time.time)
			{
				finished = true;
				InternalHide();
			}
			else if (trigger == AdviceTrigger.Touch && Input.GetMouseButtonDown(0))
			{
				// Any left mouse press ends a touch-triggered advice, wherever it lands.
				OnClick();
			}
		}
	}
}
