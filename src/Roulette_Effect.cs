/*
 * Plays a timed reveal of a character. Show loads the skin texture and name, resets every animated
 * part, then starts a chain of coroutines. After a five-second hold, fifteen feathers burst out
 * from the centre with random size, tilt and distance. Meanwhile DOTween scales in the character
 * and wings and a white flash fades, and the wings drift for three seconds before the confirm
 * button appears. _Awake must cache the named children before Show runs, and OnclickClose only
 * hides the panel by alpha.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;

public class Roulette_Effect : MonoBehaviourInstance<Roulette_Effect> {

	private GameObject objConfirmBtn;
    private GameObject objBackShade;
    private GameObject objBackLight_1;
    private GameObject objBackLight_2;
    private UITexture character;
    private UILabel character_name;

    private UISprite sprShadeWhite;

    private Transform transWing_Left;
	private Transform transWing_Right;
	private Transform transCharacter;
	private Transform transFeather_01;
	private Transform transFeather_02;
	private Transform transFeather_03;
	private Transform transFeather_04;
	private Transform transFeather_05;

	private GameObject objFeathers;
	private GameObject[] arrFeather;
	/// <summary>
	/// Rest positions captured in _Awake; each run restarts the feathers from them, because the
	/// burst moves them away.
	/// </summary>
	private Vector3[] vecOriginFeather;

	private AnimationCurve Move_Curve;
	/// <summary>
	/// Three keys reused on every run to rebuild Move_Curve.
	/// </summary>
	private Keyframe[] arrMove_Keyframe = new Keyframe[3];    

	protected override void _Awake(){
        objFeathers = transform.Find("Obj_Feathers").gameObject;

        arrFeather = new GameObject[15];
        vecOriginFeather = new Vector3[15];

        for(byte i=0; i<15; i++){
            // Children must be named Spr_Feather_0 through Spr_Feather_14; a missing one makes
            // Find return null and the .gameObject access throw.
            arrFeather[i] = objFeathers.transform.Find(string.Format("Spr_Feather_{0}", i)).gameObject;
        
            vecOriginFeather[i] = arrFeather[i].transform.localPosition;
        }

        character = transform.Find("Spr_Character").GetComponent<UITexture>();
		objBackShade = transform.Find("Spr_Back_Shade").gameObject;
		objBackLight_1 = transform.Find("Spr_Back_Light_1").gameObject;
		objBackLight_2 = transform.Find("Spr_Back_Light_2").gameObject;
        character_name = character.transform.Find("Label_Name").GetComponent<UILabel>();

        sprShadeWhite = this.transform.Find("Spr_Shade_White").GetComponent<UISprite>();
		objConfirmBtn = this.transform.Find("Btn_Confirm").gameObject;
		transWing_Left = this.transform.Find("Spr_Wing_Left");
		transWing_Right = this.transform.Find("Spr_Wing_Right");
		transCharacter = this.transform.Find("Spr_Character");
	}

	private void InitBeforeRankUpEffect(){
		objConfirmBtn.SetActive(false);
		objBackShade.SetActive(true);
        objFeathers.SetActive(false);
        objBackLight_1.SetActive(true);
        objBackLight_2.SetActive(true);
        EffectControl.Init_Obj_Before_Play(transWing_Right.gameObject, new Vector2(76,-57), new Vector2(0.2f, 0.8f));
		EffectControl.Init_Obj_Before_Play(transWing_Left.gameObject, new Vector2(-76,-57), new Vector2(0.2f, 0.8f));
		EffectControl.Init_Obj_Before_Play(transCharacter.gameObject, new Vector2(0f, 0f), new Vector2(0f, 0f));          

        // Zero scale lets the DOScale calls in EffectStep1 grow these from nothing.
        transCharacter.localScale = Vector3.zero;
		transWing_Left.localScale = Vector3.zero;
		transWing_Right.localScale = Vector3.zero;

		transCharacter.gameObject.SetActive(true);
		transWing_Right.gameObject.SetActive(true);
		transWing_Left.gameObject.SetActive(true);

		// Puts each feather back at its rest position at zero scale, undoing the previous run's
		// outward move and shrink.
		for(byte idx=0; idx<vecOriginFeather.Length; idx++){
			arrFeather[idx].transform.localPosition = vecOriginFeather[idx];
			arrFeather[idx].transform.localScale = Vector3.zero;
		}
	}

    public void Show(string char_name, int skinType)
    {
        character.mainTexture = GameDB.character.GetSkinTexture(skinType);
        character_name.text = char_name;

        InitBeforeRankUpEffect();
        StartRankUpEffectStep();
    }

    private void StartRankUpEffectStep(){
		StartCoroutine(EffectStep1());
	}

	IEnumerator EffectStep1(){
        // Restores visibility after OnclickClose has zeroed the panel alpha.
        gameObject.GetComponent<UIPanel>().alpha = 1;

		// Time from Show to the confirm button: 5 + 0.1 + 0.1 + 3 = 8.2 seconds.
		yield return new WaitForSeconds(5);
        sprShadeWhite.gameObject.SetActive(true);
		
		SetFeatherRandomOption_Step1();

		yield return new WaitForSeconds(0.1f);

		gameObject.GetComponent<UIPanel>().alpha = 1;
		EffectControl.Play_Alpha_From_To(sprShadeWhite.gameObject, 0.4f, 0.65f, 0f);

		// The character ends at 1.5 times its size and the wings at normal size.
		transCharacter.DOScale(1.5f, 0.3f);
		transWing_Right.DOScale(1f, 0.2f);
		transWing_Left.DOScale(1f, 0.2f);
		transWing_Right.DOLocalRotate(new Vector3(0f, 0f, 34f), 0.2f, RotateMode.Fast);
		transWing_Left.DOLocalRotate(new Vector3(0f, -180f, 34f), 0.2f, RotateMode.Fast);

		transWing_Right.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f, RotateMode.Fast);
		transWing_Left.DOLocalRotate(new Vector3(0f, -180f, 0f), 0.2f, RotateMode.Fast);

		yield return new WaitForSeconds(0.1f);

		StartCoroutine(EffectStep2());
	}

	IEnumerator EffectStep2(){
		transWing_Right.DOLocalRotate(new Vector3(0f, 0f, -3f), 3f, RotateMode.Fast);
        transWing_Left.DOLocalRotate(new Vector3(0f, -180f, -3f), 3f, RotateMode.Fast);

        yield return new WaitForSeconds(3f);

        // Only now can the user dismiss the effect, after the wings finish drifting.
        objConfirmBtn.SetActive(true);
	}

	private void SetFeatherRandomOption_Step1(){
		float option = 0f;
		float randomValue = 0f;

		Vector3 v3Distination = new Vector3();

        arrMove_Keyframe[0] = new Keyframe(0f, 0f);
        // The curve reaches 0.85 at time 0.4 but only 1 at 2.5, so each feather covers most of its
        // distance early and then slows.
        arrMove_Keyframe[1] = new Keyframe(0.4f, 0.85f);
        arrMove_Keyframe[2] = new Keyframe(2.5f, 1f);


        Move_Curve = new AnimationCurve(arrMove_Keyframe);


		int rand;
		for(byte idx=0; idx<arrFeather.Length; idx++){
		
            option = UnityEngine.Random.Range(1.25f, 1.5f);
			// Integer arguments select the integer overload, so this is 1 to 4; it sets both the
			// offset and the tilt.
			randomValue = UnityEngine.Random.Range(1, 5);

			arrFeather[idx].transform.localScale = new Vector3(option, option);

			// The offset only picks a direction. Example: rest (20,0,0), option 1.3 and
			// randomValue 2 give (22.6,2.6,2.6), whose normalised vector points mostly along +x.
			arrFeather[idx].transform.localPosition = new Vector3(option* randomValue	+ arrFeather[idx].transform.localPosition.x,
												option* randomValue	+ arrFeather[idx].transform.localPosition.y,
												option* randomValue	+ arrFeather[idx].transform.localPosition.z);

			rand = UnityEngine.Random.Range(0, 2);

			// rand is 0 or 1, so half the feathers are mirrored on Y; the Z tilt ranges from -60
			// to -240 degrees.
			arrFeather[idx].transform.localRotation = Quaternion.Euler(0, 180* rand, -60*randomValue);

			v3Distination = (arrFeather[idx].transform.localPosition- Vector3.zero).normalized;

			// Each feather then starts from the centre and travels 300 to 499 units along that
			// direction over 3 seconds.
			arrFeather[idx].transform.localPosition = new Vector2(0, 0);

            arrFeather[idx].transform.DOLocalMove(v3Distination*UnityEngine.Random.Range(300, 500), 3f, true).SetEase(Move_Curve);

            // One coroutine per feather, all started in the same frame, so the feathers animate
            // together.
            StartCoroutine(SetFeatherEffect_Step2(idx, option));
		}

		
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.RESULT_LEAGUE_UP);
		objFeathers.SetActive(true);
	}

	IEnumerator SetFeatherEffect_Step2(byte featherIndex, float option){

		arrFeather[featherIndex].GetComponent<UISprite>().alpha = 1;
        yield return new WaitForSeconds(0.3f);

        // After 0.3 seconds each feather spins a further 100 degrees on Z and shrinks to 35
        // percent of its starting scale, e.g. 1.4 becomes 0.49.
        arrFeather[featherIndex].transform.DOLocalRotate(new Vector3(0, 0, 100), 4f, RotateMode.WorldAxisAdd);
		arrFeather[featherIndex].transform.DOScale(option*.35f, 2f);
		EffectControl.Play_Alpha_From_To(arrFeather[featherIndex], 3, 1, 0);

	}

	public void OnclickClose(){
		// Only the panel alpha changes; the next Show resets the parts and sets the alpha back to
		// 1.
		GetComponent<UIPanel>().alpha = 0;
	}
}
