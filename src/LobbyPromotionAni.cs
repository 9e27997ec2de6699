/*
 * Plays a lobby panel's character promotion animation, with a success branch and a failure branch.
 * SetAni opens the panel, stores the outcome and the current and next grades, resets every
 * animated object to its start pose, fills in the character's name, portrait and current stars,
 * and starts a chain of DOTween tweens (Step1 to Step4). Step4 hands off to one of two coroutines
 * that run a fixed timeline of fades, scaling and movement, then close the panel after a delay
 * unless the confirm button closed it first. Several small self-restarting coroutines animate
 * sizes and alphas in steps, sharing their progress through instance fields.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using BlackSurvival.Model;

public class LobbyPromotionAni : Lobby_Panel<LobbyPromotionAni>
{
    /// <summary>
    /// True from InitObjBeforStartPromoAni until the end of Close, so callers can tell whether a
    /// promotion animation is in progress.
    /// </summary>
    public bool IsDoingAction { get; private set; }
    
	
    private GameObject	objSubject;
    private Transform	transSubject;
    private GameObject	objLope;
    private GameObject	objSkipBtn;
    private Transform	transPromoCharGrade;
    private UILabel		lbPromoInfo;
    private UILabel		lbPromoSubInfo;
    private UILabel		lbName;
    private UILabel		lbBtnSkipOk;
    private UISprite	sprClip;
    private UITexture	texCharProfileImg;
    private UISprite	sprEffectPromoRating;
    private UISprite	sprNextGradeStar;
    private UISprite	sprSubjectEffect_White;
    private Transform	transSubjectFrame;
    private UISprite	sprSubjectFrame;
    private UISprite	sprWhiteEffect;
    private UISprite	sprWing_Left;
    private Transform	transWing_Left;
    private UISprite	sprWing_Right;
    private Transform	transWing_Right;
    private UISprite    sprSpinLight_Front;
    private Transform   transSpinLight_Front;
    private UISprite    sprSpinLight_Back;
    private Transform   transSpinLight_Back;
    /// <summary>
    /// Shared by OnInitSubjectEffect and IePlaySubjectEffect as the running alpha of the subject's
    /// white glow.
    /// </summary>
    private float       fSubjectEffect;
    private float       fWingEffectAlpha;
    private float       fWingEffectBackAlpha;
    private float       fWingAlpha;
    private float       fLabelPromoAlpha;
    private int         nWingW;
    private int         nWingH;
    private int         nPromoW; // 승급 등급 이펙트 크기 W
    private int         nPromoH; // 승급 등급 이펙트 크기 H
    /// <summary>
    /// Running font size shared by OnInitCharacterUpradeLabel, IePlaytLabelPromotion and
    /// OnInitFailLabel.
    /// </summary>
    private int         nLabelPromoSize;
    private Character selectedCharacter;
    /// <summary>
    /// Grade shown before the animation; both grades must be set before ShowUpgrade runs, which
    /// SetAni does.
    /// </summary>
    private CharacterGrade charPromoCurGrade;
    private CharacterGrade charPromoNextGrade;
    /// <summary>
    /// Read by Step4 to choose between ShowPromo_Success and ShowPromo_Fail.
    /// </summary>
    public bool isPromoSuccess = true;
    /// <summary>
    /// Step counter for OnPlayFailLoopNecklace; reset to 0 before the first swing so the switch
    /// starts at case 1.
    /// </summary>
    private int         nFailNum;
    /// <summary>
    /// Duration in seconds of each necklace swing step, so the seven steps take about 1.05 seconds
    /// in total.
    /// </summary>
    private float       waveTime = 0.15f;


    /// <summary>
    /// Entry point. The grades and outcome must be stored before ShowUpgrade, because ShowUpgrade
    /// draws the current grade and the tween chain later reads the outcome and the next grade.
    /// </summary>
    public void SetAni(bool isPromoSuccess, Character curCharacter, CharacterGrade charPromoNextGrade, CharacterGrade charPromoCurGrade)
    {
        open();
        this.isPromoSuccess = isPromoSuccess;
        this.charPromoCurGrade = charPromoCurGrade;
        this.charPromoNextGrade = charPromoNextGrade;
        InitObjBeforStartPromoAni();
        ShowUpgrade(curCharacter);
    }

    /// <summary>
    /// Looks up every animated child by its path under this panel's transform, so renaming or
    /// moving a child in the hierarchy breaks this binding. The next-grade star stays null until
    /// SetNextGradeStar chooses it.
    /// </summary>
    protected override void _Awake()
	{
        SetOption (Lobby_Panel<LobbyPromotionAni>.Options.Closable);
		lbPromoInfo				= GameUtil.Bind<UILabel>   (transform, "Result");
		lbPromoSubInfo			= GameUtil.Bind<UILabel>   (transform, "ResultFail");
		sprWhiteEffect			= GameUtil.Bind<UISprite>  (transform, "WhiteShade");
		sprSpinLight_Front		= GameUtil.Bind<UISprite>  (transform, "WingFrontLight");
        transSpinLight_Front    = sprSpinLight_Front.transform;
        sprSpinLight_Back	    = GameUtil.Bind<UISprite>  (transform, "WingBackLight");
        transSpinLight_Back     = sprSpinLight_Back.transform;
        sprWing_Left			= GameUtil.Bind<UISprite>  (transform, "WingLeft");
        transWing_Left          = sprWing_Left.transform;
        sprWing_Right			= GameUtil.Bind<UISprite>  (transform, "WingRight");
        transWing_Right         = sprWing_Right.transform;
		objSubject				= transform.Find ("Subject").gameObject;
        transSubject            = objSubject.transform;
        objLope					= transform.Find ("Subject/SubjectLope").gameObject;
		sprClip					= GameUtil.Bind<UISprite>  (transform, "Subject/SubjectLope/SubjectClip");
		sprSubjectEffect_White	= GameUtil.Bind<UISprite>  (transform, "Subject/SubjectWhiteEffect");
		sprSubjectFrame			= GameUtil.Bind<UISprite>  (transform, "Subject/SubjectFame");
        transSubjectFrame       = sprSubjectFrame.transform;
        texCharProfileImg		= GameUtil.Bind<UITexture> (transform, "Subject/SubjectFame/Profile");
		sprNextGradeStar		= null;
		sprEffectPromoRating	= GameUtil.Bind<UISprite>  (transform, "Subject/SubjectFame/GradeEffect");
		lbName					= GameUtil.Bind<UILabel>   (transform, "Subject/SubjectFame/Name");
        objSkipBtn              = transform.Find("ConfirmButton").gameObject;
        transPromoCharGrade		= GameUtil.Bind<Transform> (transform, "Subject/SubjectFame/Grade");
	}

    /// <summary>
    /// Only logs when given null; a non-null action is not stored or invoked by this method.
    /// </summary>
    public void SetFisnishedCallback(System.Action action)
    {
        if (action == null)
        {
            ArchLogger.Error("[LobbyPromotionAni] SetFisnishedCallback : action is null");
            return;
        }
    }

	/// <summary>
	/// Clears the texture before assigning the profile sprite for the given skin type.
	/// </summary>
	public void SetPromotionCharProfileImg(int _charSkinType)
	{
		texCharProfileImg.mainTexture = null;
		texCharProfileImg.mainTexture = GameDB.character.GetProfileSprite (_charSkinType);
    }
	public void SetPromotionCharName(Character selectedCharacter)
	{
        lbName.text = selectedCharacter.CharData.Name;
    }
	/// <summary>
	/// Shows the first (int)_charGrade star children at 34x35 and hides the rest; for example, a
	/// grade that casts to 3 shows children 0 to 2 and hides child 3 and up. Resetting the size
	/// here also undoes any enlarged star from an earlier run.
	/// </summary>
	public void SetPromotionCharGrade(CharacterGrade _charGrade)
	{
        for (int i = 0; i < transPromoCharGrade.childCount; i++)
        {
            if (i < (int)_charGrade)
            {
                transPromoCharGrade.GetChild(i).GetComponent<UISprite>().SetDimensions(34, 35);
                transPromoCharGrade.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                transPromoCharGrade.GetChild(i).gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Takes child index-1, which is the last star that SetPromotionCharGrade shows for the same
    /// grade, and enlarges it to 50x52. ShowNextStarReduceSize then shrinks it back. The index must
    /// be between 1 and the child count.
    /// </summary>
    private void SetNextGradeStar(int index)
    {
        sprNextGradeStar = transPromoCharGrade.GetChild(index - 1).GetComponent<UISprite>();
        nPromoW = 50;
        nPromoH = 52;
        SetNextGradeStar_Size(nPromoW, nPromoH);
        sprNextGradeStar.gameObject.SetActive(true);
    }
    

    /// <summary>
    /// Fills in the character's name, portrait and current-grade stars, then starts the animation;
    /// it depends on charPromoCurGrade already being set.
    /// </summary>
    public void ShowUpgrade(Character selectedCharacter)
    {
        this.selectedCharacter = selectedCharacter;

        SetPromotionCharName(selectedCharacter);
        SetPromotionCharProfileImg(selectedCharacter.activeCharacterSkinType);
        SetPromotionCharGrade(charPromoCurGrade);
        ShowCharAniPromotion();
    }
    

    /// <summary>
    /// Puts every object back to its start pose so a second promotion replays from the same place.
    /// The rotations are reset to zero because the fail branch adds rotation relatively to the
    /// frame.
    /// </summary>
    public void InitObjBeforStartPromoAni()
    {
        IsDoingAction = true;
        objSkipBtn.SetActive(false);
        objSubject.SetActive(true);
        lbPromoInfo.gameObject.SetActive(false);
        sprWing_Left.gameObject.SetActive(false);
        sprWing_Right.gameObject.SetActive(false);
        lbPromoSubInfo.gameObject.SetActive(false);
        sprSpinLight_Back.gameObject.SetActive(false);
        sprSpinLight_Front.gameObject.SetActive(false);
        sprSubjectEffect_White.gameObject.SetActive(false);
        SetActiveSubjectBox(true);
        SetActivePromotionRatingLightCover(false);
        // The subject box starts at (-150, 620), and Step1 moves it to (0, -110).
        transSubject.localPosition = new Vector2(-150.0f, 620.0f);
        transSubjectFrame.localPosition = new Vector2(0, 235);
        objLope.transform.localPosition = new Vector2(0, 504);
        sprSubjectEffect_White.transform.localPosition = new Vector2(0, -10);
        objLope.transform.localRotation = Quaternion.Euler(Vector3.zero);
        sprClip.transform.localRotation = Quaternion.Euler(Vector3.zero);
        transSubjectFrame.localRotation = Quaternion.Euler(Vector3.zero);
    }

    /// <summary>
    /// Kills tweens still running on the moving parts without completing them, so tweens from a
    /// previous run cannot fight the new ones.
    /// </summary>
    public void ShowCharAniPromotion()
    {
        transSubject.DOKill(false);
        transSubjectFrame.DOKill(false);
        sprClip.transform.DOKill(false);
       
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UPGRADE_START);

        Step1();
    }

	/// <summary>
	/// Starts three tweens at once: the clip and the frame swing by punch rotation, and the subject
	/// drops. Only the drop continues the main chain. The frame punch ends with a small extra
	/// wobble.
	/// </summary>
	private void Step1()
	{

        sprClip.transform.DOPunchRotation(new Vector3(0, 0, -30), 1f, 3, 20f);
        transSubjectFrame.DOPunchRotation(new Vector3(0, 0, -60), 1f, 3, 20f)
			.OnComplete(ShakeLastMoveSubjectFrame);
        // The third argument snaps positions to whole units; the drop takes 0.15 seconds and then
        // Step2 runs.
        transSubject.DOLocalMove(new Vector2(0, -110), 0.15f, true).
			OnComplete(Step2);

	}

	/// <summary>
	/// Brings the subject from y -110 back to y 0 in 0.15 seconds, which gives an overshoot before
	/// the punch in Step3.
	/// </summary>
	private void Step2()
	{
        transSubject.DOLocalMoveY(0, 0.15f, true)
            .OnComplete(Step3);
	}

	/// <summary>
	/// Bounces the subject vertically for one second with 4 vibrations, then Step4 branches on the
	/// outcome.
	/// </summary>
	private void Step3()
	{
        transSubject.DOPunchPosition(new Vector3(0, 50.0f, 0), 1.0f, 4, 1.0f, false)
				.OnComplete(Step4);
	}

    private void Step4()
    {
        if (isPromoSuccess)
            StartCoroutine(ShowPromo_Success());
        else
            StartCoroutine(ShowPromo_Fail());
    }
    private void ShakeLastMoveSubjectFrame()
    {
        transSubjectFrame.DOPunchRotation(new Vector3(0, 0, -2), 1f, 3, 20f);
    }


    /// <summary>
    /// Success timeline, with its waits adding up as follows: 0.5 s, then the sound and 0.01 s,
    /// then the white flashes, wings, label and spin lights with the skip button shown, 0.1 s, then
    /// alpha-in and scale-up, 1 s, then the star swap, 0.5 s, then a 2-second fade-out, 0.5 s, then
    /// the star shrink, 3 s, then a 10-unit dip, 0.2 s, then the rise, and an automatic close 2 s
    /// later. That is about 7.8 seconds before the timed close.
    /// </summary>
    IEnumerator ShowPromo_Success()
    {
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UPGRADE_SUCCESS);
        yield return new WaitForSeconds(0.01f);

        EffectControl.Play_Alpha_From_To(sprWhiteEffect.gameObject, 0.5f, 1.0f, 0.0f);				// 배경에 하얀 그림자
		EffectControl.Play_Alpha_From_To(sprSubjectEffect_White.gameObject, 0.5f, 0f, 1.0f);  		// 넥류스 배경 하얀 그림자

        // OnInitWing must run first, because OnInitWingInfo grows the wings from the size it sets.
        OnInitWing();   // 초기화
        // Started by method name, so renaming the coroutine method breaks this call at run time,
        // not at compile time; the same holds for every string-based StartCoroutine here.
        StartCoroutine("OnInitWingInfo");

        EffectControl.Play_Alpha_From_To(lbPromoInfo.gameObject, 1f, 0f, 1.0f);
        SetPromotionInfoLabel(LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Char_Upgrade, "Upgraded"));


        OnInitWingEffect();

        objSkipBtn.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        EffectControl.Play_Alpha(sprSpinLight_Front.gameObject, 0.1f, 1.0f);
        EffectControl.Play_Alpha(sprSpinLight_Back.gameObject, 0.1f, 1.0f);
        EffectControl.Play_Alpha(sprWing_Left.gameObject, 0.1f, 1.0f);
		EffectControl.Play_Alpha(sprWing_Right.gameObject, 0.1f, 1.0f);


        // Both spin lights scale from 1 to 150 in 100 frames or units, depending on how
        // EffectControl defines that argument.
        EffectControl.Play_Scale_From_To(sprSpinLight_Front.gameObject, 1, 150, 100);
        EffectControl.Play_Scale_From_To(sprSpinLight_Back.gameObject, 1, 150, 100);

        MoveWings();
		yield return new WaitForSeconds (1f);

        // Redraws the stars at the next grade, then enlarges the last star of that grade as the
        // highlight.
        SetPromotionCharGrade(charPromoNextGrade);
		SetNextGradeStar((int)charPromoNextGrade);

        EffectControl.Play_Alpha_From_To(sprSubjectEffect_White.gameObject, 1f, 1f, 0.0f);

        yield return new WaitForSeconds (0.5f);
        EffectControl.Play_Alpha_From_To(sprSpinLight_Front.gameObject, 2f, 1.0f, 0.0f);
		EffectControl.Play_Alpha_From_To(sprSpinLight_Back.gameObject, 2f, 1.0f, 0.0f);
		EffectControl.Play_Alpha_From_To(lbPromoInfo.gameObject, 2f, 1.0f, 0.0f);
		EffectControl.Play_Alpha_From_To(sprWing_Left.gameObject, 2f, 1.0f, 0.0f);
		EffectControl.Play_Alpha_From_To(sprWing_Right.gameObject, 2f, 1.0f, 0.0f);
		yield return new WaitForSeconds (0.5f);

		// Starts the star shrink without waiting for it; the 3-second wait that follows covers the
		// shrink and the rating sparkle that comes after it.
		StartCoroutine(ShowNextStarReduceSize());
        

        yield return new WaitForSeconds(3f);
        // The dip is relative to the current y, so the subject drops 10 units just before
        // ReturnUpLoopNecklace lifts it to y 700.
        transSubject.DOLocalMove(new Vector3(0, transSubject.localPosition.y - 10.0f, 0), 0.2f, true);
        yield return new WaitForSeconds(0.2f);
        ReturnUpLoopNecklace();


        StartCoroutine(ExitAuto(2f));
    }

    /// <summary>
    /// Failure timeline: 1 s, then a fast drop to y -121, 0.15 s, then the sound, the fail label,
    /// the necklace swing, and the frame falling away while it rotates; the skip button shows, 2 s,
    /// then the frame hides and the label fades out, 1 s, then the dip, 0.2 s, then the rise, and
    /// an automatic close 3 s later. That is about 7.35 seconds before the timed close.
    /// </summary>
    IEnumerator ShowPromo_Fail()
    {
        yield return new WaitForSeconds(1f);
		transSubject.DOLocalMove(new Vector2(0, -121f), 0.15f ).SetEase(Ease.InExpo);
        yield return new WaitForSeconds(0.15f);

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UPGRADE_FAIL);
        OnInitFailLabel();

        nFailNum = 0;
        OnPlayFailLoopNecklace();

        // The frame moves to (-100, -700) while adding 70 degrees of rotation. Because
        // RotateMode.LocalAxisAdd adds to the current angle, InitObjBeforStartPromoAni resets the
        // frame's rotation first.
        transSubjectFrame.DOLocalMove(new Vector3(-100.0f, -700.0f, 0.0f), 1f, true);
		transSubjectFrame.DOLocalRotate(new Vector3(0.0f, 0.0f, 70.0f), 1f, RotateMode.LocalAxisAdd);
        // Fades the fail labels in from the current fLabelPromoAlpha, in steps of 0.1 every 0.1
        // seconds.
        StartCoroutine("IePlayFailLabel");

        objSkipBtn.SetActive(true);
        yield return new WaitForSeconds(2f);
        SetActiveSubjectBox(false);
		StartCoroutine("IePlayEndFailPromoInfo");
        yield return new WaitForSeconds(1f);
        transSubject.DOLocalMove(new Vector3(0, transSubject.localPosition.y - 10.0f, 0), 0.2f, true);
        yield return new WaitForSeconds(0.2f);
        ReturnUpLoopNecklace();
        StartCoroutine(ExitAuto(3f));
    }
    
    /// <summary>
    /// Each call takes 2 from the width and height, waits 0.08 s and either applies the new size
    /// and starts a fresh copy of itself, or finishes. Starting at 50x52, it applies 48x50 down to
    /// 36x38 in seven steps; the next width, 34, fails the check, so the size is pinned to 34x35 to
    /// match the other stars. After one more second the rating sparkle plays.
    /// </summary>
    IEnumerator ShowNextStarReduceSize()
    {
        nPromoW -= 2;
        nPromoH -= 2;
        yield return new WaitForSeconds(0.08f);

        if (nPromoW > 34)
        {
            SetNextGradeStar_Size(nPromoW, nPromoH);
            StartCoroutine(ShowNextStarReduceSize());
        }
        else
        {
            nPromoW = 34;
            nPromoH = 35;
            SetNextGradeStar_Size(nPromoW, nPromoH);
            yield return new WaitForSeconds(1f);
            // The sparkle position comes from the character's own characterGrade, not from
            // charPromoNextGrade.
            OnInitRatingEffect(selectedCharacter.characterGrade);
        }
    }
    
    /// <summary>
    /// Moves the light cover to the x of the star for the given grade, from 70 for ONE_STAR down to
    /// -64.7 for FIVE_STAR. Any other value keeps the previous x, and the cover is shown and
    /// animated either way.
    /// </summary>
    private void OnInitRatingEffect(CharacterGrade _n)
    {
        switch (_n)
        {
            case CharacterGrade.FIVE_STAR:
                OnChangePromotionRatingPosition(-64.7f);
                break;
            case CharacterGrade.FOUR_STAR:
                OnChangePromotionRatingPosition(-31f);
                break;
            case CharacterGrade.THREE_STAR:
                OnChangePromotionRatingPosition(2.5f);
                break;
            case CharacterGrade.TWO_STAR:
                OnChangePromotionRatingPosition(36);
                break;
            case CharacterGrade.ONE_STAR:
                OnChangePromotionRatingPosition(70);
                break;
        }

        SetActivePromotionRatingLightCover(true);
        StartCoroutine("IeStartRatingEffect");
    }


    /// <summary>
    /// Shows the sprites Fx_CharDetail_Pic_starlight_01 to _03 (the {0:00} format pads to two
    /// digits), 0.1 s apart, then hides the cover.
    /// </summary>
    IEnumerator IeStartRatingEffect()
    {
        for (int i = 1; i < 4; i++)
        {
            OnChangePromotionRatingImage(string.Format("Fx_CharDetail_Pic_starlight_{0:00}", i));
            yield return new WaitForSeconds(0.1f);
        }

        SetActivePromotionRatingLightCover(false);
    }

    private void OnInitWhiteEffect()
    {
        ActiveWhiteEffect(true);
    }

    private void OnInitSubjectEffect()
    {
        fSubjectEffect = 0.2f;
        OnChangeAlphaSubjectEffect(0.0f);
        ActiveSubjectEffect(true);
    }

    /// <summary>
    /// Resets the wings to full alpha, a base size of 124x115 and positions (±119, -66). MoveWings
    /// later drifts them to (±129, -37) over 4 seconds.
    /// </summary>
    private void OnInitWing()
    {
        fWingAlpha = 1.0f;
        nWingW = 124;
        nWingH = 115;

        OnChangeAlphaWingLeftEffect(fWingAlpha);
        OnChangeAlphaWingRughtEffect(fWingAlpha);

        OnChangeSizeWingLeftEffect(nWingW, nWingH);
        OnChangeSizeWingRight(nWingW, nWingH);

        OnChangePositionWingLeft(new Vector3(-119f, -66f, 0f));
        OnChangePositionWingRight(new Vector3(119f, -66f, 0f));

        ActiveWingLeftEffect(true);
        ActiveWingRightEffect(true);
    }

    private void OnInitCharacterUpradeLabel()
    {
        nLabelPromoSize = 80;

        OnChangePromotionFondSize(nLabelPromoSize);
    }

	private void MoveWings()
	{
		transWing_Left.DOLocalMove(new Vector3(-129f, -37f, 0f), 4.0f);
		transWing_Right.DOLocalMove(new Vector3(129f, -37f, 0f), 4.0f);
	}

	/// <summary>
	/// The spin lights are zeroed before the relative rotation is added, so each run turns them
	/// from 0 to -50 and +50 degrees over 10 seconds in opposite directions, rather than from
	/// wherever a killed tween left them.
	/// </summary>
	private void OnInitWingEffect()
    {
        OnChangeRotationWingEffect(new Vector3(0.0f, 0.0f, 0.0f));
        OnChangeRotationWingEffectBack(new Vector3(0.0f, 0.0f, 0.0f));
		transSpinLight_Front.gameObject.SetActive (true);
		transSpinLight_Back.gameObject.SetActive (true);
        transSpinLight_Front.DOLocalRotate(new Vector3(0f, 0f, -50f), 10.0f, RotateMode.LocalAxisAdd);
        transSpinLight_Back.DOLocalRotate(new Vector3(0f, 0f, 50f), 10.0f, RotateMode.LocalAxisAdd);
    }
    

    /// <summary>
    /// Raises the glow alpha by 0.2 every 0.1 s, starting from the 0.2 set by OnInitSubjectEffect,
    /// until the sum is no longer below 1.0; then it pins the alpha at 1.0.
    /// </summary>
    IEnumerator IePlaySubjectEffect()
    {
        fSubjectEffect += 0.2f;

        yield return new WaitForSeconds(0.1f);

        if (fSubjectEffect < 1.0f)
        {
            OnChangeAlphaSubjectEffect(fSubjectEffect);
            StartCoroutine("IePlaySubjectEffect");
        }
        else
        {
            fSubjectEffect = 1.0f;
            OnChangeAlphaSubjectEffect(fSubjectEffect);
        }
    }

    
    /// <summary>
    /// Grows the wings by one base size per 0.05 s step. From 124x115 the first step applies
    /// 248x230; the second step reaches 372, which is not below 356, so the size is pinned to
    /// 356x329. Values that pass the cap are never drawn.
    /// </summary>
    IEnumerator OnInitWingInfo()
    {
        nWingW += 124;
        nWingH += 115;

        yield return new WaitForSeconds(0.05f);

        if (nWingW < 356)
        {
            OnChangeSizeWingLeftEffect(nWingW, nWingH);
            OnChangeSizeWingRight(nWingW, nWingH);
            StartCoroutine("OnInitWingInfo");
        }
        else
        {
            nWingW = 356;
            nWingH = 329;
            OnChangeSizeWingLeftEffect (nWingW, nWingH);
            OnChangeSizeWingRight (nWingW, nWingH);
        }
    }

    /// <summary>
    /// Shrinks the label font by 10 every 0.05 s. From the 80 set by OnInitCharacterUpradeLabel, it
    /// applies 70 and then pins 60.
    /// </summary>
    IEnumerator IePlaytLabelPromotion()
    {
        nLabelPromoSize -= 10;

        yield return new WaitForSeconds(0.05f);

        if (nLabelPromoSize > 60)
        {
            OnChangePromotionFondSize(nLabelPromoSize);
            StartCoroutine("IePlaytLabelPromotion");
        }
        else
        {
            nLabelPromoSize = 60;
            OnChangePromotionFondSize(nLabelPromoSize);
        }
    }

    
    /// <summary>
    /// Each call advances one step of a damped swing. The clip rotates by 8, -7, 4, -2, 2, -2 and
    /// then 0 degrees, shifting sideways to match, while the rope turns the opposite way. The rope
    /// tween's OnComplete calls this method again, so the eighth call matches no case and the chain
    /// stops by itself.
    /// </summary>
    private void OnPlayFailLoopNecklace()
    {
        nFailNum++;
        switch (nFailNum)
        {
            case 1:
                sprClip.transform.DOLocalMoveX(3.0f, waveTime);
                sprClip.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 8.0f), waveTime, RotateMode.Fast);
                objLope.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -8.0f), waveTime, RotateMode.Fast)
                    .OnComplete(OnPlayFailLoopNecklace);
                break;
            case 2:
                sprClip.transform.DOLocalMoveX(-2.0f,waveTime);
                sprClip.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -7.0f), waveTime, RotateMode.Fast);
                objLope.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 7.0f), waveTime, RotateMode.Fast)
                    .OnComplete(OnPlayFailLoopNecklace);
                break;
            case 3:
                sprClip.transform.DOLocalMoveX(1.0f, waveTime);
                sprClip.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 4.0f), waveTime, RotateMode.Fast);
                objLope.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -4.0f), waveTime, RotateMode.Fast)
                    .OnComplete(OnPlayFailLoopNecklace);
                break;
            case 4:
                sprClip.transform.DOLocalMoveX(-1.0f, waveTime);
                sprClip.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -2.0f), waveTime, RotateMode.Fast);
                objLope.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 2.0f), waveTime, RotateMode.Fast)
                        .OnComplete(OnPlayFailLoopNecklace);
                break;
            case 5:
                sprClip.transform.DOLocalMoveX(1.0f, waveTime);
                sprClip.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 2.0f), waveTime, RotateMode.Fast);
                objLope.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -2.0f), waveTime, RotateMode.Fast)
                        .OnComplete(OnPlayFailLoopNecklace);
                break;
            case 6:
                sprClip.transform.DOLocalMoveX(-1.0f, waveTime);
                sprClip.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, -2.0f), waveTime, RotateMode.Fast);
                objLope.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 2.0f), waveTime, RotateMode.Fast)
                        .OnComplete(OnPlayFailLoopNecklace);
                break;
            case 7:
                sprClip.transform.DOLocalMoveX(0.0f, waveTime);
                sprClip.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 0.0f), waveTime, RotateMode.Fast);
                objLope.transform.DOLocalRotate(new Vector3(0.0f, 0.0f, 0.0f), waveTime, RotateMode.Fast)
                        .OnComplete(OnPlayFailLoopNecklace);
                break;
        }
    }
    
    /// <summary>
    /// Lifts the subject back to y 700 over one second; both branches call this after the dip.
    /// </summary>
    private void ReturnUpLoopNecklace()
    {
		transSubject.DOLocalMove(new Vector3(0.0f, 700.0f, 0.0f), 1f, true);
    }

    /// <summary>
    /// Fixes the fail label at 60 points and shows the fail text with the sub label turned on.
    /// </summary>
    private void OnInitFailLabel()
    {
        EffectControl.Play_Alpha_From_To(lbPromoInfo.gameObject, 1f, 0.0f, 1.0f);
        nLabelPromoSize = 60;
        OnChangePromotionFondSize(nLabelPromoSize);
        SetPromotionInfoLabel(LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Char_Upgrade, "Upgrade_Fail"), true);
    }

    IEnumerator IePlayFailLabel()
    {
        fLabelPromoAlpha += 0.1f;

        yield return new WaitForSeconds(0.1f);

        if (fLabelPromoAlpha < 1f)
        {
            OnChangePromotionLabelAlpha(fLabelPromoAlpha);
            StartCoroutine("IePlayFailLabel");
        }
        else
        {
            fLabelPromoAlpha = 1f;
            OnChangePromotionLabelAlpha(fLabelPromoAlpha);
        }
    }

    /// <summary>
    /// Fades both labels out by 0.1 every 0.1 s. Once the alpha is no longer above zero, it pins 0,
    /// clears the main text and blanks the sub label; the sub label stays in its current active
    /// state.
    /// </summary>
    IEnumerator IePlayEndFailPromoInfo()
    {
        fLabelPromoAlpha -= 0.1f;
        yield return new WaitForSeconds(0.1f);

        if (fLabelPromoAlpha > 0)
        {
            OnChangePromotionLabelAlpha(fLabelPromoAlpha);
            StartCoroutine("IePlayEndFailPromoInfo");
        }
        else
        {
            fLabelPromoAlpha = 0f;
            OnChangePromotionLabelAlpha(fLabelPromoAlpha);
            SetPromotionInfoLabel(string.Empty, false);
        }
        
    }

    /// <summary>
    /// Only closes if the GameObject is still active, so the timed close does not run Close a
    /// second time on a panel that is no longer active.
    /// </summary>
    IEnumerator ExitAuto( float waitTime =3f  )
    {   
        yield return new WaitForSeconds(waitTime );

        if (gameObject.activeSelf)
        {
            Close ();
        }
    }
    
    public void OnClickButton(ButtonProperty property)
	{
		switch (property.optionText) {
		case "Confirm":
            Close();
			break;
		}

    }

    /// <summary>
    /// Pushes the promoted character back to the lobby if it is the entered character's class,
    /// refreshes the character detail panel if one exists, kills tweens without completing them,
    /// hides the skip button, closes the panel, and only then clears IsDoingAction.
    /// </summary>
    public void Close()
    {
        if (this.selectedCharacter != null && this.selectedCharacter.characterClass == Lobby.inst.lobby.EnterCharacter.characterClass)
        {
            Lobby.inst.lobby.UpdateEnterCharacter(selectedCharacter);
        }
        if (Lobby_Panel<LobbyCharacterDetail>.Instance != null)
        {
            Lobby_Panel<LobbyCharacterDetail>.Instance.SetSelectedCharacter(this.selectedCharacter.characterClass);
            Lobby_Panel<LobbyCharacterDetail>.Instance.SetDataRequestCharacters(this.selectedCharacter.characterClass);
        }
        KillAnimation();
        if (objSkipBtn != null)
        {
            objSkipBtn.SetActive(false);
        }
        this.close();
        IsDoingAction = false;
    }
    
	/// <summary>
	/// Kills tweens on every animated target, using both the sprite and its transform where a tween
	/// may be attached to either.
	/// </summary>
	void KillAnimation()
	{
		sprWhiteEffect.DOKill(false);
		transWing_Left.DOKill(false);
		transWing_Right.DOKill(false);
		transSpinLight_Front.DOKill (false);
		transSpinLight_Back.DOKill (false);
		transSubject.DOKill(false);
		sprClip.DOKill(false);
		sprClip.transform.DOKill(false);
		objLope.transform.DOKill(false);
		sprSubjectEffect_White.DOKill(false);
		transSubjectFrame.DOKill(false);
		texCharProfileImg.DOKill(false);
		sprEffectPromoRating.DOKill(false);
		lbName.DOKill(false);
		transPromoCharGrade.DOKill(false);
		lbPromoInfo.DOKill(false);
	}
    
    public void ActivePoromotion(bool _flagActive)
    {
        objSubject.SetActive(_flagActive);
    }

    public void OnChangePromotionPosition(Vector3 _vPos)
    {
        transSubject.localPosition = _vPos;
    }

    /// <summary>
    /// When flag is true, it shows the sub label with localized text in parentheses. Otherwise it
    /// only clears the sub label's text.
    /// </summary>
    public void SetPromotionInfoLabel(string _sLabel, bool flag = false)
    {
        lbPromoInfo.text = _sLabel;
        if (flag)
        {
            lbPromoSubInfo.gameObject.SetActive(true);
            lbPromoSubInfo.text = string.Format("({0})", LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Character, "Intimacy_Up"));
        }
        else
        {
            lbPromoSubInfo.text = string.Empty;
        }
    }

    public void OnChangePromotionFondSize(int _nNum)
    {
        lbPromoInfo.fontSize = _nNum;
    }

    /// <summary>
    /// Sets both labels to white with the given alpha, which overwrites any tint they had.
    /// </summary>
    public void OnChangePromotionLabelAlpha(float _nNum)
    {
        lbPromoInfo.color = new Color(1.0f, 1.0f, 1.0f, _nNum);
        lbPromoSubInfo.color = new Color(1.0f, 1.0f, 1.0f, _nNum);
    }

    public void SetActivePromotionRatingLightCover(bool _flagActive)
    {
        sprEffectPromoRating.gameObject.SetActive(_flagActive);
    }

    /// <summary>
    /// Changes only x and keeps the cover's current y.
    /// </summary>
    public void OnChangePromotionRatingPosition(float PosX)
    {
        sprEffectPromoRating.transform.localPosition = new Vector2(PosX, sprEffectPromoRating.transform.localPosition.y);
    }

    public void OnChangePromotionRatingImage(string _sImgaName)
    {
        sprEffectPromoRating.spriteName = _sImgaName;
    }

    /// <summary>
    /// Works only after SetNextGradeStar has set sprNextGradeStar.
    /// </summary>
    public void SetNextGradeStar_Size(int w, int h)
    {
        sprNextGradeStar.SetDimensions(w, h);
    }

    public void ActivePromotionRating(bool _faglActive)
    {
        sprNextGradeStar.gameObject.SetActive(_faglActive);
    }
    
    public void ActiveSubjectEffect(bool _flagActive)
    {
        sprSubjectEffect_White.gameObject.SetActive(_flagActive);
    }

    public void OnChangeAlphaSubjectEffect(float _nNum)
    {
        sprSubjectEffect_White.color = new Color(1.0f, 1.0f, 1.0f, _nNum);
    }

    public void OnChangeRotationWingEffect(Vector3 _vPos)
    {
        transSpinLight_Front.localRotation = Quaternion.Euler(_vPos);
    }

    public void OnChangeRotationWingEffectBack(Vector3 _vPos)
    {
        transSpinLight_Back.localRotation = Quaternion.Euler(_vPos);
    }


    public void ActiveWingLeftEffect(bool _flagActive)
    {
        sprWing_Left.gameObject.SetActive(_flagActive);
    }

    public void OnChangeSizeWingLeftEffect(int w, int h)
    {
        sprWing_Left.SetDimensions(w, h);
    }

    public void OnChangeAlphaWingLeftEffect(float _nNum)
    {
        sprWing_Left.color = new Color(1f, 1f, 1f, _nNum);
    }

    public void OnChangePositionWingLeft(Vector3 _vPos)
    {
        transWing_Left.localPosition = _vPos;
    }

    public void ActiveWingRightEffect(bool _flagActive)
    {
		sprWing_Right.gameObject.SetActive(_flagActive);
    }

    public void OnChangeSizeWingRight(int w, int h)
    {
        sprWing_Right.SetDimensions(w, h);
    }

    public void OnChangeAlphaWingRughtEffect(float _nNum)
    {
        sprWing_Right.color = new Color(1.0f, 1.0f, 1.0f, _nNum);
    }

    public void OnChangePositionWingRight(Vector3 _vPos)
    {
		transWing_Right.localPosition = _vPos;
    }

    public void ActiveWhiteEffect(bool _flagActive)
    {
        sprWhiteEffect.gameObject.SetActive(_flagActive);
    }

    public void OnChangeAlphaWhiteEffect(float _nNum)
    {
        sprWhiteEffect.color = new Color(1.0f, 1.0f, 1.0f, _nNum);
    }

    public void SetActiveSubjectBox(bool _flagActive)
    {
        sprSubjectFrame.gameObject.SetActive(_flagActive);
    }
}
