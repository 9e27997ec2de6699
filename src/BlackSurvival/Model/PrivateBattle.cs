using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    /// <summary>
    /// 아이템 이벤트 - 아이템 사용 이벤트 결과
    /// </summary>
    public class UseInventoryItemResult : ActionResult
    {
        //
        // 아이템 사용 결과
        //
        public float increaseHealth;
        public float increaseStamina;
        /// <summary>
        /// 하트비트 감지 쿨타임 (초)
        /// </summary>
        public int hackCoolTime;
    }

    public class ExceptionResult
    {
        public string msg; //429 에러의 경우에만 에러 메시지가 추가로 정의됩니다
    }

    /// <summary>
    /// 인게임내 함수의 ApiResultContainer.results의 자손 클래스로 선언한다
    /// </summary>
    public class ActionResult
    {
        /// <summary>
        /// 행위에 대한 총 진행시간 (파밍, 장비파괴 등등)(초)
        /// </summary>
        public float receiveTime;

        /// <summary>
        /// 나의 캐릭터 정보
        /// </summary>
        public FieldCharacter me;

        /// <summary>
        /// 획득한 경험치
        /// </summary>
        public int exp;

        /// <summary>
        /// 필드별 보물찾기 획득
        /// </summary>
        public bool clue;

        /// <summary>
        /// 실전모드에서 사용하는 unstable 시간
        /// </summary>
        public long restrictRemainSec;
        public float shiftFieldCoolTime;

        /// <summary>
        /// 메모리스토리지에 등록된 아이템
        /// </summary>
        public List<FieldItem> memoryFieldItem;
        public int memoryFieldItemCount;

        /// <summary>
        /// 배치형후방지원장비 정보
        /// </summary>
        public InstalledTrap trap;

        /// <summary>
        /// 사망일 경우 사용한 사유
        /// </summary>
        public DeadReasonResult deadReasonResult;

        /// <summary>
        /// 해킹일 경우 결과값
        /// 성공할 경우 nul이 아님
        /// </summary>
        public HackResult? hackResult;

        /// <summary>
        /// event : pickUp, search
        /// </summary>
        public List<FieldItem> items;

        public string killerNickname;
        public int? killerMonsterClass;

        public int activatedSkillId;
        public SkillData skillData
        {
            get
            {
                if (activatedSkillId == 0)
                    return null;

                return GameDB.skill.Find(activatedSkillId);
            }
        }

        /// <summary>
        /// 전투에 참가한 쌍방의 행동에 대한 결과
        /// </summary>
        public FightInfo myFightResult
        {
            get
            {
                if (fightInfoList == null || fightInfoList.Count <= 0)
                {
                    return null;
                }

                if (Ingame_Socket.Instance == null)
                {
                    return fightInfoList.Find(_find => _find.IsMyAttack(Ingame.inst.player.GetMyNickname()) && (_find.fightAttackType == FightAttackType.Normal || _find.fightAttackType == FightAttackType.Combat));
                }
                else
                { 
                    return fightInfoList.Find(_find => _find.IsMyAttack(me.userNickname) && (_find.fightAttackType == FightAttackType.Normal || _find.fightAttackType == FightAttackType.Combat));
                }
            }
        }

        public FightInfo enemyFightResult
        {
            get
            {
                if (fightInfoList == null || fightInfoList.Count <= 0)
                {
                    return null;
                }

                if (Ingame_Socket.Instance == null)
                {

                    return fightInfoList.Find(_find => _find.IsMyDefence(Ingame.inst.player.GetMyNickname()) && (_find.fightAttackType == FightAttackType.Normal || _find.fightAttackType == FightAttackType.Combat));
                }
                else
                {
                    return fightInfoList.Find(_find => _find.IsMyDefence(me.userNickname) && (_find.fightAttackType == FightAttackType.Normal || _find.fightAttackType == FightAttackType.Combat));
                }

            }
        }

        public FightInfo enemyCast
        {
            get
            {
                if (fightInfoList == null || fightInfoList.Count <= 0)
                {
                    return null;
                }

                return fightInfoList.Find(_find => _find.IsMyDefence() && _find.fightAttackType == FightAttackType.Skill);
            }
        }

        /// <summary>
        /// 나의 행동이 먼저 발생했는지 체크
        /// </summary>
        public bool MyFirstAttck()
        {
            if (myFightResult == null && enemyFightResult == null)
            {
                ArchLogger.Warning("Not Found FightInfo");
                return false;
            }

            if (myFightResult == null)
            {
                return false;
            }

            if (enemyFightResult == null)
            {
                return true;
            }

            int myIndex = fightInfoList.IndexOf(myFightResult);
            int enemyIndex = fightInfoList.IndexOf(enemyFightResult);

            return myIndex < enemyIndex;
        }

        /// <summary>
        /// 적의 행동이 먼저 발생했는지 체크
        /// </summary>
        public bool EnemyFirstAttck()
        {
            if (myFightResult == null && enemyFightResult == null)
            {
                ArchLogger.Warning("Not Found FightInfo");
                return false;
            }

            if (enemyFightResult == null)
            {
                return false;
            }

            if (myFightResult == null)
            {
                return true;
            }

            int myIndex = fightInfoList.IndexOf(myFightResult);
            int enemyIndex = fightInfoList.IndexOf(enemyFightResult);

            return enemyIndex < myIndex;
        }

        private string UsedSkillName;
        private string TextResult;
        /// <summary>
        /// 최근 피격한 대미지
        /// </summary>
        public float damage;

        /// <summary>
        /// 방금 사망한 user 닉네임
        /// </summary>
        public string deadNickname;

        public string enemyNickname;
        public long enemyUserNum;
        public int enemySkinType;
        public HealthStatus healthStatus;
        public HealthStatus monsterHealthStatus;
        public List<FightInfo> fightInfoList;
        public int? monsterClass;

        public Inventory inventory;
        public Equipments equipments;

        public List<FieldItem> itemList;
        public FieldItem supplyItem;
        public WeaponEnhanceResult? weaponEnhanceResult;

        public bool exhaust;
        public float exhaustDamage;

        public List<FieldItem> monsterDropItems;
        public int monsterRandomDropCount;

        public float monsterHealth;
        public float monsterMaxHealth;
        public float monsterSignedHealth;
    }

    /// <summary>
    /// 서치 행위의 결과
    /// </summary>
    public class SearchResult : ActionResult
    {
        public BattleSearchResultType searchResultType;
    }

    /// <summary>
    /// 필드 캐릭터의 상태 정보
    /// </summary>
    public class BattleStatusResult
    {
        public List<FieldCharacterStatus> fieldCharacterStatus;
    }

    /// <summary>
    /// 비전투 대기실 - 준비 이벤트 반환 값
    /// </summary>
    public class ReadyResult
    {
        /// <summary>
        /// 서버에서 게임 개시 타이머가 움직이고 잇는 중인지 확인 int는 0 = false 1 = true으로 처리함
        /// </summary>
        public bool wasStarted;
    }

    /// <summary>
    /// 유저의 공격, 방어 수치 갱신
    /// </summary>
    public class RefreshStatus
    {
        /// <summary>
        ///캐릭터 공격력
        /// </summary>
        [JsonProperty("cto")]
        public float CharacterOffence;

        /// <summary>
        /// 캐릭터 방어력
        /// </summary>
        [JsonProperty("ctd")]
        public float CharacterDefence;
    }

    public class FinishSkillDuration
    {
        public FieldCharacter me;
        public SkillStatus skillStatus;
    }

    public class ReviveForPracticeResult
    {
        public FieldCharacter me;
        /// <summary>
        /// 실전 모드에서의 필드를 변경해주기 위한 필드 타입 0(수련) 1(실전) 99(비활성)
        /// </summary>
        public int fieldType;
        /// <summary>
        /// 리바이브 후에도 사용불가능한 필드 타입 목록
        /// </summary>
        public List<int> restrictedFieldTypes;
        public List<int> willRestrictFieldTypes;
        public Dictionary<int, int> remainRestrictionCounts;
        public int fieldRestrictRemainSec;
        /// <summary>
        /// 밤 여부
        /// </summary>
        public bool isNight;
        /// <summary>
        /// 실전모드에서 시작단계의 따라 보여지는 포스를 바꾸기위한 값 (1:초안정 2:안정 3:위험)
        /// </summary>
        public int restrictionFieldStep;
    }

    public class RestResult
    {
        public float healthTic;
        public float staminaTic;
        public float cureTime;
        public int restType;
        public string targetName;
    }

    public class StartResetResult
    {
        /// <summary>
        /// 1초당 차오르는 양
        /// </summary>
        public float incrPerTime;
        /// <summary>
        /// 필요 도수량
        /// </summary>
        public float needTime;

        private FieldCharacter me;
    }

    public class CreatePrivateRoomResult
    {
        public string roomKey;
        public List<Character> characters;
        public string observerNickName;
        public long observerUserNum;
    }

    public class JoinPrivateRoomResult
    {
        public List<Character> characters;
        public string observerNickName;
        public long observerUserNum;
    }

    public class JoinMatchedRoomResult
    {
        public List<Character> characters;
    }

    public class FishingResult
    {
        public int item;
    }

    public class ObserverActionResult : ActionResult
    {
        public string actionID;
        /// <summary>
        /// 관찰자의 이동을 통해 발생한 관전 시작위치 필드 타입
        /// </summary>
        public int shiftFieldType;
        public BattleSearchResultType searchResultType;

        /// <summary>
        /// 하트비트 숨기 성공시 증가하는 체력
        /// </summary>
        public float increaseHealth;
        /// <summary>
        /// 하트비트 숨기 성공시 증가하는 스태미나
        /// </summary>
        public float increaseStamina;
        /// <summary>
        /// 하트비트 감지 쿨타임 (초)
        /// </summary>
        public int hackCoolTime;
        public int item;
    }
}
