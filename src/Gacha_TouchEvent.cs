/*
 * Drives a hold-to-charge glow. press() and release() toggle presscheck, and Update grows the glow
 * while it is held and shrinks it when released. Once fully charged, it locks into the success
 * animation.
 */
using UnityEngine;

public class Gacha_TouchEvent : MonoBehaviour
{
	#region Variable
	UISprite bg, finger;
	public Animator anim;
	public ParticleSystem fx;
	float finger_y;
	Transform fx_pos;
	float fx_y = 128;
	int bg_y = 8;
	public bool presscheck = false;
	#endregion

	#region Start, Method, Update
	void Start()
	{
		bg = gameObject.transform.Find("GlowAnimation/BgGlow").gameObject.GetComponent<UISprite>();
		finger = gameObject.transform.Find("GlowAnimation/FingerGlow").gameObject.GetComponent<UISprite>();
		fx_pos = fx.gameObject.transform;
		bg.enabled = false;
	}

	public void press()
	{
		presscheck = true;
	}

	public void release()
	{
		presscheck = false;
	}

	/// <summary>
	/// Each held frame adds 6 to bg_y and 0.025 to the finger fill, and moves the effect down by
	/// 6.2. Starting from 8, 42 frames reach 260, where neither the grow branch nor the shrink
	/// branch applies, so a release no longer undoes it.
	/// </summary>
	void Update()
	{
		//  뭉치기
		if (presscheck == true && bg_y < 260)
		{
			if (!bg.enabled)
				bg.enabled = true;
			fx.Play();
			anim.Play("Gacha_Text_On");
			bg.SetDimensions(240, bg_y);
			finger.fillAmount = finger_y;
			fx_pos.localPosition = new Vector3(0, fx_y, 0);
			fx_y -= 6.2f;
			finger_y += 0.025f;
			bg_y += 6;
		}
		//  펴기
		else if (bg_y > 8 && bg_y < 260)
		{
			anim.Play("Gacha_Text_Off");
			bg.SetDimensions(240, bg_y);
			finger.fillAmount = finger_y;
			fx_pos.localPosition = new Vector3(0, fx_y, 0);
			fx_y += 6.2f;
			finger_y -= 0.025f;
			bg_y -= 6;
		}
		//  뭉쳐진 상태
		else if (bg_y >= 250)
		{
			anim.Play("Gacha_Success");
			fx.Stop();
		}

		if (bg_y <= 8)
		{
			if (bg.enabled)
				bg.enabled = false;
			fx.Stop();
		}
	}

	void OnDisable()
	{
		finger.fillAmount = 0;
		bg.SetDimensions(240, 8);
		fx_pos.localPosition = new Vector3(0, fx_y, 0);
		fx_y = 128;
		bg_y = 8;
		finger_y = 0;
	}
	#endregion
}
