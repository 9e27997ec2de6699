/*
 * Drives the in-game feedback overlay: kill and encounter banners, hit flashes, the trap sequence,
 * level-up, rest indicators, the experience coin, stance arrows, the lantern, the restriction
 * siren and eating particles. _Awake finds every child by hierarchy path under two roots, its own
 * transform and HighDepthTransform, and caches them in fields, so each public entry point depends
 * on _Awake having run and those paths existing. Other game systems call the public methods, which
 * toggle the cached objects and start coroutines that time DOTween and EffectControl tweens with
 * WaitForSeconds. Coroutines started by name are stopped and restarted on a repeat call, while
 * those started from an IEnumerator can overlap on shared objects. StopEffect and _OnDestroy tear
 * this state down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;
using Live2D.Cubism.Rendering.Masking;
using DG.Tweening;

/// <summary>
/// Fields fall into three groups: references assigned in the inspector, children cached by _Awake,
/// and the stance points recorded before a stance change for later comparison.
/// </summary>
public class EffectManager : Ingame_Panel<EffectManager> {
	private Transform ThisTransform;
	private GameObject KillObject;
	private Animator m_pKillEffect;
	private UISprite m_sprKillCount;

	/// <summary>
	/// Root for the kill, exhaust, level-up, rest, find-item, stance-arrow and lantern effects;
	/// _Awake and InitLantern dereference it without a null check.
	/// </summary>
	public Transform HighDepthTransform;
	public Ingame_Monologue mono;
	public RestrictionAlertControl restrictionAlert;

	public GameObject sirenObject;
	public GameObject particle_trans;

	private Transform BattleAppearText;
	private Transform BattleAppearBG;
	private GameObject BattleAppearTextObj;
	private GameObject BattleAppearBGObj;
	private UILabel BattleAppearTextSprite;
	private UISprite BattleAppearBGSprite;
	private GameObject Attack_Trap;
	private ParticleScaleManager particleScaleManager;

	private GameObject HitObj;
	private Transform HitTransform;
	private UISprite HitSprite;
	private GameObject Exhaust;
	private GameObject Levelup;
	private GameObject RestHp, RestSt;
	private Transform trCoin;
	private GameObject GoCoin;
	private ParticleSystem GoLight;
	private UISprite sprCoin;
	private ParticleSystem eatHp;
	private ParticleSystem eatSt;
	private LanternFX_PlayControl lantern;
	private FindItemEffect FindItem;
	private UISpriteAnimation sprAttackArrow;
	private UISpriteAnimation sprDefenseArrow;
	private GameObject Twinkle;
	private GameObject AttackArrow;
	private GameObject DefenseArrow;
	/// <summary>
	/// Baseline stance values written by SetPointBeforeChangeStance and read by
	/// OnStartStanceEffect, which never updates them, so they stay at 0 or at the last baseline
	/// until set again.
	/// </summary>
	private float PrePoint_Atk;
	private float PrePoint_Dfn;

	/// <summary>
	/// 0.016 * 5 = 0.08 seconds; ExpEffect waits this long between each of its 11 stepped
	/// keyframes, so the stepped part lasts about 0.88 seconds before the final 0.3 second fade.
	/// </summary>
	private readonly float fDeltaTime = (0.016f * 5f);	// 5프레임

	/// <summary>
	/// Indices 0 to 10 are the per-step coin positions used by ExpEffect, and index 11 is the
	/// target of its closing tween. The rise per step shrinks (60, 50, 40, 30, 10, 5, then a few
	/// units), so the coin decelerates as it climbs; SetCoinPos throws for any index above 11.
	/// </summary>
	readonly Vector2[] arrExpCoinPos = {
				new Vector2(0f, -86f),
				new Vector2(0f, -26f),
				new Vector2(0f, 24f),
				new Vector2(0f, 64f),
				new Vector2(0f, 94f),
				new Vector2(0f, 104f),
				new Vector2(0f, 109f),
				new Vector2(0f, 112f),
				new Vector2(0f, 116f),
				new Vector2(0f, 120f),
				new Vector2(0f, 122f),
				new Vector2(0f, 134f)
	};

	protected override void _Awake() {
		SetOption(Options.Static);

		ThisTransform	= transform;
		// Transform.Find returns null for a missing path, and the following .gameObject or
		// GetComponent then throws, stopping _Awake and leaving every later field unset.
		KillObject		= HighDepthTransform.Find("Effect_Kill").gameObject;
		m_pKillEffect = KillObject.GetComponent<Animator>();
		m_sprKillCount = HighDepthTransform.Find("Effect_Kill/KillCount").GetComponent<UISprite>();

		BattleAppearText = ThisTransform.Find("Battle_Apear");
		BattleAppearTextObj = BattleAppearText.gameObject;
		BattleAppearTextSprite = BattleAppearText.GetComponent<UILabel>();
		BattleAppearBG = ThisTransform.Find("Battle_Apear_BG");
		BattleAppearBGObj = BattleAppearBG.gameObject;
		BattleAppearBGSprite = BattleAppearBG.GetComponent<UISprite>();

		particleScaleManager = particle_trans.GetComponent<ParticleScaleManager>();

		Attack_Trap = ThisTransform.Find("Trap/Attack_Trap").gameObject;

		HitTransform	= ThisTransform.Find("Battle_Hit");
		HitObj			= HitTransform.gameObject;
		HitSprite		= HitObj.GetComponent<UISprite>();

		Exhaust = HighDepthTransform.Find("Exhaust").gameObject;
		Levelup = HighDepthTransform.Find("LevelUp").gameObject;
		RestHp = HighDepthTransform.Find("Rest_HP").gameObject;
		RestSt = HighDepthTransform.Find("Rest_ST").gameObject;

		trCoin = ThisTransform.Find("ExpCoin");
		sprCoin = trCoin.GetComponent<UISprite>();
		GoCoin = trCoin.gameObject;
		GoLight = GameUtil.Bind<ParticleSystem>(trCoin, "ExpLight");

		FindItem = GameUtil.Bind<FindItemEffect>(HighDepthTransform, "FindItem");

		Twinkle = HighDepthTransform.Find("StatTwinkle").gameObject;

		AttackArrow = HighDepthTransform.Find("StatAtkArrow").gameObject;
		DefenseArrow = HighDepthTransform.Find("StatDfnArrow").gameObject;
		sprAttackArrow = AttackArrow.GetComponent<UISpriteAnimation>();
		sprDefenseArrow = DefenseArrow.GetComponent<UISpriteAnimation>();

		eatHp = GameUtil.Bind<ParticleSystem>(transform, "Eat/Eat_HP");
		eatSt = GameUtil.Bind<ParticleSystem>(transform, "Eat/Eat_ST");

		// Runs last because it reads the player's lantern name and parents the instance under
		// HighDepthTransform.
		InitLantern();
	}

	protected override void _OnDestroy()
	{
		// Clears particles under both roots; Clear(true) also clears child particle systems.
		ParticleSystem[] renderer = transform.GetComponentsInChildren<ParticleSystem>();

		foreach( var objRenderer in renderer ) {
			objRenderer.Clear(true);
		}

		// HighDepthTransform is checked here because it may already be destroyed or never assigned
		// when teardown runs.
		if (HighDepthTransform != null)
		{
			renderer = HighDepthTransform.GetComponentsInChildren<ParticleSystem>();

			foreach (var objRenderer in renderer)
			{
				objRenderer.Clear(true);
			}
		}

		// Attack_Trap is null if _Awake stopped before reaching it, and then there are no mask
		// textures to release.
		if(Attack_Trap == null)
		{
			return;
		}

		CubismMaskController[] attack_trap_maskController = Attack_Trap.GetComponentsInChildren<CubismMaskController>();
		if(attack_trap_maskController == null)
		{
			return;
		}
			

		// Each Live2D mask controller under the trap effect owns a render texture, which is
		// deleted explicitly here.
		foreach(CubismMaskController controller in attack_trap_maskController)
		{
			controller.MaskTexture.DeleteRenderTexture();
		}
		
	}

	private void InitLantern() {
		GameObject prefablantern = null;
		// Tries the player's named lantern asset first; an empty name or a failed load falls
		// through to the built-in Resources prefab.
		if (!string.IsNullOrEmpty(Ingame.inst.player.lanternName)) {
			prefablantern = SingletonMonoBehaviour<AssetBundleManager>.Instance.DynamicLoadForm<GameObject>(Ingame.inst.player.lanternName);
		}

		if( prefablantern == null ) {	// 외부번들 불러오기 실패시 기본 번들 로드
			prefablantern = Resources.Load<GameObject>("Effect/Basic_Lantern/Basic_Lantern");
		}

		// The lantern field stays null if the prefab has no LanternFX_PlayControl, which is why
		// StopLantern and PlayLantern check it.
		var lanternObject = NGUITools.AddChild(HighDepthTransform.gameObject, prefablantern);
		lantern = lanternObject.GetComponent<LanternFX_PlayControl>();
	}

	public void StopLantern() {
		if (lantern != null) {
			lantern.Stop();
		}
	}

	public void PlayLantern(float lanternTimeScale) {
		if (lantern != null) {
			lantern.Play(lanternTimeScale);
		}
	}

	/// <summary>
	/// Repeats the Battle_Hit lookup from _Awake, refreshing the three hit fields that the hit and
	/// trap coroutines share.
	/// </summary>
	public void SetHitObject() {
		HitTransform = ThisTransform.Find("Battle_Hit");
		HitObj = HitTransform.gameObject;
		HitSprite = HitObj.GetComponent<UISprite>();
	}

	protected override void OnClose() {
		// Hides only the high-depth panel, by zeroing its alpha and disabling it.
		var panel = HighDepthTransform.GetComponent<UIPanel>();

		panel.alpha = 0f;
		panel.enabled = false;
	}

	// 처치 시작 ////////////////////////////////////////////////////////////////////////////////////
	private static readonly Color32 surprise_Text_color = new Color32( 255 , 197 , 204 , 255 );
	/// <summary>
	/// One text/outline colour pair for the ambush banner and one for the ordinary encounter
	/// banner, applied to the label's bottom gradient and outline.
	/// </summary>
	private static readonly Color32 surprise_outline_color = new Color32( 91 , 28 , 30 , 255 );
	private static readonly Color32 find_Text_color = new Color32( 201 , 229 , 255 , 255 );
	private static readonly Color32 find_outline_color = new Color32( 0 , 71 , 93 , 255 );

	// Effect_Kill, KillCount
	public void OnStartKillEffect(int nCount, bool isMonster) {
		// Kept active after the animation; ActiveFalseKillEffect hides it later.
		KillObject.SetActive(true);

		// Monster kills hide the count by alpha and play no announcement. For players, a count of
		// 3 shows sprite "Number_3" and passes enum value 2, so the enum is zero-based relative to
		// the count.
		if (isMonster == true) { 
			m_sprKillCount.alpha = 0;
		} else {
			m_sprKillCount.alpha = 1;
			m_sprKillCount.spriteName = string.Format("Number_{0}", nCount.ToString());

			SoundManager.Instance.GetAnnounce().PlayAnnounceKillSound((AnnounceKeyValueKill)(nCount - 1));
		}

		// Play restarts the Kill state even if a previous kill animation is still running.
		m_pKillEffect.Play("Kill");
	}

	// 처치 종료 (티나게 안보이는 timing)
	public void ActiveFalseKillEffect() {
		if (KillObject.activeSelf == true) {
			KillObject.SetActive(false);
		}
	}

	public void OnStartBattleAppear(bool flagSurprize = false) {
		// Each branch stops both banner coroutines before starting its own, so the two animations
		// never drive the shared text and background transforms at the same time.
		if(flagSurprize)
		{
			BattleAppearTextSprite.gradientBottom = surprise_Text_color;
			BattleAppearTextSprite.effectColor = surprise_outline_color;
			BattleAppearTextSprite.text = string.Format( "[b]{0}[/b]" , LocalizationDB.Dynamic("적 기습!"));
			BattleAppearBGSprite.spriteName = "Fx_Battle_Surprise_BG";
			StopCoroutine("IeBattleApear");
			StopCoroutine("IeBattleSurprize");

			StartCoroutine("IeBattleSurprize");
		}
		else
		{
			BattleAppearTextSprite.gradientBottom = find_Text_color;
			BattleAppearTextSprite.effectColor = find_outline_color;
			BattleAppearTextSprite.text = string.Format("[b]{0}[/b]", LocalizationDB.Dynamic("적 발견!"));
			BattleAppearBGSprite.spriteName = "Fx_Battle_Find_BG";
			StopCoroutine("IeBattleSurprize");
			StopCoroutine("IeBattleApear");

			StartCoroutine("IeBattleApear");
		}
	}

	private IEnumerator IeBattleApear()
	{
		// Text enters from the left (-1120) and the background from the right (+1120) in 0.15 s,
		// both drift to x = 20 over 0.7 s, then leave through the opposite sides in 0.15 s, about
		// 1 s in all. The objects remain active off screen afterwards.
		BattleAppearText.localPosition = (new Vector2(-1120f, 0f));
		BattleAppearBG.localPosition = (new Vector2(1120f, 0f));
		BattleAppearText.localScale = (new Vector2(1f, 1f));
		BattleAppearBG.localScale = (new Vector2(1f, 1f));
		BattleAppearTextObj.SetActive(true);
		BattleAppearBGObj.SetActive(true);
		BattleAppearTextSprite.alpha = 1f;
		BattleAppearBGSprite.alpha = 1f;

		// Kills tweens left from an earlier run so they don't fight the new slide-in.
		BattleAppearText.DOKill();
		BattleAppearBG.DOKill();
		BattleAppearText.DOLocalMoveX(0, 0.15f);
		BattleAppearBG.DOLocalMoveX(0, 0.15f);
		yield return new WaitForSeconds(0.15f);
		BattleAppearText.DOLocalMoveX(20, 0.7f).SetEase(Ease.InOutCirc);
		BattleAppearBG.DOLocalMoveX(20, 0.7f).SetEase(Ease.InOutCirc);
		yield return new WaitForSeconds(0.7f);
		BattleAppearText.DOLocalMoveX(1120, 0.15f);
		BattleAppearBG.DOLocalMoveX(-1120, 0.15f);
	}

	private IEnumerator IeBattleSurprize()
	{
		// Centred variant: the text pops from scale 0 to 1 while fading in over 0.05 s, then
		// shakes; the background opens vertically in 0.1 s, holds until the 0.5 s wait ends, then
		// both shrink and fade over 0.5 s.
		BattleAppearText.localPosition = (new Vector2(0f, 0f));
		BattleAppearBG.localPosition = (new Vector2(0f, 0f));
		BattleAppearTextObj.transform.localScale = (new Vector2(0f, 0f));
		BattleAppearBGObj.transform.localScale = (new Vector2(1f, 0f));
		BattleAppearTextObj.SetActive(true);
		BattleAppearBGObj.SetActive(true);
		BattleAppearTextSprite.alpha = 1f;
		BattleAppearBGSprite.alpha = 1f;

		BattleAppearTextObj.transform.DOScale(1f, 0.05f);
		EffectControl.Play_Alpha_From_To(BattleAppearTextObj, 0.05f, 0f, 1f);
		yield return new WaitForSeconds(0.05f);
		BattleAppearTextObj.transform.DOPunchPosition(new Vector3(30f, 30f, 0f), 0.3f, 16, 1f);

		EffectControl.Play_Scale_From_To(BattleAppearBGObj, 0.1f, new Vector2(1f, 0f), new Vector2(1f, 1f), UITweener.Style.Once);
		yield return new WaitForSeconds(0.5f);
		EffectControl.Play_Scale_From_To(BattleAppearBGObj, 0.5f, new Vector2(1f, 1f), new Vector2(1f, 0f), UITweener.Style.Once);
		EffectControl.Play_Alpha_From_To(BattleAppearBGObj, 0.5f, 1f, 0f);
		EffectControl.Play_Alpha_From_To(BattleAppearTextObj, 0.5f, 1f, 0f);
	}

	public void OnStartAttackEffect(WeaponType type) {
		particleScaleManager.Play(type);
	}
	public void StopAttackEffect() {
		particleScaleManager.Stop();
	}
	/// <summary>
	/// flagAttack true shows "Fx_Battle_Attacked" growing from 1 to 1.1 over 1.1 s; false shows
	/// "Fx_Battle_Hit" shrinking from 2 to 1 in 0.2 s. Both fade in over 0.2 s, fade out over 0.3 s
	/// and deactivate HitObj at 0.5 s. Nothing stops a previous run, so its final SetActive(false)
	/// can cut a newer flash short.
	/// </summary>
	public void OnStartHitEffect(bool flagAttack = false) {
		HitObj.SetActive(true);
		if (flagAttack == true) {
			HitSprite.alpha = 0.4f;
			HitSprite.spriteName = "Fx_Battle_Attacked";
			StartCoroutine(IeHitEffect());
		} else {
			HitSprite.alpha = 0f;
			HitSprite.spriteName = "Fx_Battle_Hit";
			StartCoroutine(IeAttackEffect());
		}
	}

	private IEnumerator IeAttackEffect() {
		HitTransform.localScale = new Vector3(2f, 2f, 0f);
		HitTransform.DOKill();
		HitTransform.DOScale(1f, 0.2f);
		EffectControl.Play_Alpha_From_To(HitSprite.gameObject, 0.2f, 0f, 1f);
		yield return new WaitForSeconds(0.2f);
		EffectControl.Play_Alpha_From_To(HitSprite.gameObject, 0.3f, 1f, 0f);
		yield return new WaitForSeconds(0.3f);
		HitObj.SetActive(false);
	}

	private IEnumerator IeHitEffect() {
		HitTransform.localScale = new Vector3(1f, 1f, 0f);
		HitTransform.DOKill();
		HitTransform.DOScale(1.1f, 1.1f);
		EffectControl.Play_Alpha_From_To(HitSprite.gameObject, 0.2f, 0f, 1f);
		yield return new WaitForSeconds(0.2f);
		EffectControl.Play_Alpha_From_To(HitSprite.gameObject, 0.3f, 1f, 0f);
		yield return new WaitForSeconds(0.3f);
		HitObj.SetActive(false);
	}

	public void OnStartHitEffect_Loop( float _Time )
	{
		StartCoroutine( IeHitEffect_Loop( _Time ) );
	}

	/// <summary>
	/// Plays once: a 0.2 s fade-in, a shake lasting _Time, then a 3 s fade-out, so _Time = 1 gives
	/// about 4.2 s before HitObj is hidden.
	/// </summary>
	private IEnumerator IeHitEffect_Loop( float _Time ) {
		HitTransform.localScale = new Vector3( 1f , 1f , 0f );
		HitTransform.DOKill();
		HitTransform.DOScale( 1.1f , 1.1f );
		EffectControl.Play_Alpha_From_To( HitSprite.gameObject , 0.2f , 0f , 1f );
		yield return new WaitForSeconds( 0.2f );
		// Punch of 10 units with vibrato 10, elasticity 0 and snapping to whole units.
		HitTransform.DOPunchPosition( new Vector3( 10f , 10f , 0f ) ,  _Time , 10 , 0 , true );
		yield return new WaitForSeconds( _Time );
		EffectControl.Play_Alpha_From_To( HitSprite.gameObject , 3 , 1f , 0f );
		yield return new WaitForSeconds( 3 );
		HitObj.SetActive( false );
	}

	// 트랩 효과 시작
	public void OnStartTrapEffect(int Damage, Action callback) {
		StartCoroutine(ShowTrapEffect(Damage, callback));
	}

	private IEnumerator ShowTrapEffect(int Damage, Action callback) {
		// Timeline: the trap fades in; at 0.5 s the background rotates; at 0.65 s the hit flash,
		// damage number and damage animation start; at 0.85 s the sound plays; at 1.05 s both fade
		// out; at 1.55 s the callback runs and both objects are hidden.
		Attack_Trap.SetActive(true);
		EffectControl.Play_Alpha_From_To(Attack_Trap, 0.2f, 0f, 1f);
		yield return new WaitForSeconds(0.5f);
		MonoBehaviourInstance<BackGroundMapEffect>.Instance.RotateEffect(4f);
		yield return new WaitForSeconds(0.15f);

		// HitObj is shared with the hit coroutines, so it may already be active from one of them.
		if (!HitObj.activeSelf) {
			HitObj.SetActive(true);
		}

		HitTransform.localScale = new Vector3(1f, 1f, 0f);
		HitTransform.DOKill();
		HitTransform.DOScale(1.1f, 1.1f);
		EffectControl.Play_Alpha_From_To(HitSprite.gameObject, 0.15f, 0f, 1f);
		MonoBehaviourInstance<DamageEffect>.Instance.SetHitDamage(Damage, false);

		// In observer mode the watched player's skin plays the damage animation; otherwise the
		// local event manager does.
		if(Ingame.inst.observer != null)
		{
			Ingame.inst.observer.UpdateAnimationSkin("damage", Ingame.inst.observer.targetPlayerInfo.userName);
		}
		else
		{
			Ingame.inst.eventManager.AnimationUpdate("damage");
		}
		yield return new WaitForSeconds(0.2f);
		SoundManager.Instance.GetFx().PlaySoundFX( SoundFXType.SEARCH_TRAP );
		yield return new WaitForSeconds(0.2f);
		EffectControl.Play_Alpha_From_To(HitSprite.gameObject, 0.3f, 1f, 0f);
		EffectControl.Play_Alpha_From_To(Attack_Trap, 0.5f, 1f, 0f);
		yield return new WaitForSeconds(0.5f);
		// The callback runs before Attack_Trap is deactivated, so code inside it still sees
		// IsPlayingTrap return true.
		if( callback != null ){
			callback();
			callback = null;
		}
		Attack_Trap.SetActive(false);
		HitObj.SetActive(false);
	}

	/// <summary>
	/// Reflects only Attack_Trap's active flag, so StopEffect deactivating the trap makes this
	/// false even while ShowTrapEffect is still running.
	/// </summary>
	public bool IsPlayingTrap(){
		return Attack_Trap.activeSelf;
	}



	public void OnStartExhaust() {
		Ingame.inst.eventManager.AnimationUpdate("exhaustion");
		SoundManager.Instance.GetFx().PlaySoundFX( SoundFXType.SEARCH_EXHAUSTED );
		Exhaust.SetActive(true);
	}

	////////////////////////////////////////////////////////////////////////////////////// 처치 종료


	// levelup
	public void OnStartLevelUp() {
		SoundManager.Instance.GetFx().PlaySoundFX( SoundFXType.EFFECT_LEVELUP );
		// Restarting by name makes a second level-up begin the timeline again instead of running
		// two copies.
		StopCoroutine("ShowLevelUp");
		StartCoroutine("ShowLevelUp");
	}

	private IEnumerator ShowLevelUp() {
		// If a TweenAlpha is present, it is reset before alpha is forced to 1, so a fade still
		// running from a previous call does not carry over.
		if(Levelup.gameObject.GetComponent<TweenAlpha>()){
			Levelup.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
		}
		Levelup.SetActive(true);
		Levelup.GetComponent<UISprite>().alpha = 1f;
		Levelup.GetComponent<UISpriteAnimation>().EndActive = true;
		Levelup.GetComponent<UISpriteAnimation>().loop = false;
		// Fully visible for 0.8 s, fades over 1 s, and is hidden at 1.8 s.
		yield return new WaitForSeconds(0.8f);
		EffectControl.Play_Alpha_From_To(Levelup.gameObject, 1f, 1f, 0f);
		yield return new WaitForSeconds(1f);	// 사라지는 효과 1초
		Levelup.SetActive(false);
	}




	// RestHp, RestSt
	public void OnStartSetRestHp(bool changed) {
		SoundManager.Instance.GetFx().PlaySoundFX( SoundFXType.EFFECT_HP );
		// The sound plays on every call, but the indicator is toggled only when the requested
		// state differs from the current one.
		if(RestHp.activeSelf == changed)
		{
			return;
		}
		RestHp.SetActive(changed);
	}

	public void OnStartSetRestSt(bool changed) {
		SoundManager.Instance.GetFx().PlaySoundFX( SoundFXType.EFFECT_STAMINA );
		if(RestSt.activeSelf == changed)
		{
			return;
		}
		RestSt.SetActive(changed);
	}

	/// <summary>
	/// Hides both rest indicators without playing a sound.
	/// </summary>
	public void StopRestEffect() {
		if(RestHp.activeSelf)
		{
			RestHp.SetActive(false);
		}
		if(RestSt.activeSelf)
		{
			RestSt.SetActive(false);
		}
	}

	// 경험치 시작
	public void OnStartGetExpEffect() {
		SoundManager.Instance.GetFx().PlaySoundFX( SoundFXType.SEARCH_EXP );
		// Each call starts a fresh ExpEffect without stopping an earlier one, and the runs share
		// the same coin sprite and transform.
		StartCoroutine(ExpEffect());
	}

	private void SetCoinPos(int nSelect) {
		trCoin.localPosition = arrExpCoinPos[nSelect];
	}

	private void SetCointAlpha(float _alpha) {
		sprCoin.alpha = _alpha;
	}

	private void SetCoinSprite(int nSelect) {
		// The {0:00} format pads to two digits, so 1 becomes "Fx_Common_Exp_Coin_01";
		// MakePixelPerfect resizes the widget to each frame's size.
		sprCoin.spriteName = string.Format("Fx_Common_Exp_Coin_{0:00}", nSelect);
		sprCoin.MakePixelPerfect();
	}

	/// <summary>
	/// Steps through the coin frames 1, 1, 2, 3, 4, 1, 2, 3, 5, 6, 3 while the alpha ramps through
	/// 0.39, 0.5, 0.7 and 1, one 0.08 s step at a time.
	/// </summary>
	private IEnumerator ExpEffect() {
		GoCoin.SetActive(true);
		SetCoinSprite(1);
		SetCoinPos(0);
		SetCointAlpha(0.39f);
		yield return new WaitForSeconds(fDeltaTime);

		// Stopping first makes Play restart the light's emission rather than being ignored while
		// it is still playing.
		if(GoLight.isPlaying) {
			GoLight.Stop();
		}

		GoLight.Play();
		SetCoinPos(1);
		SetCointAlpha(0.5f);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(2);
		SetCoinPos(2);
		SetCointAlpha(0.7f);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(3);
		SetCoinPos(3);
		SetCointAlpha(1f);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(4);
		SetCoinPos(4);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(1);
		SetCoinPos(5);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(2);
		SetCointAlpha(0.7f);
		SetCoinPos(6);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(3);
		SetCointAlpha(1f);
		SetCoinPos(7);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(5);
		SetCoinPos(8);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(6);
		SetCoinPos(9);
		yield return new WaitForSeconds(fDeltaTime);

		SetCoinSprite(3);
		SetCoinPos(10);
		yield return new WaitForSeconds(fDeltaTime);

		GoLight.Stop();

		// The closing 0.3 s tween moves the coin to index 11 while fading it to 0; the next run
		// resets position and alpha itself.
		EffectControl.Play_Position(GoCoin, 0.3f, arrExpCoinPos[11], UITweener.Style.Once);
		EffectControl.Play_Alpha(GoCoin, 0.3f, 0f, UITweener.Style.Once);
		yield return new WaitForSeconds(0.3f);

		GoCoin.SetActive(false);
	}

	public void OnStartFindItem(ItemGrade bType) {
		FindItem.PlayFindItemEffect(bType);
	}


	private void SetAttackArrow( bool isAtkUp ) {
		if( isAtkUp ) {
			// The prefix chooses which frame set the sprite animation cycles through.
			sprAttackArrow.namePrefix = "Fx_Status_Posture_Up_";
		} else {
			sprAttackArrow.namePrefix = "Fx_Status_Posture_Down_";
		}

		AttackArrow.SetActive( true );
	}

	private void SetDefenseArrow( bool isDfnUp ) {
		if( isDfnUp ) {
			sprDefenseArrow.namePrefix = "Fx_Status_Posture_Up_";
		} else {
			sprDefenseArrow.namePrefix = "Fx_Status_Posture_Down_";
		}

		DefenseArrow.SetActive( true );
	}

	public void SetPointBeforeChangeStance( float _PrePoint_Atk , float _PrePoint_Dfn ) {
		PrePoint_Atk = _PrePoint_Atk;
		PrePoint_Dfn = _PrePoint_Dfn;
	}

	/// <summary>
	/// Twinkle is always shown, but each arrow changes only on a strict difference from the
	/// baseline: Atk 10 to 12 shows an up arrow, while Dfn 8 to 8 leaves the defense arrow as it
	/// was. Nothing here hides Twinkle or the arrows.
	/// </summary>
	public void OnStartStanceEffect( float _CurPoint_Atk , float _CurPont_Dfn ) {
		SoundManager.Instance.GetFx().PlaySoundFX( SoundFXType.COMMAND_STANCE );
		Twinkle.SetActive( true );

		if( _CurPoint_Atk > PrePoint_Atk ) {
			SetAttackArrow( true );
		} else if( _CurPoint_Atk < PrePoint_Atk ) {
			SetAttackArrow( false );
		}

		if( _CurPont_Dfn > PrePoint_Dfn ) {
			SetDefenseArrow( true );
		} else if( _CurPont_Dfn < PrePoint_Dfn ) {
			SetDefenseArrow( false );
		}
	}

	/// <summary>
	/// Hides the level-up, coin, trap and rest effects and stops the coin light and lantern, but
	/// running coroutines are not stopped, so their later steps still execute; for example,
	/// ShowTrapEffect still invokes its callback.
	/// </summary>
	public void StopEffect() {
		Levelup.SetActive(false);
		if(GoLight.isPlaying){
			GoLight.Stop();
			GoLight.Clear();
		}
		GoCoin.SetActive(false);
		Attack_Trap.SetActive(false);
		RestHp.SetActive(false);
		RestSt.SetActive(false);

		StopLantern();
	}

	/// <summary>
	/// The restriction flag reaches the alert only when it is turned on, and the siren is toggled
	/// only when its state differs.
	/// </summary>
	public void SetRestrictionAlert(bool isOn, bool isReservedForeverRestriction) {

		if(isOn) {
			restrictionAlert.begin(isReservedForeverRestriction);

			if( sirenObject.activeSelf == false ) 
				sirenObject.SetActive(true);
		}
		else {
			restrictionAlert.end();

			if( sirenObject.activeSelf == true )
				sirenObject.SetActive(false);
		}
		
	}

	public void PlayEatHP() {
		// Stopping first makes each call restart the burst, even while a previous one is still
		// playing.
		if (eatHp.isPlaying) {
			eatHp.Stop();
		}
		eatHp.Play();
	}

	public void PlayEatSt() {
		if (eatSt.isPlaying) {
			eatSt.Stop();
		}
		eatSt.Play();
	}
}
