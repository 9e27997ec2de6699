/*
 * Drives the material of a background sprite through a lantern search animation. Awake wraps that
 * material in BackgroundShader with a search shader and a blur shader, sets the day look, stops
 * the lamp, resets the search parameters and stretches the sprite to the screen. Search and
 * Search_Debuff run SearchStep, which plays the lamp and then runs Walk1 and Walk2 one after the
 * other; Walk1 also starts BlendAlpha alongside. Day/night changes lerp _NightAmount and are
 * refused while the blur shader is on, which SetBlurEffect switches. The shared flags
 * wasShownResult, isBlendingAlpha and isBlendingNight keep overlapping coroutines from repeating a
 * step, and the shakes and rotations tween the background transform with DOTween.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using BlackSurvival;
using BlackSurvival.Model;

public class LampTest : MonoBehaviour
{
	public Texture2D textureDayTime;
	public Texture2D textureNightTime;

	private Shader shaderSearch;
	private Shader shaderBlur;

	private Bezier bezierPosition;
	private Bezier bezierRotation;

	private Transform transBackGround;
	public SpriteRenderer BackGround;

	/// <summary>
	/// Set when Walk2 stops the lamp; if it is already true when Walk1 ends, SearchStep skips
	/// Walk2.
	/// </summary>
	private bool wasShownResult;
	/// <summary>
	/// Makes Walk1 start BlendAlpha only once per search; Search and Search_Debuff clear it before
	/// each run.
	/// </summary>
	private bool isBlendingAlpha;
	/// <summary>
	/// Start value of _Duration1, end value of _Duration2 and the _Duration given to the blur
	/// shader.
	/// </summary>
	private const float Start_Duration = 0.3f;

	/// <summary>
	/// In a debug build, each finished search at once starts another at the normal scale.
	/// </summary>
	public bool isInfinitySearchForTest = false;


	/// <summary>
	/// Holds one material that swaps between two shaders. Every property access is checked with
	/// HasProperty, so a property the current shader lacks logs an error instead of being read or
	/// written.
	/// </summary>
	private class BackgroundShader
	{
		public Shader shader1;
		public Shader shader2;
 
		public Material material;
		/// <summary>
		/// Tells which shader is on the material; the day/night methods and BlendNight check it to
		/// stay out of blur mode.
		/// </summary>
		private bool isUsingShader2 = false;

		public bool IsUsingShader2
		{
			get{ return isUsingShader2; }
		}

		public void SetShader(bool isUseShader2)
		{
			if (isUseShader2)
			{
				isUsingShader2 = true;
				material.shader = shader2;
			} else
			{
				isUsingShader2 = false;
				material.shader = shader1;
			}
			ArchLogger.Debug("[BackShader] SwapShader : to {0}", material.shader.name);
		}

		/// <summary>
		/// Returns 0 when the property is missing, so a blend would then start from 0.
		/// </summary>
		public float GetFloat(string propertyName)
		{
			if (material.HasProperty(propertyName))
			{
				return material.GetFloat(propertyName);
			}
			ArchLogger.Error("[BackShader] GetFloat : does not exist property = {0} / shader name = {1}", propertyName, material.shader.name);
			return 0;
		}

		public void SetFloat(string propertyName, float value)
		{
			if (material.HasProperty(propertyName))
			{
				material.SetFloat(propertyName, value);
			} else
			{
				ArchLogger.Error("[BackShader] SetFloat : does not exist property = {0} / shader name = {1}", propertyName, material.shader.name);
			}
		}

		public void SetColor(string propertyName, Color color)
		{
			if (material.HasProperty(propertyName))
			{
				material.SetColor(propertyName, color);
			} else
			{
				ArchLogger.Error("[BackShader] SetColor : does not exist property = {0} / shader name = {1}", propertyName, material.shader.name);
			}
		}

		/// <summary>
		/// A null texture is refused before the property check, so the material keeps its previous
		/// texture.
		/// </summary>
		public void SetTexture(string propertyName, Texture2D texture)
		{
			if (texture == null)
			{
				ArchLogger.Error("[BackShader] SetTexture: texture is null / property = {0} / shader name = {1}", propertyName, material.shader.name);
				return;
			}
			if (material.HasProperty(propertyName))
			{
				material.SetTexture(propertyName, texture);
			} else
			{
				ArchLogger.Error("[BackShader] SetTexture: does not exist property = {0} / shader name = {1}", propertyName, material.shader.name);
			}
		}
	}

	private BackgroundShader shader;
	/// <summary>
	/// Extra height added when scaling the background. With a 1920x1080 screen and sprite bounds of
	/// 19.2 by 10.8, scaleX is 100 and scaleY is (1080+48)/10.8, about 104.4.
	/// </summary>
	private const float bgRevision = 48f;


	private void Awake()
	{
		transBackGround = BackGround.transform;
		// BackGround.material gives this renderer its own material instance, so the shader changes
		// below touch only this sprite.
		shader = new BackgroundShader
		{
			shader1 = Shader.Find("Arch_Shader/Search"),
			shader2 = Shader.Find("Arch_Shader/Blur"),
			material = BackGround.material
		};
		// The search shader is assigned directly rather than through SetShader; isUsingShader2
		// already starts false, so the two agree.
		BackGround.material.shader = shader.shader1;
		shader.SetFloat("_UVCorrection", 0.2f);
	
		bezierPosition = new Bezier(Vector3.zero, new Vector3(0f, 40f, 0f), new Vector3(-70f, -30f, 0f), new Vector3(30f, -20f, 0f));
		bezierRotation = new Bezier(Vector3.zero, new Vector3(0f, 0f, 30f), new Vector3(0f, 0f, -60f), new Vector3(0f, 0f, 15f));

		// isNight is a private, unserialized field, so it is false here and Awake always snaps
		// _NightAmount to 0 with no blend.
		if (isNight)
		{
			OnNightTime(false);
		} else
		{
			OnDayTime(false);
		}
		lamp.Stop();
		Init();
		UpdateBackGround();
	}

	/// <summary>
	/// Puts the four search parameters back at their start values, so a new search never continues
	/// from the end values of the last one.
	/// </summary>
	public void Init()
	{
		shader.SetFloat("_Duration1", Start_Duration);
		shader.SetFloat("_BlendTime", 0f);
		shader.SetFloat("_Duration2", 0f);
		shader.SetFloat("_MovingTime", 0f);
	}

	/// <summary>
	/// The day texture goes to _MainTex and the night texture to _SubTex. The sprite is rebuilt
	/// from the day texture with a centered pivot and then stretched to the screen width and the
	/// screen height plus bgRevision.
	/// </summary>
	public void UpdateBackGround()
	{
		shader.SetTexture("_MainTex", textureDayTime);
		shader.SetTexture("_SubTex", textureNightTime);
		if (BackGround.sprite != null) Destroy(BackGround.sprite);
		BackGround.sprite = Sprite.Create(textureDayTime, new Rect(0f, 0f, textureDayTime.width, textureDayTime.height), new Vector2(0.5f, 0.5f));
		Bounds bounds = BackGround.sprite.bounds;
		float scaleX = Screen.width / bounds.size.x;
		float scaleY = (Screen.height + bgRevision) / bounds.size.y;
		BackGround.transform.localScale = new Vector3(scaleX, scaleY, 1f);
	}

	public void OnDayAndNightTime()
	{
		// isNight is flipped even when blur mode makes the call below return early, and
		// ChangeShader later reads the new value.
		isNight = !isNight;
		if (isNight)
		{
			OnNightTime(true);
		} else
		{
			OnDayTime(true);
		}
	}

	bool isNight;

	private void OnNightTime(bool isShowBlending)
	{
		ArchLogger.Debug("[OnNightTime] isShowBlending = {0}", isShowBlending);
		if (shader.IsUsingShader2)
		{
			ArchLogger.Warning("[OnDayTime] using blur shader");
			return;
		}
			
		if (!isShowBlending)
		{
			shader.SetFloat("_NightAmount", 1f);
		} else
		{
			// Only one BlendNight runs at a time; a request made during a blend is dropped with a
			// warning.
			if (!isBlendingNight)
			{
				StartCoroutine(BlendNight(1f, 2f));
			} else
			{
				ArchLogger.Warning("[OnNightTime] already is blending  = true");
			}
		}
	}

	private void OnDayTime(bool isShowBlending)
	{
		ArchLogger.Debug("[OnDayTime] isShowBlending = {0}", isShowBlending);
		if (shader.IsUsingShader2)
		{
			ArchLogger.Warning("[OnDayTime] using blur shader");
			return;
		}
		if (!isShowBlending)
		{
			shader.SetFloat("_NightAmount", 0f);
		} else
		{
			if (!isBlendingNight)
			{
				StartCoroutine(BlendNight(0f, 2f));
			} else
			{
				ArchLogger.Warning("[OnDayTime] already is blending  = true");
			}
		}
	}

	private bool isBlendingNight;

	/// <summary>
	/// Lerps _NightAmount from its current value to toAmount. With a duration of 2, timeValue is
	/// 0.5, so after 1 second a blend from 0 to 1 reads 0.5. Mathf.Lerp clamps its t, so the frame
	/// that passes the duration writes exactly toAmount.
	/// </summary>
	private IEnumerator BlendNight(float toAmount, float duration)
	{
		isBlendingNight = true;
		float currentDuration = 0f;
		float timeValue = 0f;
		if (duration > 0f)
		{
			timeValue = 1f / duration;
		}
		ArchLogger.Debug("[BG] BlendNight [START] toAmount {0}", toAmount);
		if (timeValue > 0)
		{
			float fromAmount = shader.GetFloat("_NightAmount");

			while (currentDuration <= duration)
			{
				currentDuration += Time.deltaTime;

				yield return new WaitForEndOfFrame();

				// If blur mode came on during the blend, the blend stops short of its target, and
				// the flag is still cleared below.
				if (shader.IsUsingShader2)
				{
					ArchLogger.Warning("[BlendNight] break : isUsingBlurShader = true");
					break;
				}
				shader.SetFloat("_NightAmount", Mathf.Lerp(fromAmount, toAmount, currentDuration * timeValue));
			}
		} else
		{
			// A duration of zero or less sets the target at once.
			shader.SetFloat("_NightAmount", toAmount);
		}
		isBlendingNight = false;
		ArchLogger.Debug("[BG] BlendNight [End]");
	}

	private float searchTimeScale = 0.9f;
	public LampEffect_Test lamp;

	/// <summary>
	/// Scale 1.0 leads to a walk scale of 0.9 in SearchStep; Search_Debuff's 1.3 gives 1.17, so
	/// every phase takes 30% longer.
	/// </summary>
	public void Search()
	{
		searchTimeScale = 1.0f;
		Init();
		wasShownResult = false;
		isBlendingAlpha = false;
		StartCoroutine(SearchStep(searchTimeScale));
	}

	public void Search_Debuff()
	{
		searchTimeScale = 1.3f;
		Init();
		wasShownResult = false;
		isBlendingAlpha = false;
		StartCoroutine(SearchStep(searchTimeScale));
	}

	private float searchStartTime;

	/// <summary>
	/// The lamp gets the unscaled timeScale, while the walks get 0.9 times it. Walk2 starts only
	/// after Walk1 has fully finished.
	/// </summary>
	private IEnumerator SearchStep(float timeScale)
	{
		searchTimeScale = 0.9f * timeScale;
		ArchLogger.Debug("[START] search");
		searchStartTime = Time.time;
		lamp.Play(timeScale);
		wasShownResult = false;
		yield return StartCoroutine(Walk1(searchTimeScale));

		if (!wasShownResult)
		{
			yield return StartCoroutine(Walk2(searchTimeScale));
		}

		if (isInfinitySearchForTest && Debug.isDebugBuild)
		{
			// Search starts a new SearchStep coroutine, and this one then ends.
			Search();
		}
	}

	/// <summary>
	/// Takes _Duration1 from 0.3 to 0.8 and _MovingTime from 0 to 0.5; Walk2 continues from those
	/// values. At scale 0.9 the duration is 0.63 s and BlendAlpha starts after about 0.405 s.
	/// </summary>
	private IEnumerator Walk1(float timeScale)
	{
		// duration 0.0f ~ 0.7f
		float currentTime = 0f;
		float duration = 0.7f * timeScale; 
		float startBlendTime = duration * 0.643f; 

		float timeValue = 0f; 
		if (duration > 0f)
		{
			timeValue = 1f / duration;
		}
	
		while (currentTime <= duration)
		{
			currentTime += Time.deltaTime; 

			shader.SetFloat("_Duration1", Mathf.Lerp(Start_Duration, 0.8f, currentTime * timeValue));
			shader.SetFloat("_MovingTime", Mathf.Lerp(0f, 0.5f, currentTime * timeValue));
			yield return new WaitForEndOfFrame();

			// BlendAlpha runs as its own coroutine and is not awaited, so it can go on while Walk2
			// runs.
			if (currentTime > startBlendTime && !isBlendingAlpha)
			{
				isBlendingAlpha = true;
				StartCoroutine(BlendAlpha(timeScale));
			}
		}
		// Sets the exact end value that Walk2 starts from.
		shader.SetFloat("_Duration1", 0.8f);
	}

	/// <summary>
	/// Starts and stops the lamp hold sound; the search coroutines here never call these two
	/// methods.
	/// </summary>
	public void Play_sound()
	{
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.LAMP_Hold);
	}

	public void Stop_sound()
	{
		SoundManager.Instance.GetFx().StopSoundFX(SoundFXType.LAMP_Hold);
	}

	/// <summary>
	/// At scale 0.9, _Duration1 goes from 0.8 to 1.2 and _Duration2 from 0 to 0.3 over 0.81 s.
	/// _MovingTime goes from 0.5 to 1 over the shorter 0.63 s, then stays at 1 because Lerp clamps.
	/// </summary>
	private IEnumerator Walk2(float timeScale)
	{
		float currentTime = 0f;
		float duration1 = 0.9f * timeScale; 
		float rollbackScreenTime = 0.1f * timeScale; 
		float durationMoveTime = 0.7f * timeScale;

		float timeValue1 = 0f;
		float timeValue2 = 0f;
		float timeValue3 = 0f;
		if (duration1 > 0f)
		{
			timeValue1 = 1f / duration1;
		}
		if (rollbackScreenTime > 0f)
		{
			timeValue2 = 1f / rollbackScreenTime;
		}
		if (durationMoveTime > 0f)
		{
			timeValue3 = 1f / durationMoveTime;
		}

		float totalTime1 = 0f;

		while (currentTime <= duration1)
		{
			currentTime += Time.deltaTime;

			totalTime1 = currentTime * timeValue1;
			shader.SetFloat("_Duration1", Mathf.Lerp(0.8f, 1.2f, totalTime1)); 
			shader.SetFloat("_Duration2", Mathf.Lerp(0f, Start_Duration, totalTime1)); 
			shader.SetFloat("_MovingTime", Mathf.Lerp(0.5f, 1f, currentTime * timeValue3));

			// Once 80% of duration1 has passed (about 0.648 s at scale 0.9), the lamp stops,
			// _Duration1 goes back to its start value and the coroutine ends early, so the loop
			// never runs its full length. This check comes before the yield, so all of it happens
			// in the same frame.
			if (totalTime1 > 0.8f && !wasShownResult) 
			{
				lamp.Stop(); 
				wasShownResult = true;
				ArchLogger.DebugHighlight("[End] search[Walk2] = " + (Time.time - searchStartTime) + " / wasShownResult = " + wasShownResult);
				shader.SetFloat("_Duration1", Start_Duration); 
				yield break;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Eases _BlendTime in quadratically: at half the duration it reads 0.25.
	/// </summary>
	private IEnumerator BlendAlpha(float timeScale)
	{
		float currentTime = 0f;
		float duration = 0.7f * timeScale; 
		float timeValue = 0f;

		if (duration > 0f)
		{
			timeValue = 1f / duration;
		}
		while (currentTime <= duration)
		{
			currentTime += Time.deltaTime;
			// Pow is not clamped, so the last frame's value can go above 1 until the line after
			// the loop sets exactly 1.
			shader.SetFloat("_BlendTime", Mathf.Pow(currentTime * timeValue, 2f));
			yield return new WaitForEndOfFrame();
		}
		shader.SetFloat("_BlendTime", 1f);
		ArchLogger.Debug("[End] search[BlendAlpha] = " + (Time.time - searchStartTime));
	}

	/// <summary>
	/// Shakes the background for 0.5 s with randomness 0 and no snapping. The strong shake has four
	/// times the x/y strength and vibrato 50 against 12, and the z strength moves it in depth as
	/// well.
	/// </summary>
	public void MoveLeftRight(bool isStrong)
	{
		if (isStrong)
		{
			transBackGround.DOShakePosition(0.5f, new Vector3(100f, 100f, 600f), 50, 0f, false);
		} else
		{
			transBackGround.DOShakePosition(0.5f, new Vector3(25f, 25f, 300f), 12, 0f, false);
		}
	}

	/// <summary>
	/// The x strength is zero, so only vertical and depth movement happen.
	/// </summary>
	public void MoveUpDown(bool isStrong)
	{
		if (isStrong)
		{
			transBackGround.DOShakePosition(0.5f, new Vector3(0f, 100f, 600f), 50, 0f, false);
		} else
		{
			transBackGround.DOShakePosition(0.5f, new Vector3(0f, 25f, 300f), 12, 0f, false);
		}
	}

	/// <summary>
	/// The string form of StopCoroutine and StartCoroutine lets a new call cancel a sequence still
	/// waiting; tweens already started keep running.
	/// </summary>
	public void RotateEffect(float angle = 4.0f)
	{
		StopCoroutine("ShowRotateBG");
		StartCoroutine("ShowRotateBG", angle);
	}

	/// <summary>
	/// With the default angle of 4 the z rotation goes -4, 4, -2 and then 0. The second tween lasts
	/// 0.1 s but the next one starts after 0.05 s, so the later tween starts while the earlier is
	/// still running.
	/// </summary>
	private IEnumerator ShowRotateBG(float angle)
	{
		transBackGround.DOLocalRotate(new Vector3(0f, 0f, -angle), 0.1f, RotateMode.Fast);
		yield return new WaitForSeconds(0.1f);
		transBackGround.DOLocalRotate(new Vector3(0f, 0f, angle), 0.1f, RotateMode.Fast);
		yield return new WaitForSeconds(0.05f);
		transBackGround.DOLocalRotate(new Vector3(0f, 0f, -angle * 0.5f), 0.05f, RotateMode.Fast);
		yield return new WaitForSeconds(0.05f);
		transBackGround.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.05f, RotateMode.Fast);
	}

	/// <summary>
	/// Blur on puts the blur shader on the material with the current day or night texture as
	/// _MainTex. Blur off goes back to the search shader, snaps _NightAmount to match isNight and
	/// resets _MainTex to the day texture. Both paths rebuild the sprite from the chosen texture;
	/// _SubTex is not reassigned here.
	/// </summary>
	private void ChangeShader(bool isBlur)
	{
		Texture2D texture2D;
		if (isBlur)
		{
			shader.SetShader(true);
			if (isNight)
			{
				ArchLogger.Debug("[ChangeShader] Blur ON / _MainTex : Night");
				texture2D = textureNightTime;
			} else
			{
				ArchLogger.Debug("[ChangeShader] Blur ON / _MainTex : Day");
				texture2D = textureDayTime;
			}
			shader.SetTexture("_MainTex", texture2D);
		} else
		{
			shader.SetShader(false);
			if (isNight)
			{
				ArchLogger.Debug("[ChangeShader] Blur OFF / _MainTex : Night");
				shader.SetFloat("_NightAmount", 1f);
			} else
			{
				ArchLogger.Debug("[ChangeShader] Blur OFF / _MainTex : Day");
				shader.SetFloat("_NightAmount", 0f);
			}
			texture2D = textureDayTime;
			shader.SetTexture("_MainTex", textureDayTime);
		}
		if (BackGround.sprite != null) Destroy(BackGround.sprite);
		BackGround.sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
	}

	public void SetBlurEffect(bool BlurOn)
	{
		ArchLogger.Debug("SET: Blur = " + BlurOn);

		// Moving the background back to its start position clears any offset a shake left behind.
		if (transBackGround.localPosition != GlobalConfig.InitBGPos)
		{
			transBackGround.localPosition = GlobalConfig.InitBGPos;
		}
	
		if (BlurOn)
		{
			ChangeShader(true);

			// The blur values are written only if the swap to the blur shader happened; turning
			// blur off zeroes them before swapping back.
			if (shader.IsUsingShader2)
			{
				shader.SetColor("_Color", new Color(0f, 0f, 0f, 0));
				shader.SetFloat("_Duration", Start_Duration);
				shader.SetFloat("_Weight", 1.3f);
				shader.SetFloat("_BlackAmount", 0.33f);
			}
		} else
		{
			if (shader.IsUsingShader2)
			{
				shader.SetFloat("_Weight", 0f);
				shader.SetFloat("_BlackAmount", 0f);
			}
			ChangeShader(false);
		}
	}

	/// <summary>
	/// Lerps _Weight from fromWegiht to toWegiht; a curTime above 0 starts the blend part way
	/// through.
	/// </summary>
	private IEnumerator MotionBlur(float fromWegiht, float toWegiht, float duration, float curTime)
	{
		while (curTime <= duration)
		{
			yield return new WaitForEndOfFrame();
			curTime += Time.deltaTime;
			shader.SetFloat("_Weight", Mathf.Lerp(fromWegiht, toWegiht, curTime / duration));
		}
		yield return null;
	}
}
