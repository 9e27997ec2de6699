/*
 * Bobs a target object back and forth along one axis, for example a pointer. Play places and
 * rotates the target for the given direction and starts one ping-pong coroutine, stopping any
 * earlier one first so that two never move the target at once. UP, DOWN and NONE move along y;
 * LEFT and RIGHT move along x; each swings upDownValue to either side of the given position.
 */
using UnityEngine;
using System.Collections;

public class UpDownEffect : MonoBehaviour
{
	public GameObject target;

	IEnumerator coroutinePingPong;

	public float duration = 0.5f;
	public float upDownValue = 5f;

	Vector2 originPos;

	Vector2 fromPos;
	Vector2 toPos;

	public enum Direction {

		NONE,
		UP,
		DOWN,
		LEFT,
		RIGHT,
	}

	Direction direction = Direction.NONE;

	void Awake() {

		// Replaced by the position passed to Play, so it only matters until the first Play.
		originPos = target.transform.localPosition;
	}

	public void Play(Vector2 localPos, Direction direction) {

		if(!gameObject.activeSelf)
			gameObject.SetActive(true);

		if(coroutinePingPong != null)
			StopCoroutine(coroutinePingPong);

		originPos = localPos;

		target.transform.localPosition = localPos;
		this.direction = direction;

		switch(this.direction) {

			case Direction.UP: target.transform.localRotation = Quaternion.Euler(0,0,0); break;
			case Direction.DOWN: target.transform.localRotation = Quaternion.Euler(0,0,-180); break;
			case Direction.LEFT: target.transform.localRotation = Quaternion.Euler(0,0,-90); break;
			case Direction.RIGHT: target.transform.localRotation = Quaternion.Euler(0,0,90); break;
			default: target.transform.localRotation = Quaternion.Euler(0,0,0); break;
		}

		SetFromTo(this.direction);
	}

	void SetFromTo(Direction direction) {

		if(direction == Direction.LEFT || direction == Direction.RIGHT) {

			coroutinePingPong = _LefRight(direction);

			// E.g. origin x 100 and value 5 give fromPos 105 and toPos 95.
			fromPos = new Vector2(originPos.x + upDownValue, originPos.y);
			toPos = new Vector2(originPos.x - upDownValue, originPos.y);
		}
		else {

			coroutinePingPong = _UpDown(direction);

			fromPos = new Vector2(originPos.x, originPos.y + upDownValue);
			toPos = new Vector2(originPos.x, originPos.y - upDownValue);
		}

		StartCoroutine(coroutinePingPong);
	}

	void Stop() {

		if(coroutinePingPong != null)
			StopCoroutine(coroutinePingPong);
	}

	/// <summary>
	/// From the current y it lerps to fromPos over duration, then to toPos, and keeps alternating;
	/// each leg starts where the previous one ended. With y 0, value 5 and duration 0.5: 0 to 5 in
	/// 0.5s, then 5 to -5, then -5 to 5, and so on.
	/// </summary>
	IEnumerator _UpDown(Direction direction)
	{
		yield return new WaitForEndOfFrame();

		float t = 0;
		float y = target.transform.localPosition.y;

		bool isUp = false;

		while (true) {

			float outT = t / duration;
			float resultY = 0f;

			if(isUp) {
				resultY = Mathf.Lerp(y, toPos.y, outT);
			}
			else {
				resultY = Mathf.Lerp(y, fromPos.y, outT);
			}

			target.transform.localPosition = new Vector2(target.transform.localPosition.x, resultY);

			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();

			// Checked after the frame's yield, so the leg's final clamped position is applied
			// before the next leg starts from it.
			if(outT >= 1) {
				y = target.transform.localPosition.y;
				t = 0;
				isUp = !isUp;
			}
		}
	}

	IEnumerator _LefRight(Direction direction)
	{
		yield return new WaitForEndOfFrame();

		float t = 0;
		float x = target.transform.localPosition.x;

		bool isUp = false;

		while (true) {

			float outT = t / duration;
			float resultX = 0f;

			if(isUp) {
				resultX = Mathf.Lerp(x, toPos.x, outT);
			}
			else {
				resultX = Mathf.Lerp(x, fromPos.x, outT);
			}

			target.transform.localPosition = new Vector2(resultX, target.transform.localPosition.y);

			t += Time.deltaTime;
			yield return new WaitForEndOfFrame();

			if(outT >= 1) {

				x = target.transform.localPosition.x;
				t = 0;
				isUp = !isUp;
			}
		}
	}
}
