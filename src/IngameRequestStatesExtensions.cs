/*
 * Extension methods on request state: any state ordered after Doing counts as final, and only Done
 * counts as done.
 */
using Valvador.Http;
using UnityEngine;

public static class IngameRequestStatesExtensions {
	public static bool IsFinal(this IngameRequestStates state) {
		return state > IngameRequestStates.Doing;
	}
	
	public static bool IsDone(this IngameRequestStates state) {
		return state == IngameRequestStates.Done;
	}
}
