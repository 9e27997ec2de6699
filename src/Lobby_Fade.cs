/*
 * Drives a full-screen texture's alpha to cover the lobby (fade out) or reveal it (fade in),
 * either alone or as an out-then-in pair. Each public call builds FadeInfo records holding a
 * PlayFade coroutine. StartFades plays them one after another, runs the callback, then clears the
 * busy flag. StartCoroutine runs StartFades up to its first yield, so isFading is already set when
 * the call returns and a second call in the same frame is refused.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 로비 페이드 처리.
/// </summary>
/// <remarks>
/// 플레이 페이드(PlayFade)를 페이드 횟수(fades) 만큼 실행 시키는 것.
/// </remarks>
public class Lobby_Fade  : MonoBehaviourInstance<Lobby_Fade> {
	private bool isFading;

	public GameObject fadeObject;
	public UITexture texture;

	// Fade의 Easing 방향 여부
	public bool IsEaseIn;

	public enum Curve : int {
		None = 0,
		Linear = 1,
		EaseIn = 2,
		SmoothStep = 3,
		Expo = 4
	}

	protected override void _Awake() {
		
	}

	public bool IsFading {
		get {
			return isFading;
		}
	}

	/// <summary>
	/// 페이드 인 처리
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="callback">Callback.</param>
	public void FadeIn(float duration, Curve curve, System.Action callback) {
		if(isFading) {
			ArchLogger.Warning("[Lobby_Fade.FadeIn] is already fading");
			return;
		}

		FadeInfo fadeInfo = new FadeInfo();
		fadeInfo.duration = duration;
		fadeInfo.curve = curve;
		fadeInfo.isFadeOut = false;
		// PlayFade's body does not run here; the object is activated and the alpha changed only
		// when StartFades yields this enumerator.
		fadeInfo.enumerator = PlayFade(fadeInfo);

		StartCoroutine(StartFades(new FadeInfo[] {fadeInfo}, callback));
	}

	/// <summary>
	/// 폐이드 아웃 처리
	/// </summary>
	/// <param name="duration">Duration.</param>
	/// <param name="callback">Callback.</param>
	public void FadeOut(float duration, Curve curve, System.Action callback) {
		if(isFading) {
			ArchLogger.Warning("[Lobby_Fade.FadeOut] is already fading");
			return;
		}

		FadeInfo fadeInfo = new FadeInfo();
		fadeInfo.duration = duration;
		fadeInfo.curve = curve;
		fadeInfo.isFadeOut = true;
		fadeInfo.enumerator = PlayFade(fadeInfo);

		StartCoroutine(StartFades(new FadeInfo[] {fadeInfo}, callback));
	}

	/// <summary>
	/// 페이드 아웃인 처리
	/// </summary>
	/// <param name="outDuration">Out duration.</param>
	/// <param name="inDuration">In duration.</param>
	/// <param name="callback">Callback.</param>
	public void FadeOutIn(float outDuration, float inDuration, Curve curve, System.Action callback) {
		if(isFading) {
			ArchLogger.Warning("[Lobby_Fade.FadeOutIn] is already fading");
			return;
		}

		// 아웃
		FadeInfo fadeOut = new FadeInfo();
		fadeOut.duration = outDuration;
		fadeOut.curve = curve;
		fadeOut.isFadeOut = true;
		fadeOut.enumerator = PlayFade(fadeOut);

		// 인
		FadeInfo fadeIn = new FadeInfo();
		fadeIn.duration = inDuration;
		fadeIn.curve = curve;
		fadeIn.isFadeOut = false;
		fadeIn.enumerator = PlayFade(fadeIn);

		StartCoroutine(StartFades(new FadeInfo[] {fadeOut, fadeIn}, callback));
	}

	private IEnumerator PlayFade(FadeInfo fadeInfo) {
		if(fadeObject.activeSelf == false) {
			fadeObject.SetActive(true);
		}

		float currentDuration = 0;
		// Scales elapsed seconds into the range 0 to 1; with a 0.5 second fade, 0.25 s elapsed
		// gives t = 0.5.
		float timeValue = 1 / fadeInfo.duration;
		float from = 0;
		float to = 0;

		if(fadeInfo.isFadeOut) {
			from = 0.0f;
			to = 1.0f;
		} else {
			from = 1.0f;
			to = 0.0f;
		}

		while(currentDuration <= fadeInfo.duration) {
			float t = currentDuration * timeValue;
			// At t = 0.5 the curves give Linear 0.5, EaseIn 1 - cos(pi/4) ≈ 0.29, SmoothStep 0.5
			// and Expo 0.25; Mathf.Lerp clamps t to 0..1.
			t = GetCurveValue(fadeInfo.curve, t);

			texture.alpha = Mathf.Lerp(from, to, t);
			// Time advances only after the yield, so the first frame always draws the starting
			// alpha.
			yield return new WaitForEndOfFrame();
			currentDuration += Time.deltaTime;
		}

		texture.alpha = to;
	}

	private IEnumerator StartFades(FadeInfo[] fades, System.Action callback) {
		isFading = true;

		bool isLastFadeOut = false;

		for(int i = 0; i < fades.Length; ++i) {
			FadeInfo fadeInfo = fades[i];

			if(fadeInfo.enumerator == null) {
				ArchLogger.Error("[Lobby_Fade] enumerator is null");
				yield break;
			}

			// Only the last fade in the sequence decides whether the cover stays up at the end.
			if(fades.Length-1 == i) {
				isLastFadeOut = fadeInfo.isFadeOut;
			}

			yield return fadeInfo.enumerator;
		}

		// The callback runs while isFading is still true, so a fade started from inside it is
		// refused with a warning.
		if(callback != null) {
			callback();
		}

		isFading = false;

		// After a fade out the cover object stays active and opaque so the screen stays hidden;
		// after a fade in it is switched off.
		if(isLastFadeOut == false && fadeObject.activeSelf == true) {
			fadeObject.SetActive(false);
		}
	}

	/// <summary>
	/// None and Linear both fall through to the unchanged t.
	/// </summary>
	private float GetCurveValue(Curve curve, float t) {
		switch(curve) {
			case Curve.EaseIn:
				return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);

			case Curve.SmoothStep:
				return t * t * (3f - 2f * t);

			case Curve.Expo:
				return t * t;
		}
		// Linear
		return t;
	}

	/// <summary>
	/// 페이드 정보
	/// </summary>
	private class FadeInfo {
		public IEnumerator enumerator;
		public Curve curve = Curve.None;
		public float duration = 0f;
		public bool isFadeOut = false;
	}
}
