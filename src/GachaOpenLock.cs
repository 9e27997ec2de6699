/*
 * A press-and-hold lock. Pressing the Box starts a coroutine that raises progress toward 1 at 1.8
 * per second. Releasing switches to reverse at 3 per second. The coroutine ends when progress
 * reaches 0 or 1; at 1, Complete blocks further presses and invokes onComplete. UpdateProgress
 * turns progress into the scanner position, the glow height and the fingerprint fill. Ready
 * re-binds and resets the lock so it can be used again.
 */
using UnityEngine;
using System.Collections;

public class GachaOpenLock : MonoBehaviour {
	enum AnimationState { Forward, Reverse, Complete }

	const float OFFSET = 0.1f;
	const float MAX_HEIGHT = 260f;
	const float BASE_PLAY_SPEED = 1.0f;
	const float FORWARD_SPEED = 1.8f;
	const float REVERSE_SPEED = 3.0f;

	AnimationState state;
	float progress;

	Animator animator;
	UnityEngine.ParticleSystem scanner;
	UISprite fingerPrint;
	UISprite background;

	UIEventTrigger eventTrigger;

	Vector2 current;

	Coroutine coroutine;

	public System.Action onComplete;

	protected void Awake() {
		Init();
	}

	public void Init()
	{
		animator = NGUITools.FindInParents<Animator>(this.gameObject);

		scanner = GameUtil.Bind<ParticleSystem>(transform, "Box/Gacha_Touch_FX");
		fingerPrint = GameUtil.Bind<UISprite>(transform, "Box/GlowAnimation/FingerGlow");
		background = GameUtil.Bind<UISprite>(transform, "Box/GlowAnimation/BgGlow");

		Transform lockObj = GameUtil.Bind<Transform>(this.transform, "Box");
		eventTrigger = lockObj.GetComponent<UIEventTrigger>();

		if(eventTrigger == null) {
			eventTrigger = lockObj.gameObject.AddComponent<UIEventTrigger>();
		}

		// Awake and Ready both call Init, so the handler lists are cleared first to avoid
		// registering each handler twice.
		eventTrigger.onPress.Clear();
		eventTrigger.onPress.Add(new EventDelegate(PlayForward));

		eventTrigger.onRelease.Clear();
		eventTrigger.onRelease.Add(new EventDelegate(PlayReverse));
	}

	public void Ready() {
		Init();

		Reset();
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// Setting the state back to Forward also clears Complete, which lets presses work again.
	/// </summary>
	private void Reset() {
		if(coroutine != null) {
			StopCoroutine(coroutine);
			coroutine = null;
			scanner.Stop();
		}
		state = AnimationState.Forward;
		progress = 0.0f;
		animator.Play("Gacha_Text_On");
		UpdateProgress();
	}

	public void UpdateProgress() {
		fingerPrint.enabled = progress > 0.01f;

		// Progress 0 puts the scanner at y 130, and progress 1 puts it at y -130.
		current.y = Mathf.Lerp(130f, -130f, progress);
		scanner.transform.localPosition = current;
		background.SetDimensions(background.width, Mathf.RoundToInt(MAX_HEIGHT * progress));

		// Example: progress 0.5 gives (0.5-0.1)/0.8 = 0.5, and progress 0.1 or less gives 0.
		float temp = Mathf.Clamp01(progress - OFFSET);
		temp /= (1f - OFFSET * 2);
		fingerPrint.fillAmount = temp;
	}

	IEnumerator Sequence() {
		scanner.Play();

		// A do-while is needed because progress starts at 0, where the loop condition would be
		// false before the first step.
		do {
			// Forward fills in about 0.56 s (1/1.8), and reverse empties in about 0.33 s.
			progress += BASE_PLAY_SPEED * ((state == AnimationState.Forward) ? FORWARD_SPEED : -REVERSE_SPEED) * Time.deltaTime;
			progress = Mathf.Clamp01(progress);

			UpdateProgress();

			yield return null;
		} while(0.0f < progress && progress < 1.0f);

		scanner.Stop();
		// Clearing the handle lets the next press start a new Sequence.
		coroutine = null;
		if(progress >= 1.0f) {
			Complete();
		}
	}

	private void PlayForward() {
		if(state == AnimationState.Complete) {
			return;
		}
		state = AnimationState.Forward;
		animator.Play("Gacha_Text_On");

		// Only one Sequence runs at a time, so a press during reverse just turns the running loop
		// around.
		if(coroutine == null) {
			coroutine = StartCoroutine(Sequence());
		}
	}

	private void PlayReverse() {
		if(state == AnimationState.Complete) {
			return;
		}
		// Release only changes direction. With no coroutine running, nothing moves.
		animator.Play("Gacha_Text_Off");
		state = AnimationState.Reverse;
	}

	private void Complete() {
		state = AnimationState.Complete;
		animator.Play("Gacha_Success");

		if(onComplete != null) {
			onComplete();
		}
	}
}
