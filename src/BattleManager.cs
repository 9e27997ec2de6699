/*
 * Runs one battle from encounter to cleanup, and also drives a timed casting and rest progress
 * widget. Encounter or Counter stores the fight results, sets the battle mode, prepares the HUD
 * and asks BattleCharacter to show the opponent; StartBattle then launches the BattleSequence
 * coroutine, which plays both strikes in fight-list order, applies wounds and weapon damage, hides
 * the opponent and ends the battle in its callback. currentSequence is the shared state read by
 * IsBattle and ForceEndBattle, and ForceEndBattle uses it to avoid running post-processing twice.
 * CastingUI counts a duration down each frame, fires a rest tick about once a second and ends
 * either locally or through the socket, depending on the casting type.
 */
using System.Collections.Generic;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
/// Immutable description of the opponent. Which info field is set depends on the constructor:
/// monsterInfo for monsters, enemyInfo for players, and neither for the skin-code form.
/// </summary>
public class BattleUserInfo
{
    public readonly bool isMonster;
    public readonly string nickname;
    public readonly int monsterClass;
    public readonly int skinType;
    public readonly string watchWord;
    public readonly EnemyInfomation enemyInfo;
    public readonly MonsterInfomation monsterInfo;

    public BattleUserInfo(MonsterInfomation monsterInfomation)
    {
        isMonster = true;
        // Name and watchword come from the monster class table, not from the server data; skinType
        // is fixed at zero for monsters.
        var monsterClass = GameDB.monster.FindClass(monsterInfomation.monsterClass);
        nickname = monsterClass.GetName();
        watchWord = monsterClass.GetWatchword();
        this.monsterClass = monsterInfomation.monsterClass;
        monsterInfo = monsterInfomation;
        skinType = 0;
    }

    public BattleUserInfo(EnemyInfomation enemyInfo)
    {
        isMonster = false;
        this.enemyInfo = enemyInfo;
        nickname = enemyInfo.userNickname;
        monsterClass = 0;
        skinType = enemyInfo.activeCharacterSkinType;
        watchWord = enemyInfo.userWatchword;
    }

    /// <summary>
    /// Builds an opponent from a skin alone, with empty name and watchword and both info objects
    /// left null, so code that reads enemyInfo or monsterInfo must not be given this form.
    /// </summary>
    public BattleUserInfo(int skinCode)
    {
        isMonster = false;
        nickname = string.Empty;
        watchWord = string.Empty;
        monsterClass = 0;
        skinType = skinCode;
    }

    /// <summary>
    /// Monsters have no target name, so only player opponents return their nickname.
    /// </summary>
    public string BattleTargetName()
    {
        if (isMonster) {
            return string.Empty;
        }
        return nickname;
    }
}

public class BattleManager : SingletonMonoBehaviour<BattleManager>
{
    /// <summary>
    /// Per-strike presentation data handed to BattleCharacter.PlayAttack and the skin renderer.
    /// </summary>
    public class AttackResultAttributes
    {
        /// <summary>
        /// A null fight result means that side does not strike: isShowAttack is false, so MyAttack
        /// and EnemyAttack skip it, and the weapon type falls back to the player's equipped weapon.
        /// The damage total is truncated to an int, so 12.9 becomes 12.
        /// </summary>
        public AttackResultAttributes(bool useSkill, bool isMyAttack, FightInfo targetResult) {
            this.isMyAttack = isMyAttack;
            isShowAttack = targetResult != null;
            if (targetResult != null) {
                damage = (int)targetResult.totalDamage;
                isMissed = targetResult.fightResultType == FightResultType.NOT_DAMAGED;
                isCritical = targetResult.isCritical;
                showDamage = true;
                isDead = targetResult.IsDead();
                this.useSkill = useSkill;
                weaponType = targetResult.getAttakerWeaponType();
            } else {
                damage = 0;
                isMissed = false;
                isCritical = false;
                showDamage = false;
                isDead = false;
                this.useSkill = false;
                weaponType = Ingame.inst.player.GetEquipedWeaponType();
            }
        }

        public AttackResultAttributes(int damage, bool isShowAttack, bool isMyAttack, bool isCritical, bool isMissed, bool isDead, bool useSkill, bool showDamage, WeaponType weaponType) {
            this.damage = damage;
            this.isShowAttack = isShowAttack;
            this.isMyAttack = isMyAttack;
            this.isCritical = isCritical;
            this.isMissed = isMissed;
            this.isDead = isDead;
            this.useSkill = useSkill;
            this.showDamage = showDamage;
            this.weaponType = weaponType;
        }

        /// <summary>
        /// Damage is not assigned here, so it keeps the field default of zero.
        /// </summary>
        public AttackResultAttributes(bool isMyAttack, bool isShowAttack, WeaponType weaponType) {
            this.isMyAttack = isMyAttack;
            this.isShowAttack = isShowAttack;
            isMissed = false;
            isCritical = false;
            showDamage = false;
            isDead = false;
            useSkill = false;
            this.weaponType = weaponType;
        }

        public int damage;
        public bool isShowAttack;
        public bool isMyAttack;
        public bool isCritical;
        public bool isMissed;
        public bool isDead;
        public bool useSkill;
        public bool showDamage;
        public WeaponType weaponType;
    }

    /// <summary>
    /// The declaration order matters: ForceEndBattle compares values with less-than, so every stage
    /// before PostProcess counts as not yet post-processed.
    /// </summary>
    public enum Sequence {
        None,
        Encounter,
        Fighting,
        Attack,
        Attacked,
        PostProcess,
    }

    /// <summary>
    /// Kept so ForceEndBattle can still apply wounds and weapon damage after the coroutine has been
    /// stopped.
    /// </summary>
    BlackSurvival.Model.FightInfo savedMyResult;
    BlackSurvival.Model.FightInfo savedEnemyResult;
    BattleMode battleMode;
    BattleUserInfo enemyInfo;
    BattleManager.Sequence currentSequence;

    public BattleManager.Sequence GetSequence()
    {
        return currentSequence;
    }

    public bool IsBattle()
    {
        return currentSequence != BattleManager.Sequence.None;
    }

    public BattleMode GetBattleMode()
    {
        return battleMode;
    }

    /// <summary>
    /// Any enemy fight result makes the battle a surprise attack, whatever the other two arguments
    /// hold; otherwise it is a normal attack.
    /// </summary>
    BattleMode DetermineBattleMode(FightInfo myResult, FightInfo enemyResult, BattleUserInfo enemyInfo) {
        if (enemyResult != null) {
            return BattleMode.SurpriseAttack;
        }
        return BattleMode.NormalAttack;
    }

    /// <summary>
    /// Reads battleMode and enemyInfo, so callers set both before calling it.
    /// </summary>
    void PrepareBattle() {
        Ingame.inst.game.gameStatus = GameContext.IngameStatus.Battle;
        BackGroundMapEffect.Instance.SetBlurEffect(true);

        Ingame_Panel<EffectManager>.inst.OnStartBattleAppear(battleMode == BattleMode.SurpriseAttack);
        Ingame_Basic.inst.OnStartBattle(battleMode, enemyInfo);
        Ingame.inst.eventManager.StartBattle(battleMode, enemyInfo);
    }

    /// <summary>
    /// Sequence and saved results are cleared first, so IsBattle already reports false while the
    /// HUD is being restored. Queued notifications are only flushed here, once the battle is over.
    /// </summary>
    void EndBattle() {
        currentSequence = Sequence.None;
        savedMyResult = null;
        savedEnemyResult = null;

        Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
        BackGroundMapEffect.Instance.SetBlurEffect(false);

        Ingame_EnemyInfo.inst.DisappearUI();
        Ingame_Basic.inst.OnEndBattle();
        NotificationsQueueMananger.Instance.ExecuteNotification();
        Ingame.inst.eventManager.EndBattle(battleMode, enemyInfo);
    }

    /// <summary>
    /// For a normal attack this only plays the encounter, and StartBattle has to be called later. A
    /// surprise attack starts fighting at once, using a bare-hand weapon type when there is no
    /// result for the player.
    /// </summary>
    public void Encounter(List<FightInfo> fightInfoList, FightInfo myResult, FightInfo enemyResult, List<FieldItem> items, BattleUserInfo enemyInfo)
    {
        savedMyResult = myResult;
        savedEnemyResult = enemyResult;
        currentSequence = BattleManager.Sequence.Encounter;
        battleMode = DetermineBattleMode(myResult, enemyResult, enemyInfo);
        this.enemyInfo = enemyInfo;
        PrepareBattle();
        BattleCharacter.inst.EncounterEnemy(enemyInfo, battleMode, Ingame.inst.game.PlayMode.GetAttackTimeScale());
        if (battleMode == BattleMode.SurpriseAttack) {
            var weaponType = myResult == null ? WeaponType.HAND : myResult.getAttakerWeaponType();
            StartBattle(fightInfoList, myResult, enemyResult, items, weaponType);
        }
    }

    /// <summary>
    /// A counter attack always starts fighting at once and reads the weapon type from myResult, so
    /// myResult must not be null here.
    /// </summary>
    public void Counter(List<FightInfo> fightInfoList, FightInfo myResult, FightInfo enemyResult, List<FieldItem> items, BattleUserInfo enemyInfo)
    {
        savedMyResult = myResult;
        savedEnemyResult = enemyResult;
        currentSequence = BattleManager.Sequence.Encounter;
        battleMode = BattleMode.CounterAttack;
        this.enemyInfo = enemyInfo;
        PrepareBattle();
        BattleCharacter.inst.EncounterEnemy(enemyInfo, battleMode, Ingame.inst.game.PlayMode.GetAttackTimeScale());
        StartBattle(fightInfoList, myResult, enemyResult, items, myResult.getAttakerWeaponType());
    }

    public void UpdateEnemy(BattleUserInfo enemyinfo)
    {
        this.enemyInfo = enemyinfo;
    }

    public void StartBattle(List<FightInfo> fightInfoList, FightInfo myResult, FightInfo enemyResult, List<FieldItem> items, WeaponType weaponType)
    {
        savedMyResult = myResult;
        savedEnemyResult = enemyResult;
        // A null player result means no skill, so no skill effect is shown.
        var useSkill = myResult == null ? false : myResult.useCombatSkill();
        if (useSkill) {
            Ingame_Socket.Instance.ShowSkillEffect(myResult.CombatSkillName);
        }

        float attackDelay = 0.0f;
        // When the enemy strikes first the health-bar damage effect is delayed by 1 s, so it lines
        // up with the player's strike that comes second.
        if (!MyFirstAttck(fightInfoList, myResult, enemyResult))
        {
            attackDelay = 1f;
        }
        StartCoroutine(BattleSequence(fightInfoList, myResult, enemyResult, items, useSkill));
        // Without a player result nothing hits the enemy, so the damage effect on the enemy panel
        // is skipped.
        if (myResult == null) {
            return;
        }

        // Current health and max health come from whichever info object matches the opponent kind,
        // with the player's total damage applied.
        if (enemyInfo.isMonster)
        {
            Ingame_EnemyInfo.inst.PlaytDamageEffect(enemyInfo.monsterInfo.sigendHealth, enemyInfo.monsterInfo.maxHealth, myResult.totalDamage, attackDelay);
        }
        else
        {
            Ingame_EnemyInfo.inst.PlaytDamageEffect(enemyInfo.enemyInfo.signedHealth, enemyInfo.enemyInfo.maxHealth, myResult.totalDamage, attackDelay);
        }
    }

    bool IsAttackSucceed(FightInfo fightResult) {
        return fightResult.fightResultType == FightResultType.DAMAGED || fightResult.fightResultType == FightResultType.DEAD;
    }

    void ShowCorpseItems(List<FieldItem> items)
    {
        // The corpse popup shows the opponent's name, or the monster class, next to the local
        // player's nickname, then the dropped items.
        var mynickname = Ingame.inst.player.fieldCharacter.userNickname;
        if (enemyInfo.isMonster)
        {
            Ingame_Corpse.inst.SetupCorpseName(enemyInfo.monsterClass, mynickname);
            Ingame_Corpse.inst.SetupCorpseMonster(enemyInfo.monsterClass);
        }
        else
        {
            Ingame_Corpse.inst.SetupCorpseName(enemyInfo.nickname, mynickname);
            Ingame_Corpse.inst.SetupCorpsePlayer(enemyInfo.skinType);
        }

        Ingame_Corpse.inst.SetupCorpseItems(items);
        Ingame_Corpse.inst.openPopup();
    }

    System.Collections.IEnumerator MyAttack(AttackResultAttributes attributes)
    {
        // A side without a fight result produces no animation and no wait.
        if (!attributes.isShowAttack) {
            yield break;
        }
        yield return BattleCharacter.inst.PlayAttack(attributes, battleMode);
        // The kill effect plays only after the strike animation has finished.
        if (attributes.isDead) {
            Ingame_Panel<EffectManager>.inst.OnStartKillEffect(Ingame.inst.player.GetTotalKill(), enemyInfo.isMonster);
        }
        yield return null;
    }

    System.Collections.IEnumerator EnemyAttack(AttackResultAttributes attributes)
    {
        if (!attributes.isShowAttack) {
            yield break;
        }

        yield return BattleCharacter.inst.PlayAttack(attributes, battleMode);

        yield return null;
    }

    System.Collections.IEnumerator BattleSequence(List<FightInfo> fightInfoList, FightInfo myResult, FightInfo enemyResult, List<FieldItem> items, bool useSkill)
    {
        // The enemy's attributes are built with the skill flag off and as not the player's attack,
        // so PlayAttack takes its damage-animation branch.
        var myAttackAttributes = new AttackResultAttributes(useSkill, true, myResult);
        var enemyAttackAttributes = new AttackResultAttributes(false, false, enemyResult);
        // Action log lines are written only for fights involving the player, in grey, and a
        // counter attack writes none.
        if(battleMode != BattleMode.CounterAttack)
        {
            for (int i = 0; i < fightInfoList.Count; i++)
            {
                if (fightInfoList[i].IsMyAttack() || fightInfoList[i].IsMyDefence())
                {
                    Ingame_Basic.inst.MakeActionLog(AllLogType.LOG, $"[C9C9C9]{fightInfoList[i].GetActionLog()}[-]", string.Empty);
                }
            }
        }

        currentSequence = Sequence.Fighting;
        var motionChangeDuration = 0.15f;
        // The player strikes first: the enemy strike follows after a 0.15 s pause, and another 0.1
        // s is added when the enemy really attacked.
        if (MyFirstAttck(fightInfoList, myResult, enemyResult))
        {
            yield return StartCoroutine(MyAttack(myAttackAttributes));

            if (enemyAttackAttributes.isShowAttack)
            {
                motionChangeDuration = 0.15f;
            }

            yield return new WaitForSeconds(motionChangeDuration);

            yield return StartCoroutine(EnemyAttack(enemyAttackAttributes));

            if (enemyAttackAttributes.isShowAttack)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            // Enemy first: the enemy strike is played, then the player's strike, with a 0.15 s
            // pause only when the player actually attacked.
            yield return StartCoroutine(EnemyAttack(enemyAttackAttributes));
            yield return StartCoroutine(MyAttack(myAttackAttributes));
            if (myAttackAttributes.isShowAttack)
            {
                yield return new WaitForSeconds(motionChangeDuration);
            }
        }

        // The stage is set before post-processing, so a ForceEndBattle from here on does not apply
        // wounds a second time.
        currentSequence = Sequence.PostProcess;
        PostProcessBattle(myResult, enemyResult);
        // Battle cleanup and the corpse popup wait for the opponent's exit tween; the corpse opens
        // only when the player's result reports a death.
        BattleCharacter.inst.EndBattle(() =>
        {
            EndBattle();

            if (myResult != null && myResult.IsDead())
            {
                ShowCorpseItems(items);
            }
        });
    }

    /// <summary>
    /// Decides strike order from positions in the fight list. No player result means the enemy goes
    /// first; with a player result but no enemy result the player goes first. For example, the
    /// player's result at index 0 and the enemy's at index 1 gives true.
    /// </summary>
    bool MyFirstAttck(List<FightInfo> fightInfoList, FightInfo myFightResult, FightInfo enemyFightResult)
    {
        if (myFightResult == null)
        {
            return false;
        }
        if (enemyFightResult == null)
        {
            return true;
        }

        var myIndex = fightInfoList.IndexOf(myFightResult);
        var enemyIndex = fightInfoList.IndexOf(enemyFightResult);
        bool result = myIndex < enemyIndex;
        return result;
    }

    /// <summary>
    /// Returns when there is no result at all; only the player's result is checked for wounds and
    /// weapon damage.
    /// </summary>
    public void PostProcessBattle(FightInfo myResult, FightInfo enemyResult)
    {
        if (myResult == null && enemyResult == null) {
            return;
        }

        CheckAdditionalEffect(myResult);
    }

    void CheckAdditionalEffect(FightInfo info) {
        if (info == null) {
            return;
        }

        if (info.woundList != null) {
            // Every wound in the list is added to the player and shows its own injury effect, so
            // two wounds show two effects.
            for (int i = 0; i < info.woundList.Count; i++) {
                var wound = info.woundList[i];
                Ingame.inst.player.AddWound(wound);
                Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.INJURY);
            }
        }

        // A destroyed weapon is unequipped; a nearly broken one only shows a warning effect.
        if (info.weaponDestroyed) {
            Ingame.inst.player.RemoveEquipment(ItemType.WEAPON);
            Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.BROKEN_WEAPON);
        }

        if (info.weaponAlmostBroken) {
            Ingame_Panel<EventEffect>.inst.AddNewEventEffect(EventEffectType.HALF_BROKEN_WEAPON);
        }
    }

    /// <summary>
    /// Does nothing outside a battle. Before PostProcess the coroutine is stopped and the saved
    /// results are post-processed here; from PostProcess on this was already done, so only the hide
    /// and cleanup run.
    /// </summary>
    public void ForceEndBattle()
    {
        if (currentSequence == BattleManager.Sequence.None)
        {
            return;
        }

        if (currentSequence < BattleManager.Sequence.PostProcess)
        {
            StopAllCoroutines();
            PostProcessBattle(savedMyResult, savedEnemyResult);
        }

        BattleCharacter.inst.EndBattle(() => {
            EndBattle();
        });
    }
}

/// <summary>
/// Timed progress widget for casting: shows an icon, a title, a ring and an mm:ss countdown, and
/// ends through the socket or locally depending on the casting type.
/// </summary>
public class CastingUI : MonoBehaviourInstance<CastingUI>
{
    UILabel lbRestTitle;
    UILabel lbRestTime;
    UISprite spriteIcon;
    UISprite maskingSpriteIcon;
    UISprite progress;
    UITexture textureIcon;

    /// <summary>
    /// Set while a cast is running; a new rest start uses it to clear the previous progress first.
    /// </summary>
    bool RestStatusFlag;
    float remainRestTime = -1;
    /// <summary>
    /// Next whole second at which Update fires a rest tick; it is reset to 1 with the rest of the
    /// progress.
    /// </summary>
    int checkSec = 1;
    CastingType castingType;

    TweenAlpha tweener;
    float needTime;
    float progressTick;
    bool isStart;

    bool isOpen;
    GameObject goCollider;

    System.Action callback;

    protected override void _Awake()
    {
        lbRestTitle = GameUtil.Bind<UILabel>(transform, "Label_Title");
        lbRestTime = GameUtil.Bind<UILabel>(transform, "Label_Time");
        spriteIcon = GameUtil.Bind<UISprite>(transform, "Sprite_Icon");
        textureIcon = GameUtil.Bind<UITexture>(transform, "Texture_Icon");
        progress = GameUtil.Bind<UISprite>(transform, "ProgressCircle");
        maskingSpriteIcon = GameUtil.Bind<UISprite>(transform, "MaskPanel/Potential_Sprite");
        tweener = transform.GetComponent<TweenAlpha>();
        goCollider = transform.Find("collider").gameObject;

        castingType = CastingType.NONE;

        goCollider.SetActive(false);
        ResetProgress();
    }

    /// <summary>
    /// isOpen is cleared first, so when OnEventEndRest calls Close again it returns at once. Types
    /// below HP_CURE end through the socket when it exists; the rest are ended locally.
    /// </summary>
    public void Close()
    {
        if (!IsOpened()) {
            return;
        }

        isOpen = false;
        if (Ingame_Socket.Instance != null && castingType < CastingType.HP_CURE)
        {
            Ingame_Socket.Instance.EndRest();
        }
        else
        {
            OnEventEndRest();
        }

        GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
        tweener.PlayReverse();
    }

    void Open()
    {
        GlobalData.BackKeyStatusInScence = BackKeyStatus.CLOSE;
        isOpen = true;
        tweener.PlayForward();
    }

    /// <summary>
    /// Counts the widget as closed whenever its alpha is below 1, so it is still closed while the
    /// fade-in runs.
    /// </summary>
    bool IsClosed()
    {
        return transform.GetComponent<UIWidget>().alpha < 1.0f ? true : false;
    }

    public bool IsOpened()
    {
        return isOpen;
    }

    /// <summary>
    /// Stops any running rest effect, records the type and starts the countdown before fading the
    /// widget in.
    /// </summary>
    public void ShowUI(CastingType type, float duration, System.Action callback = null, Texture2D texture = null)
    {
        Ingame_Panel<EffectManager>.inst.StopRestEffect();
        castingType = type;
        OnStartRestByType(type, duration, callback, texture);
        Open();
    }

    /// <summary>
    /// Potential casts have no callback; they use a sprite name for the masked icon instead of a
    /// texture.
    /// </summary>
    public void ShowPotentialUI(float duration, string sprite)
    {
        Ingame_Panel<EffectManager>.inst.StopRestEffect();
        castingType = CastingType.DURATION_POTENTIAL;
        RestStatusFlag = true;
        remainRestTime = duration;
        needTime = duration;
        ArchLogger.Debug("[PotentialUI] duration: {0}", duration);
        Open();
        StartCasting(castingType, null, sprite);
    }

    public void OnStartRestByType(CastingType type, float duration, System.Action callback = null, Texture2D texture = null)
    {
        // A new rest started during another one clears the old progress and callback first.
        if (RestStatusFlag)
        {
            ResetProgress();
        }

        RestStatusFlag = true;
        remainRestTime = duration;
        needTime = duration;
        ArchLogger.DebugHighlight(
            "[CastingUI] remainTime = {0} / needTime = {1} / stTick = {2} / hpTic = {3} ",
                remainRestTime, needTime, Ingame_Rest.inst.GetStaminaTick(), Ingame_Rest.inst.GetHealthTick());

        // The callback is stored after the reset, because ResetProgress clears it.
        this.callback = callback;
        StartCasting(type, texture);
        ArchLogger.LogTrace("EffectManager", "OnStartRestByType", "{0} {1}", type, remainRestTime);
    }

    public void StartCasting(CastingType type, Texture2D texture, string potentialSprite = "")
    {
        // Picks one of three icons: the masked sprite for potential casts, a texture for SMUGGLING
        // and every type after it in the enum, otherwise the type's own icon sprite.
        if (type == CastingType.DURATION_POTENTIAL) {
            maskingSpriteIcon.gameObject.SetActive(true);
            maskingSpriteIcon.spriteName = potentialSprite;
            spriteIcon.gameObject.SetActive(false);
            textureIcon.gameObject.SetActive(false);
        } else if (type >= CastingType.SMUGGLING) {
            maskingSpriteIcon.gameObject.SetActive(false);
            spriteIcon.gameObject.SetActive(false);
            textureIcon.gameObject.SetActive(true);
            textureIcon.mainTexture = texture;
        } else {
            maskingSpriteIcon.gameObject.SetActive(false);
            spriteIcon.gameObject.SetActive(true);
            textureIcon.gameObject.SetActive(false);
            spriteIcon.spriteName = type.GetIconSprite();
        }

        lbRestTitle.text = type.GetTitle();

        RefreshRemainTime();
        isStart = true;
    }

    public bool GetRestStatus()
    {
        if (castingType != CastingType.NONE)
            return true;

        return false;
    }

    /// <summary>
    /// Types declared before HP_CURE count as cancel types; this order is also used by Close.
    /// </summary>
    public bool IsCancelType()
    {
        if (castingType < CastingType.HP_CURE)
        {
            return true;
        }

        return false;
    }

    public bool IsPotentialCast()
    {
        return castingType == CastingType.DURATION_POTENTIAL;
    }

    public CastingType getCastingType()
    {
        return castingType;
    }

    void Update()
    {
        // Each frame adds elapsed time, fills the ring from 0 to 1 and refreshes the countdown. At
        // most one rest tick fires per frame once progressTick passes the next whole second, so a
        // 3 s rest ticks after 1 s and after 2 s.
        if (isStart)
        {
            progressTick += Time.deltaTime;
            remainRestTime = needTime - progressTick;
            progress.fillAmount = Mathf.Lerp(0, 1, progressTick / needTime);
            RefreshRemainTime();

            if (progressTick > checkSec)
            {
                PlayEffect();
                RestCall(castingType);
                checkSec++;
            }

            // When the time is up the callback runs before OnEnd, so it still sees the current
            // casting type.
            if (progressTick >= needTime)
            {
                isStart = false;
                if (callback != null)
                {
                    callback();
                }
                OnEnd();
            }
        }
        else
        {
            // When idle with no casting type, Close is called each frame, but it returns at once
            // unless the widget is open.
            if (castingType == CastingType.NONE)
            {
                Close();
            }
        }
    }

    void ResetProgress()
    {
        progressTick = 0;
        checkSec = 1;
        isStart = false;
        needTime = 0;
        callback = null;
    }

    /// <summary>
    /// Only HP and stamina rest show a tick effect.
    /// </summary>
    void PlayEffect()
    {
        if (castingType == CastingType.HP_CURE)
        {
            Ingame_Panel<EffectManager>.inst.OnStartSetRestHp(true);
        }
        if (castingType == CastingType.ST_CURE)
        {
            Ingame_Panel<EffectManager>.inst.OnStartSetRestSt(true);
        }
    }

    public void OnEnd()
    {
        // Cancel types end locally; potential casts end locally as well; other types ask the
        // server through the socket when it exists.
        if (!IsCancelType())
        {
            if (castingType == CastingType.DURATION_POTENTIAL)
            {
                // remove potential effect
                OnEventEndRest();
            }
            else if (Ingame_Socket.Instance != null)
            {
                Ingame_Socket.Instance.EndRest();
            }
        }
        else
        {
            // 취소 가능 타입은 서버통신하지 않음.
            OnEventEndRest();
        }

    }

    public void OnEventEndRest()
    {
        // Time left on a potential cast means it was ended early, so the server is told to cancel
        // it; after a full run remainRestTime is zero or below, so no cancel is sent.
        if (castingType == CastingType.DURATION_POTENTIAL && remainRestTime > 0)
        {
            Ingame_Socket.Instance.PotentialCancel();
        }

        Ingame_Panel<EffectManager>.inst.StopRestEffect();
        ResetProgress();
        RestStatusFlag = false;
        castingType = CastingType.NONE;
        // Only a field-casting status is set back to Idle, so a battle status or any other status
        // is left as it is.
        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.FieldCasting)
        {
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
        }
        if (textureIcon.mainTexture != null)
        {
            textureIcon.mainTexture = null;
        }
        Close();
    }

    /// <summary>
    /// Adds one tick of stamina or health from the rest settings; other types gain nothing.
    /// </summary>
    void RestCall(CastingType type)
    {
        switch (type)
        {
            case CastingType.ST_CURE:
                Ingame.inst.player.AddStamina(Ingame_Rest.inst.GetStaminaTick(), 0);
                break;

            case CastingType.HP_CURE:
                Ingame.inst.player.AddHealth(Ingame_Rest.inst.GetHealthTick(), 0);
                break;
        }
    }

    void RefreshRemainTime()
    {
        // Formats the remaining seconds, rounded up, as mm:ss: 75.3 s becomes 76, shown as 01:16.
        lbRestTime.text = string.Format("{0:00}:{1:00}", Mathf.CeilToInt(remainRestTime) / 60, Mathf.CeilToInt(remainRestTime) % 60);
    }
}
