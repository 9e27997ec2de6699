/*
 * Detects quick horizontal swipes in an endless coroutine that the caller starts. A press begins
 * tracking; when targetName is given, the hovered object must be that object or inside it. The
 * release calls the left or right callback if it came within 0.5 s, moved at least 50 pixels
 * sideways, and moved more sideways than vertically. Disabling the component or setting the static
 * gestureLock cancels any tracking.
 */
using System;
using System.Collections;
using UnityEngine;

public class TouchGesture : MonoBehaviour
{
	public struct GestureSettings
	{
		public float maxSwipeTime;
	}

	const float MAX_SWIPE_TIME = 0.5f;
	const float MIN_SWIPE_DISTANCE = 50f;

	public static bool gestureLock = false;

	bool isEnabled = true;

	public void SetEnabled(bool enabled)
	{
		isEnabled = enabled;
	}

	public IEnumerator CheckHorizontalSwipes(Action onSwipeLeft, Action onSwipeRight)
	{
		return CheckHorizontalSwipes(null, onSwipeLeft, onSwipeRight);
	}

	public IEnumerator CheckHorizontalSwipes(string targetName, Action onSwipeLeft, Action onSwipeRight)
	{
		bool isTracking = false;
		Vector3 startPosition = Vector3.zero;
		float startTime = 0f;

		while (true)
		{
			if (isEnabled && !gestureLock)
			{
				if (Input.GetMouseButtonDown(0) && IsTarget(targetName))
				{
					isTracking = true;
					startPosition = Input.mousePosition;
					startTime = Time.time;
				}
				else if (isTracking && Input.GetMouseButtonUp(0))
				{
					isTracking = false;

					Vector3 delta = Input.mousePosition - startPosition;
					// Example: press at x 300 and release 0.3 s later at x 220 with a y change of
					// 10. Since |-80| ≥ 50 and 80 > 10, onSwipeLeft fires.
					if (Time.time - startTime <= MAX_SWIPE_TIME && Mathf.Abs(delta.x) >= MIN_SWIPE_DISTANCE && Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
					{
						if (delta.x < 0f)
						{
							onSwipeLeft();
						}
						else
						{
							onSwipeRight();
						}
					}
				}
			}
			else
			{
				isTracking = false;
			}

			yield return null;
		}
	}

	bool IsTarget(string targetName)
	{
		if (targetName == null)
		{
			return true;
		}

		// Walks from the hovered object up through its parents, so a press on any child of the
		// named object counts. If nothing is hovered, there is no match.
		for (Transform t = UICamera.hoveredObject != null ? UICamera.hoveredObject.transform : null; t != null; t = t.parent)
		{
			if (t.name == targetName)
			{
				return true;
			}
		}
		return false;
	}
}
