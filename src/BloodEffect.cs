/*
 * Drives a full-screen overlay that shows the player's health level with blood spots, a background
 * layer, a pulsing vessel layer and a heartbeat sound. OnInit picks the source of level changes
 * once: the observer's update event or the event manager's health event. Either handler stores the
 * target in goaltHealthStatus and restarts CheckStatusAndChangeStatus when it differs from
 * curHealthStatus. Each pass of that coroutine moves the shown level one step up, or straight
 * down, applies the objects and tweens for that level, waits half a second, and repeats while
 * still below target. The looping animations keep going by calling themselves from tween
 * completion and flipping a bool each time.
 */
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using DG.Tweening;

public class BloodEffect : Ingame_Panel<BloodEffect>
{
	/// <summary>
	/// Holds at least seven spots, since two loops index 0–6. Spots 0–2 fade in at SLIGHT and spots
	/// 3–6 at SERIOUS.
	/// </summary>
	public GameObject[] Blood;
	/// <summary>
	/// Only two entries are used. Back[0] is the background that the SERIOUS and CRITICAL alpha
	/// loops fade, and Back[1] is the layer that PlayBloodVesselScale scales and fades.
	/// </summary>
	public GameObject[] Back;
	public UISprite sprBackAlpha_Black;
	/// <summary>
	/// This is the level on screen, and goaltHealthStatus is the level being moved toward. They are
	/// compared with &lt; and &gt; and stepped with += 1, so the enum's numeric order is treated as
	/// rising severity.
	/// </summary>
	public HealthStatus curHealthStatus;
	public HealthStatus goaltHealthStatus;

	public bool flagGUI = false;

	/// <summary>
	/// Used only by GetRectPos as the cell size.
	/// </summary>
	private float fHeight = 30;
	private float fWidth = 80;

    /// <summary>
    /// Each looping method reads its flag to pick the half of the cycle to play, then flips it so
    /// the next callback plays the other half.
    /// </summary>
    private bool isBloodVesselScaleUp;
    private bool isBloodVesselScaleUp_Slow;
    private bool isBloodBGFadeOn_SERIOUS;
    private bool isBloodBGFadeOn_CRITICAL;

    // Use this for initialization
	protected override void _Awake()
	{
		SetOption (Options.Static);
        // Looked up by child name, so this replaces any value set on the field beforehand.
        sprBackAlpha_Black = transform.Find("Spr_BloodAlpha_Black").GetComponent<UISprite>();
	}

	protected override void OnClose()
	{
		// Closing stops the stepping coroutine and the heartbeat but leaves the overlay objects in
		// their current state.
		EndPanel();
	}

	protected override void OnInit()
	{
        // The source chosen here must match the one _OnDestroy unsubscribes from, so both use the
        // same observer-null test.
        if(Ingame.inst.observer != null){
            Ingame.inst.observer.OnUpdated += ObserveSetStatus;
        }else{
            Ingame.inst.eventManager.OnUpdateHealthStatus += SetStatus;
        }
	}

	protected override void _OnDestroy()
	{
        // Ingame.inst is checked first, so nothing is unsubscribed if it is already null at
        // destruction.
        if (Ingame.inst != null && Ingame.inst.observer != null) {
            Ingame.inst.observer.OnUpdated -= ObserveSetStatus;
        }else if(Ingame.inst != null){
            Ingame.inst.eventManager.OnUpdateHealthStatus -= SetStatus;
        }
	}

	// ########### 클리어
	private void EndPanel()
	{
		// A stop by name only ends coroutines that were started by name. That covers
		// CheckStatusAndChangeStatus but not SetBlood_SLIGHT or SetBlood_SERIOUS.
		StopCoroutine("CheckStatusAndChangeStatus");
		
		SoundManager.Instance.GetFx().StopSoundHeartBeat();
	}

	private Rect GetRectPos(int raw, int column)
	{
		// raw sets the x offset and column sets the y offset up from mid-screen. For example, raw
		// 2 and column 1 give x 160, y Screen.height*0.5+30 and an 80x30 size.
		return new Rect(fWidth * raw, Screen.height * 0.5f + fHeight * column, fWidth, fHeight);
	}

    public void ObserveSetStatus()
    {
        // A dead target skips the step-by-step change: the level is forced to NORMAL and
        // everything is hidden at once.
        if (Ingame.inst.observer.targetPlayerInfo.IsDead())
        {
            StopCoroutine("CheckStatusAndChangeStatus");
            curHealthStatus = HealthStatus.NORMAL;
            SetObjStatus_NORMAL_SCRATCHED();
            SoundManager.Instance.GetFx().StopSoundHeartBeat();
            return;
        }

        goaltHealthStatus = Ingame.inst.observer.targetPlayerInfo.fieldCharacter.characterHealthStatus;
        if (curHealthStatus != goaltHealthStatus)
        {
            // Stopping before starting keeps a single stepping chain running when updates arrive
            // quickly.
            StopCoroutine("CheckStatusAndChangeStatus");
            StartCoroutine("CheckStatusAndChangeStatus");
        }
    }

	public void SetStatus(HealthStatus _healthStatus)
	{
        goaltHealthStatus = _healthStatus;
        if (curHealthStatus != goaltHealthStatus)
        {
            StopCoroutine("CheckStatusAndChangeStatus");
            StartCoroutine("CheckStatusAndChangeStatus");
        }
	}

	/// <summary>
	/// If the levels are consecutive values in switch order, going from NORMAL to SERIOUS takes
	/// three passes, NORMAL→SCRATCHED→SLIGHT→SERIOUS, about 0.5s apart, so each level's effects
	/// play in turn.
	/// </summary>
	IEnumerator CheckStatusAndChangeStatus()
	{
		ShowBloodEffectByUserStatus();

		// After the wait the chain restarts itself by name, so EndPanel can still stop it. The
		// restart is skipped once play has ended or the target is reached.
		yield return new WaitForSeconds(0.5f);

		// 이펙트가 다 끝나고도, curHealthStatus가 goaltHealthStatus보다 낮으면 코루틴 재실행
		if (GlobalData.ModeStatus != GameMode.PLAYEND && curHealthStatus < goaltHealthStatus)
			StartCoroutine("CheckStatusAndChangeStatus");
	}

	public void CheckCurHealthStatus()
	{
		if (curHealthStatus != goaltHealthStatus)
		{
			// Rising levels advance one step per call, while a lower target is applied in one
			// jump.
			if (goaltHealthStatus > curHealthStatus)
				curHealthStatus += 1;
			else
				curHealthStatus = goaltHealthStatus;	// 타겟의 HealthStatus가 낮아질 수도 있으므로
		}
	}

	public void ShowBloodEffectByUserStatus()
	{
		// Records whether the level shown before this step was above SCRATCHED. Objects are then
		// hidden on a drop to NORMAL or SCRATCHED, but not when the display was already at those
		// levels.
		bool reset = false;

		if (curHealthStatus > HealthStatus.SCRATCHED)
			reset = true;

		CheckCurHealthStatus();

		switch (curHealthStatus)
		{
			case HealthStatus.NORMAL:
			case HealthStatus.SCRATCHED:
				if (reset) SetObjStatus_NORMAL_SCRATCHED();
				SoundManager.Instance.GetFx().StopSoundHeartBeat();
				break;

			case HealthStatus.SLIGHT:
				SetObjStatus_SLIGHT();
				// Started from an IEnumerator, so EndPanel's stop by name does not cancel this
				// staggered fade.
				StartCoroutine(SetBlood_SLIGHT());
				SoundManager.Instance.GetFx().StopSoundHeartBeat();
				break;

			case HealthStatus.SERIOUS:
				SetObjStatus_SERIOUS();
				StartCoroutine(SetBlood_SERIOUS());
				PlayBloodBGAlpah_SERIOUS();
				SoundManager.Instance.GetFx().StopSoundHeartBeat();
				break;

			case HealthStatus.CRITICAL:
				SetObjStatus_CRITICAL();
                PlayBloodBGAlpah_CRITICAL();
				// Kills any running scale tweens on Back[1] before starting a new pulse, so
				// repeated CRITICAL passes do not stack loops.
				StopBloodVessel();
				PlayBloodVesselScale();
				SoundManager.Instance.GetFx().PlaySoundHeartBeat();
				break;
		}
	}
    public void PlayBloodVesselScale(){
        // Each tween completion calls back here, so the pulse ends by itself once the shown level
        // leaves CRITICAL. One cycle scales to 1.02 in 0.2s with alpha 0.7→1, then back to 1 over
        // 0.5s with alpha 1→0.7.
        if (curHealthStatus != HealthStatus.CRITICAL)
        {
            return;
        }

        if(isBloodVesselScaleUp){
            isBloodVesselScaleUp = false;
            Back[1].transform.DOScale(1.02f,0.2f).OnComplete(PlayBloodVesselScale);
			EffectControl.Play_Alpha_From_To(Back[1],0.2f,0.7f,1,UITweener.Style.Once);
        }else{
            isBloodVesselScaleUp = true;
            Back[1].transform.DOScale(1f,0.5f).OnComplete(PlayBloodVesselScale);
			EffectControl.Play_Alpha_From_To(Back[1],0.5f,1f,0.7f,UITweener.Style.Once);
        }
    }
    public void PlayBloodVesselScale_Slow(){

        // This variant has no level check, so only killing the Back[1] transform tweens ends it.
        // Its cycle is 0.1s up to 1.02 and 3s back to 1.
        if(isBloodVesselScaleUp_Slow){
            isBloodVesselScaleUp_Slow = false;
            Back[1].transform.DOScale(1.02f,0.1f).OnComplete(PlayBloodVesselScale_Slow);
        }else{
            isBloodVesselScaleUp_Slow = true;
            Back[1].transform.DOScale(1,3f).OnComplete(PlayBloodVesselScale_Slow);
        }
    }
	public void PlayBloodBGAlpah_SERIOUS(){
        // Alternates a 0.3s fade from 0.4 to 0.7 with a 0.7s fade from 0.7 to 0.4. It passes this
        // component and its own method name along with the tween.
        if(isBloodBGFadeOn_SERIOUS){
            isBloodBGFadeOn_SERIOUS = false;
            EffectControl.Play_Alpha_From_To(Back[0],0.3f,0.4f,0.7f,UITweener.Style.Once,this,"PlayBloodBGAlpah_SERIOUS");
        }else{
            isBloodBGFadeOn_SERIOUS = true;
            EffectControl.Play_Alpha_From_To(Back[0],0.7f,0.7f,0.4f,UITweener.Style.Once,this,"PlayBloodBGAlpah_SERIOUS");
        }
    }
    public void PlayBloodBGAlpah_CRITICAL(){
        // Same alternation as the SERIOUS loop but quicker: 0.2s up and 0.5s down.
        if(isBloodBGFadeOn_CRITICAL){
            isBloodBGFadeOn_CRITICAL = false;
            EffectControl.Play_Alpha_From_To(Back[0],0.2f,0.4f,0.7f,UITweener.Style.Once,this,"PlayBloodBGAlpah_CRITICAL");
        }else{
            isBloodBGFadeOn_CRITICAL = true;
			EffectControl.Play_Alpha_From_To(Back[0],0.5f,0.7f,0.4f,UITweener.Style.Once,this,"PlayBloodBGAlpah_CRITICAL");
        }
    }

    public void StopBloodBGAlpah(){
	    // Clearing onFinished on the TweenAlpha removes the handler that fires when the fade
	    // finishes, which stops the alpha loops from calling themselves again.
	    if(Back[0].GetComponent<TweenAlpha>()){
            Back[0].GetComponent<TweenAlpha>().onFinished = null;
        }
    }
    public void StopBloodVessel(){
		Back [1].transform.DOKill ();
    }

	public void SetObjStatus_NORMAL_SCRATCHED()
	{
		// The fixed counts 7 and 2 require Blood and Back to have at least that many entries.
		for (int i=0; i<7; i++){
			Blood[i].SetActive (false);
		}
		for (int i=0; i<2; i++){
			Back[i].SetActive(false);
		}
		if( sprBackAlpha_Black.gameObject.activeSelf){
			sprBackAlpha_Black.gameObject.SetActive(false);
		}
    }

	public void SetObjStatus_SLIGHT()
	{
		Back [0].SetActive (false);
		Back [1].SetActive (false);

		Blood [3].SetActive (false);
		Blood [4].SetActive (false);
		Blood [5].SetActive (false);
		Blood [6].SetActive (false);

		if (sprBackAlpha_Black.gameObject.activeSelf) {
			sprBackAlpha_Black.gameObject.SetActive (false);
		}
	}
	
	public void SetObjStatus_SERIOUS()
	{
		Back [0].SetActive (true);
		Back [1].SetActive (false);

		// SERIOUS dims spots 0–2 to 0.7, and CRITICAL sets all seven back to 1.
		Blood [0].GetComponent<UISprite> ().alpha = 0.7f;
		Blood [1].GetComponent<UISprite> ().alpha = 0.7f;
		Blood [2].GetComponent<UISprite> ().alpha = 0.7f;

		if (sprBackAlpha_Black.gameObject.activeSelf) {
			sprBackAlpha_Black.gameObject.SetActive (false);
		}
    }

	public void SetObjStatus_CRITICAL()
	{
		// CRITICAL shows every spot at full alpha at once rather than fading them in.
		for (int i = 0; i < 7; i++) {
			Blood [i].GetComponent<UISprite> ().alpha = 1f;
			Blood [i].SetActive (true);
		}

        Back[0].SetActive(true);
		Back [1].SetActive (true);

		Blood [1].SetActive (true);
		Blood [2].SetActive (true);

		if (sprBackAlpha_Black.gameObject.activeSelf) {
			sprBackAlpha_Black.gameObject.SetActive (false);
		}
	}

	IEnumerator SetBlood_SLIGHT()
	{
		// Spots 0 and 1 start together and spot 2 starts 0.25s later. Each fades from 0.5 to 0.6
		// over 0.2s.
		ShowBloodSpot(0, 0.5f, 0.6f, 0.2f);
		ShowBloodSpot(1, 0.5f, 0.6f, 0.2f);
		yield return new WaitForSeconds(0.25f);
		ShowBloodSpot(2, 0.5f, 0.6f, 0.2f);
	}

	IEnumerator SetBlood_SERIOUS()
	{
		// Spots 3–6 start 0.2s apart, so the last starts 0.6s after the first. Each fades from 0.6
		// to 0.7.
		ShowBloodSpot(3, 0.6f, 0.7f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		ShowBloodSpot(4, 0.6f, 0.7f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		ShowBloodSpot(5, 0.6f, 0.7f, 0.2f);
		yield return new WaitForSeconds(0.2f);
		ShowBloodSpot(6, 0.6f, 0.7f, 0.2f);
	}

	public void ShowBloodSpot(int _bloodSpotIndex, float _fromAlpha, float _toAlpha, float _fadeTime = 0.2f)
	{
		EffectControl.Play_Alpha_From_To(Blood[_bloodSpotIndex].gameObject, _fadeTime, _fromAlpha, _toAlpha, UITweener.Style.Once);
	}

	public void ShowBloodSpot(int _bloodSpotIndex, Vector2 _Scale, Vector2 _Pos, float _fromAlpha, float _toAlpha, float _fadeTime = 0.2f)
	{
        // The Vector2 values convert to Vector3 with z set to 0, for both scale and position.
        Blood[_bloodSpotIndex].transform.localScale = _Scale;
        Blood[_bloodSpotIndex].transform.localPosition = _Pos;
		EffectControl.Play_Alpha_From_To(Blood[_bloodSpotIndex].gameObject, _fadeTime, _fromAlpha, _toAlpha, UITweener.Style.Once);
    }
	
	public void SetBloodBG(float _toAlpha, float _fadeTime)
	{
		// Fades from the current alpha to _toAlpha, unlike the From_To variants, which set a start
		// value.
		EffectControl.Play_Alpha(Back[0].gameObject, _fadeTime, _toAlpha);
	}

	public void SetBloodVesselAlpha(float _toAlpha, float _fadeTime)
	{
        EffectControl.Play_Alpha(Back[1].gameObject, _fadeTime, _toAlpha);
    }

	public void SetBloodVesselAlpha_From_To(float _fromAlpha, float _toAlpha, float _fadeTime)
	{
		EffectControl.Play_Alpha_From_To(Back[1].gameObject, _fadeTime, _fromAlpha, _toAlpha, UITweener.Style.Once);
    }

	public void SetBloodAlphaBlack(float _fromAlpha, float _toAlpha, float _fadeTime)
	{
        // Fades the black overlay that the SetObjStatus methods turn off whenever it is active.
        EffectControl.Play_Alpha_From_To(sprBackAlpha_Black.gameObject, _fadeTime, _fromAlpha, _toAlpha, UITweener.Style.Once);
    }
}
