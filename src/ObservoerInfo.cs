/*
 * Data types for observing players: monster locations, a player's character and field, skill and
 * status-effect lists, and status activation or deactivation for a named target. TargetStatus maps
 * short JSON keys to its fields through Newtonsoft attributes and stores its status type as an
 * int. ObservePlayerInfo wraps a field character and forwards most reads to it. It replaces that
 * character only when the nickname matches, and it derives the death state and the weapon type
 * used for familiarity.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using System;
using Newtonsoft.Json;

public class MonsterLocations
{
    /// <summary>
    /// 몹 ID Key와 필드 Value를 담은 딕셔너리.
    /// </summary>
    public Dictionary<int,int> monsterMap;
    /// <summary>
    /// 현재 조회 가능한 몬스터가 있는 필드 목록 
    /// </summary>
    public List<int> aliveMonsterFields;
}

public class UserInfoResult
{

    /// <summary>
    /// 플레이어 캐릭터 정보
    /// </summary>
    public FieldCharacter characterInfo;
    /// <summary>
    /// 플레이어 필드
    /// 관전 대상이 진행 중인경우만 존재.
    /// </summary>
    public int? currentFieldType;


}

public class StatusResult
{

    /// <summary>
    /// 플레이어 스킬 리스트
    /// </summary>
    public List<SkillStatus> skillList;

    /// <summary>
    /// 캐릭터에 걸려있는 버프, 디버프 효과 리스트
    /// </summary>
    public List<StatusEffect> skillEffects;

    /// <summary>
    /// 이미 설치되어있는 지뢰 블록 리스트 
    /// </summary>
    public List<FieldStatusSet> fieldStatusSet;
}

public class StatusActivatedResult
{
    /// <summary>
    /// 타겟의 현재 상태이상 정보
    /// </summary>
    public TargetStatus observerTargetStatus;
    public string targetName;
}

/// <summary>
/// 상태이상 설치 정보
/// </summary>
public class TargetStatus
{
    /// <summary>
    /// int : ( 일반 : 0, 패러사이트 : 1, 가시덤불 : 2, 촉수 : 3)      
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("stp")]
    public int statusType;
    /// <summary>
    /// 상태효과 Id
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("id")]
    public int id;
    /// <summary>
    /// 스택 개수
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("stk")]
    public int stack;
    /// <summary>
    /// 최대 스택
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("mst")]
    public int maxStack;
    /// <summary>
    /// 지속시간(초)
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("drt")]
    public float duration;
    /// <summary>
    /// 재사용 대기시간(초)
    /// </summary>
    [Newtonsoft.Json.JsonPropertyAttribute("cot")]
    public float cooltime;

    public TargetStatus(StatusType type, int id, int stack, int maxStack, float duration, float cooltime)
    {
        // The enum is cast to int, so the serialized status type is its numeric value.
        this.statusType = (int) type;
        this.id = id;
        this.stack = stack;
        this.maxStack = maxStack;
        this.duration = duration;
        this.cooltime = cooltime;
    }

}

public class StatusDeactivatedResult
{
    public int statusType;
    public int id;
    public string targetName;
}

public class ObservePlayerInfo
{
    public FieldCharacter fieldCharacter;
    public int currentFieldType;
    public CharacterStatus playerStatus;
    /// <summary>
    /// Maps the JSON key skillEffects to this field.
    /// </summary>
    [JsonProperty("skillEffects")]
    public List<StatusEffect> statusEffects;
    public List<FieldStatusSet> fieldStatusSet;
    

    public ObservePlayerInfo()
    {
        // fieldCharacter must be assigned before userName or any other forwarding member is read,
        // since they dereference it.
        fieldCharacter = null;
        currentFieldType = 0;
        playerStatus = CharacterStatus.NONE;
    }

    public string userName
    {
        get { return fieldCharacter.userNickname; }
    }

    public void UpdateFieldCharacter(FieldCharacter fieldCharacter)
    {
        // A character with a different nickname is ignored, so this instance keeps following the
        // same player.
        if (this.fieldCharacter.userNickname.Equals(fieldCharacter.userNickname))
        {
            this.fieldCharacter = fieldCharacter;
        }
    }

    public void UpdateStatus(CharacterAbility characterAbility)
    {
        // Replaces the ability on the field character currently held.
        fieldCharacter.characterAbility = characterAbility;
    }

    public int skinType
    {
        get { return fieldCharacter.activeCharacterSkinType; }
    }

    public Equipments equipments
    {
        get { return fieldCharacter.equipments; }
    }

    public List<WoundType> wounds
    {
        get { return fieldCharacter.woundTypes; }
    }

    public int characterKillCount
    {
        get { return fieldCharacter.characterKillCount; }
    }

    public int monsterKillCount
    {
        get { return fieldCharacter.monsterKillCount; }
    }

    public WeaponType GetEquipFamiliarity()
    {
        // A blade-stab weapon reports whichever of blade or stab has the higher familiarity, with
        // blade winning a tie. A bow loaded with arrows or a gun loaded with bullets reports BLUNT
        // when its projectile quantity is zero. Any other weapon reports its own type.
        WeaponType equipedWeaponType = fieldCharacter.equipments.GetEquipedWeaponType();
        if (equipedWeaponType == WeaponType.BLADE_STAB)
        {
            return fieldCharacter.GetFamiliarity(WeaponType.BLADE) >= fieldCharacter.GetFamiliarity(WeaponType.STAB) ? WeaponType.BLADE : WeaponType.STAB;
        }
        else if (equipedWeaponType == WeaponType.BOW && equipments.GetEquipItem(ItemType.WEAPON).ItemData.loadableType == LoadableType.ARROW && equipments.GetProjectileQuantity() == 0)
        {
            return WeaponType.BLUNT;
        }
        else if (equipedWeaponType == WeaponType.GUN && equipments.GetEquipItem(ItemType.WEAPON).ItemData.loadableType == LoadableType.BULLET && equipments.GetProjectileQuantity() == 0)
        {
            return WeaponType.BLUNT;
        }
        else
        {
            return equipedWeaponType;
        }

    }

    public bool IsDead()
    {
        // Death latches: once health is zero or below, the status becomes DEAD and stays DEAD even
        // if health later rises.
        if ((playerStatus != CharacterStatus.DEAD) && (fieldCharacter.characterAbility.health <= 0f))
        {
            playerStatus = CharacterStatus.DEAD;
        }
        return playerStatus == CharacterStatus.DEAD;
    }
}
