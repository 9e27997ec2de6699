/*
 * Plays the league promotion celebration on a UI panel. ShowRankUpEffect first resets every piece
 * to its start state, then chained coroutines animate a white flash, the league icon, two wings
 * and fifteen feathers, play sounds and finally show the confirm button. The UIPanel alpha on this
 * object is the shared flag for whether the effect is showing: it becomes 1 shortly after start
 * and 0 once closing finishes. Closing, by the button or by the feathers' timeout, shrinks the
 * league icon onto transChangeIcon and then hands control back to the Ingame_Result panel.
 */
using BlackSurvival.Model;
using DG.Tweening;
using UnityEngine;

public class RankUpEffect : MonoBehaviourInstance<RankUpEffect> {

    private GameObject objConfirmBtn;

    private GameObject objBackShade;
    private GameObject objBackLight_1;
    private GameObject objBackLight_2;

    private UILabel lbRankUpDesc;
    private UISprite sprRankIcon;
    private UISprite sprRankLevelIcon;
    private UISprite sprShadeWhite;

    private Transform transWing_Left;
    private Transform transWing_Right;
    private Transform transLeagueIcon;

    private Transform transFeather_01;
    private Transform transFeather_02;
    private Transform transFeather_03;
    private Transform transFeather_04;
    private Transform transFeather_05;
    /// <summary>
    /// Public and never assigned in this class; its world position is where the league icon flies
    /// when the effect closes.
    /// </summary>
    public Transform transChangeIcon;

    private GameObject objFeathers;
    /// <summary>
    /// Feather objects and their positions as laid out in the scene, both filled in _Awake; the
    /// positions are restored before each play because the animation moves every feather.
    /// </summary>
    private GameObject[] arrFeather;
    private Vector3[] vecOriginFeather;

    private LeagueData leagueData;
    private AnimationCurve Move_Curve;
    /// <summary>
    /// Three keys reused to rebuild Move_Curve on every play.
    /// </summary>
    private Keyframe[] arrMove_Keyframe = new Keyframe[3];

    protected override void _Awake() {

        // Expects children named Spr_Feather_0 to Spr_Feather_14 under Obj_Feathers; if one is
        // missing, Find returns null and the .gameObject access throws.
        objFeathers = transform.Find("Obj_Feathers").gameObject;

        arrFeather = new GameObject[15];
        vecOriginFeather = new Vector3[15];

        for (byte nFeather = 0; nFeather < 15; ++nFeather) {
           arrFeather[nFeather] = objFeathers.transform.Find(string.Format("Spr_Feather_{0}", nFeather)).gameObject;
           vecOriginFeather[nFeather] = arrFeather[nFeather].transform.localPosition;
        }

        sprRankIcon = transform.Find("Spr_RankUp_League_Icon").GetComponent<UISprite>();

        objBackShade = transform.Find("Spr_Back_Shade").gameObject;
        objBackLight_1 = transform.Find("Spr_Back_Light_1").gameObject;
        objBackLight_2 = transform.Find("Spr_Back_Light_2").gameObject;

        sprRankLevelIcon = sprRankIcon.transform.Find("Spr_RankUp_League_Level_Icon").GetComponent<UISprite>();

        sprShadeWhite = transform.Find("Spr_Shade_White").GetComponent<UISprite>();
        objConfirmBtn = transform.Find ("Btn_RankUp_Confirm").gameObject;

        transWing_Left = transform.Find ("Spr_Wing_Left");
        transWing_Right = transform.Find ("Spr_Wing_Right");
        // Same child as sprRankIcon, so both fields move and scale one object.
        transLeagueIcon = transform.Find ("Spr_RankUp_League_Icon");

        lbRankUpDesc = transform.Find ("Label_RankUp_Desc").GetComponent<UILabel>();
    }

    private void InitBeforeRankUpEffect() { 

        // Desc
        lbRankUpDesc.text = string.Empty;

        // 버튼
        objConfirmBtn.SetActive(false);

        // Effect

        // 검정 빛 반짝임
        objBackShade.SetActive(true);

        // 깃털
        objFeathers.SetActive (false);

        // 뚫린 배경
        objBackLight_1.SetActive (true);
        objBackLight_2.SetActive (true);

        lbRankUpDesc.gameObject.SetActive(true);

        // Looked up from the player's current league, so the user data must already hold the new
        // league when the effect starts; leagueData also supplies the name shown in EffectStep1.
        leagueData = GameDB.league.Find(Lobby.inst.user.PlayUser.league);

        sprRankIcon.spriteName = Lobby.inst.user.PlayUser.league.GetIconName();
        sprRankLevelIcon.spriteName = leagueData.LevelMarkSprite;

        // Icon
        EffectControl.Init_Obj_Before_Play(sprRankIcon.gameObject, new Vector2(0, 18), new Vector2(1.4f, 1.4f), 0);

        // Wing
        EffectControl.Init_Obj_Before_Play(transWing_Right.gameObject, new Vector2(76, -57), new Vector2(0.2f, 0.8f), 0);
        EffectControl.Init_Obj_Before_Play(transWing_Left.gameObject, new Vector2(-76, -57), new Vector2(0.2f, 0.8f), 0);

        // 리그 관련
        EffectControl.Init_Obj_Before_Play(transLeagueIcon.gameObject, new Vector2(0, 0), new Vector2(1.4f, 1.4f), 0);

        // 활성화
        transLeagueIcon.gameObject.SetActive(true);
        transWing_Right.gameObject.SetActive(true);
        transWing_Left.gameObject.SetActive(true);
        sprShadeWhite.gameObject.SetActive(true);

        // Feathers end each play far from their start, so they are put back before
        // SetFeatherRandomOption_Step1 derives new launch directions from these positions.
        for (byte nFeather = 0; nFeather < vecOriginFeather.Length; ++nFeather) {

            arrFeather[nFeather].transform.localPosition = vecOriginFeather[nFeather];
        }
    }

    /// <summary>
    /// Entry point; going through here guarantees the reset runs before the animation.
    /// </summary>
    public void ShowRankUpEffect() {

        InitBeforeRankUpEffect();

        StartRankUpEffectStep();
    }

    private void StartRankUpEffectStep() {

        StartCoroutine(EffectStep1());
    }

    /// <summary>
    /// Launches the feathers, waits 0.1s, makes the panel visible, starts the flash, icon growth
    /// and wing spread, sets the text, then after another 0.1s hands over to EffectStep2.
    /// </summary>
    private System.Collections.IEnumerator EffectStep1() {

        // 깃털 랜덤 옵션
        SetFeatherRandomOption_Step1();

        yield return new WaitForSeconds (0.1f);
        // Alpha 1 marks the effect as showing; SetFeatherEffect_Step2 checks for exactly this
        // value before closing on its own.
        gameObject.GetComponent<UIPanel>().alpha = 1f;

        // 반짝여
        EffectControl.Play_Alpha_From_To(sprShadeWhite.gameObject, 0.4f, 0.65f, 0f, UITweener.Style.Once);

        // 승급 아이콘 Scale Up
        transLeagueIcon.DOScale(1.6f, 0.3f);

        // 날개
        transWing_Right.DOScale (1f, 0.2f);
        transWing_Left.DOScale (1f, 0.2f);

        transWing_Right.DOLocalRotate(new Vector3(0f, 0f, 34f), 0.2f);
        // The left wing keeps a Y rotation of -180 so it mirrors the right wing.
        transWing_Left.DOLocalRotate(new Vector3(0f, -180f, 34f), 0.2f);

        lbRankUpDesc.text = LocalizationDB.StringFormat("{0}리그로 승급하셨습니다!", leagueData.name);

        transWing_Right.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.2f);
        transWing_Left.DOLocalRotate(new Vector3(0f, -180f, 0f), 0.2f);

        yield return new WaitForSeconds (0.1f);

        StartCoroutine(EffectStep2());
    }

    /// <summary>
    /// Slow 3s settle of both wings, the league sound 1s in, and the confirm button 3s after this
    /// step begins.
    /// </summary>
    private System.Collections.IEnumerator EffectStep2() {

        transWing_Right.DOLocalRotate(new Vector3(0f, 0f, -3f), 3f);
        transWing_Left.DOLocalRotate(new Vector3(0f, -180f, -3f), 3f);

        yield return new WaitForSeconds (1f);

        PlayRankUpSoundByLeagueAnimal();

        yield return new WaitForSeconds (2f);

        objConfirmBtn.SetActive (true);
    }

    private void SetFeatherRandomOption_Step1() {

        float fieldScale = 0f;
        float fieldMovePos = 0f;
        Vector3 vTempDir = new Vector3();

        arrMove_Keyframe[0] = new Keyframe(0f, 0f);
        arrMove_Keyframe[1] = new Keyframe(0.4f, 0.85f);
        arrMove_Keyframe[2] = new Keyframe(2.5f, 1f);

        Move_Curve = new AnimationCurve(arrMove_Keyframe);

        int nSpriteDir = 0;

        for (byte nFeather = 0; nFeather < arrFeather.Length; ++nFeather) {

            fieldScale = Random.Range(1.25f, 1.5f);
            // The int overload of Random.Range excludes the upper bound, so this is 1 to 4; it
            // sets both the offset below and the tilt.
            fieldMovePos = Random.Range(1, 5);

            arrFeather [nFeather].transform.localScale = new Vector3 (fieldScale, fieldScale);
            // Offsets all three axes by scale times step, e.g. scale 1.3 and step 3 shift x, y and
            // z each by 3.9, which skews the feather's direction away from the panel centre.
            arrFeather [nFeather].transform.localPosition 
            = new Vector3 (fieldScale * fieldMovePos + arrFeather [nFeather].transform.localPosition.x
                , fieldScale * fieldMovePos + arrFeather [nFeather].transform.localPosition.y
                , fieldScale * fieldMovePos + arrFeather [nFeather].transform.localPosition.z);

            nSpriteDir = Random.Range(0, 2);
            // A random 0 or 1 flips the sprite around Y; the Z tilt is -60 to -240 degrees.
            arrFeather [nFeather].transform.localRotation = Quaternion.Euler(0,180 * nSpriteDir,-60 * fieldMovePos);

            // Only the direction from the centre is kept; every feather then starts at the centre
            // and flies 300 to 499 units outward along it, with snapping on.
            vTempDir = (arrFeather [nFeather].transform.localPosition - Vector3.zero).normalized;
            arrFeather [nFeather].transform.localPosition = new Vector2 (0, 0);

            // The curve rises to 0.85 at key 0.4 and reaches 1 at key 2.5, so feathers burst out
            // fast and then drift.
            arrFeather [nFeather].transform.DOLocalMove (vTempDir * Random.Range (300, 500), 3f, true).SetEase (Move_Curve);

            StartCoroutine(SetFeatherEffect_Step2(nFeather, fieldScale));
        }
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.RESULT_LEAGUE_UP);
        // Activated only after every feather is placed at the centre, so none is seen at its old
        // spot.
        objFeathers.SetActive (true);
    }

    /// <summary>
    /// Per-feather follow-up: after 0.3s it spins, shrinks to 35% of its launch scale over 2s and
    /// fades over 3s. Six seconds later the first feather closes the effect if the panel is still showing, so the
    /// effect closes by itself about 6.3s after launch when the confirm button is not pressed.
    /// </summary>
    private System.Collections.IEnumerator SetFeatherEffect_Step2(byte featherIndex, float option) {

        arrFeather[featherIndex].GetComponent<UISprite>().alpha = 1f;
        yield return new WaitForSeconds(0.3f);
        arrFeather[featherIndex].transform.DOLocalRotate(new Vector3(0f, 0f, 100f), 4, RotateMode.WorldAxisAdd);
        arrFeather[featherIndex].transform.DOScale(option * 0.35f, 2);
        EffectControl.Play_Alpha_From_To(arrFeather[featherIndex], 3f, 1f, 0f, UITweener.Style.Once);

        yield return new WaitForSeconds(6f);

        if (featherIndex == 0 && this.gameObject.GetComponent<UIPanel>().alpha == 1f) {
            OnClickCloseRankUpEffect();
        }
    }

    private void PlayRankUpSoundByLeagueAnimal() {

        SoundFXType bgmType = SoundFXType.COMMAND_MOVE;
        // Drops the last character of the league's string form and looks up a sound named
        // WAITROOM_READY_ plus the rest, e.g. a league printing as "Abc3" gives
        // WAITROOM_READY_Abc.
        var strNumber = Lobby.inst.user.PlayUser.league.ToString().Remove(Lobby.inst.user.PlayUser.league.ToString().Length - 1);
        bgmType = ModelEncoder.ConvertToModel<SoundFXType>(bgmType, string.Format("WAITROOM_READY_{0}", strNumber));
        SoundManager.Instance.GetFx().PlaySoundFX(bgmType);
    }

    /// <summary>
    /// Hides everything but sprRankIcon, which stays visible for the closing flight.
    /// </summary>
    private void SetActiveFalseObjExceptLeagueMark() {

        objConfirmBtn.SetActive (false);

        // Effect
        objBackShade.SetActive (false);
        objFeathers.SetActive (false);
        objBackLight_1.SetActive (false);
        objBackLight_2.SetActive (false);
        sprShadeWhite.gameObject.SetActive (false);

        transWing_Right.gameObject.SetActive (false);
        transWing_Left.gameObject.SetActive (false);

        lbRankUpDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs when the icon reaches transChangeIcon: hides the panel, which also stops the feathers'
    /// close check, then refreshes the result panel's league display and buttons.
    /// </summary>
    private void SetBatnStatusAndClosePanel() {

        gameObject.GetComponent<UIPanel>().alpha = 0f;

        Ingame_Panel<Ingame_Result>.inst.SetLeague (Lobby.inst.user.PlayUser.league, Lobby.inst.lobby.IsAssigningLeague);
        Ingame_Panel<Ingame_Result>.inst.SetEnableButtons();

        Ingame_Panel<Ingame_Result>.inst.IsRankUp = false;
    }

    /// <summary>
    /// Handler for the confirm button, also called by the feather timeout; the scale to 0.85 and
    /// the 1s move both use OutExpo, so the icon slows as it lands.
    /// </summary>
    public void OnClickCloseRankUpEffect() {

        SetActiveFalseObjExceptLeagueMark();

        // 승급 아이콘 Scale Down
        sprRankIcon.transform.DOScale(0.85f, 0.85f).SetEase(Ease.OutExpo);
        sprRankIcon.transform.DOMove(transChangeIcon.position, 1f).OnComplete(SetBatnStatusAndClosePanel).SetEase(Ease.OutExpo);

    }
}
