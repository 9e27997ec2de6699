/*
 * Sends a tutorial analytics event through Adjust. An explicit token value wins; otherwise three
 * known event names map to fixed tokens. A missing name, an empty name or no resolved token logs
 * an error and sends nothing. It keeps the base Update, so it completes on its first tick without
 * blocking.
 */
using com.adjust.sdk;
using Scenario;

namespace Scenario.ScenarioMethods {
	/// <summary>
	/// 이벤트 추적용
	/// </summary>
	public class EventTracker : ScenarioMethod {
		public EventTracker() { }
		public override string GetID() { return "trackingEvent"; }
		protected override bool IsBlockMethod() { return false; }
		public override void Start(JobContext context) {
			if(!context.IsContainsValue("name")) {
				ArchLogger.Error("[ScenarioMethod.EventTracker] eventName is not found");
				return;
			}

			var eventName = context.GetValue<string>("name");
			ArchLogger.Debug("[ScenarioMethod.EventTracker] eventName = " + eventName);
			if(string.IsNullOrEmpty(eventName)) {
				ArchLogger.Error("[ScenarioMethod.EventTracker] eventName is null");
				return;
			}

			var eventToken = string.Empty;
			if(context.IsContainsValue("token")) {
				eventToken = context.GetValue<string>("token");
				ArchLogger.Debug("[ScenarioMethod.EventTracker] eventToken = {0}", eventToken);
			}
			else {
				// Any other name leaves eventToken empty, and the check below then rejects it.
				switch(eventName) {
					case "tutorialGetLighter": eventToken = "EVENT_TOKEN_GET_LIGHTER"; break;
					case "tutorialGetWater": eventToken = "EVENT_TOKEN_GET_WATER"; break;
					case "tutorialCraftBoilingWater": eventToken = "EVENT_TOKEN_CRAFT_BOILING_WATER"; break;
				}
			}

			if(string.IsNullOrEmpty(eventToken)) {
				ArchLogger.Error("[ScenarioMethod.EventTracker] evenToken is null / eventName = {0}", eventName);
				return;
			}

			ArchLogger.DebugHighlight("[ScenarioMethod.EventTracker] send event name = {0} / token = {1}", eventName, eventToken);
			Adjust.trackEvent(eventToken);
		}
	}
}
