/// <summary>
/// Declares shared enumerations, a scene-callback interface and a static class of string constants
/// used across the program. No member holds state or runs logic: every item is a named integer, an
/// interface member or a compile-time string. Many enums pin values explicitly, skip numbers or
/// list values out of numeric order. An unpinned member's value is the previous declared member's
/// value plus one, not its place in numeric order. Changing or reordering a member changes the
/// integer that any code casting to or from that type sees.
/// </summary>
public enum PrefixType
{
	NONE,
	ATTACKTED_CHAR,
	/// <summary>
	/// Pinned to 3, so no member takes 2. Each member below counts up from here, making WOUND_LINE
	/// 16.
	/// </summary>
	ATTACKED_LIGHT = 3,
	ATTACKED_SPARK,
	BROKEN_LIGHT,
	BROKEN_SWORD,
	GUN_FIRE_BULLET,
	GUN_FIRE_FLASH,
	GUN,
	MURDER_BLOOD,
	NOISY,
	SPEAKER_LIGHT,
	SPEAKER,
	SIREN,
	SKULL,
	WOUND_LINE,
}
public enum QuestRenewalType
{
	NONE,
	DAILY,
	WEEKLY,
	TUTORIAL,
}
public enum QuestTarget
{
	NONE,
	DEPRECATED,
	HERBIVOROUS,
	CARNIVOROUS,
	MOUSE,
	RABBIT,
	HORSE,
	BUFFALO,
	ELEPHANT,
	FOX,
}
public enum QuestType
{
	/// <summary>
	/// Every member has an explicit code grouped by hundreds, and the codes are not listed in
	/// numeric order. A new code must be checked against the whole list, since the compiler accepts
	/// duplicate values.
	/// </summary>
	BeginAtField = 101,
	FinishGameCountRank = 201,
	FinishGameCountNormal = 202,
	FinishGameSingleMode = 203,
	FinishGameCountUpperRank = 301,
	FinishGameUpperRankNormalMode = 302,
	FinishGameUpperRankSingleMode = 303,
	WinGameCount = 501,
	MasteryRankReach = 601,
	KillCountCharacter = 801,
	KillCountMonster = 802,
	UseCountSpecSkill = 1201,
	MakeItemCountUpperGrade = 1401,
	EquipFullItemCountUpperGrade = 1701,
	DamageValue = 701,
	PlayerDamage = 702,
	/// <summary>
	/// KillCharacter shares 801 with KillCountCharacter. KillMonster, UseSpecSkill,
	/// MakeItemUpperGrade and EquipFullItemUpperGrade likewise share 802, 1201, 1401 and 1701 with
	/// their Count-named twins. Each pair is one value under two names: comparisons cannot tell
	/// them apart, one switch cannot list both as cases, and turning the value back into text gives
	/// only one of the names.
	/// </summary>
	KillCharacter = 801,
	KillMonster = 802,
	KillTargetMonster = 804,
	KillCharacterBeforeRestrict = 805,
	AttackPlayer = 1101,
	UseSpecSkill = 1201,
	UseStance = 1202,
	AchieveVeteranGrade = 1301,
	MakeItemUpperGrade = 1401,
	MakeTargetItem = 1402,
	MakeItemUpperGradeBeforeRestrict = 1403,
	MakeTargetItem2 = 1404,
	TakeItem = 1501,
	TakeItemPlayerCorpse = 1502,
	MakeWeaponUpperGrade = 1601,
	EquipFullItemUpperGrade = 1701,
	AliveBeforeRestrict = 1801,
	ClearAllWeeklyQuest = 12000,
}
public enum QuestWeaponType
{
	NONE,
	/// <summary>
	/// Kinds are spaced by 100 and ordered differently from WeaponType_GameObject_Index. For
	/// example, BLADE's 300 divided by 100 is 3, which is BOW there, so converting between the two
	/// must go by name.
	/// </summary>
	PUNCH = 100,
	BLUNT = 200,
	BLADE = 300,
	STAB = 400,
	THROW = 500,
	BOW = 600,
	GUN = 700,
}
public enum RecordName
{
	NONE,
	PATTERN,
	WEAKNESS,
	LIKE,
	INTERVIEW,
}
public enum RecordType
{
	/// <summary>
	/// Shared names carry the same values as in RecordName, PATTERN 1 through INTERVIEW 4. Only 0
	/// differs: PROFILE here and NONE there, so a cast from an unset RecordName lands on PROFILE.
	/// </summary>
	PROFILE,
	PATTERN,
	WEAKNESS,
	LIKE,
	INTERVIEW,
}
public enum Result_Status
{
	NONE,
	NO_ACTION,
	SCENARIO,
	NORMAL,
}
public enum RewardEntryType
{
	None = 0,
	Count = 1,
	Text = 2,
	Gage = 3,
}
public enum RouletteRewardType
{
	NONE,
	OFFENSIVE_SUPPLY_BOX,
	DEFFENSIVE_SUPPLY_BOX,
	ICE_BOX,
	LIGHT_LUNCH_BOX,
	GOLD,
	GEM,
	CHARACTER,
}
public enum SceneName
{
	/// <summary>
	/// Every value is pinned, so reordering members keeps their numbers. NONE is 0 and is also the
	/// value of an unset field.
	/// </summary>
	NONE = 0,
	Title = 1,
	Ingame = 2,
	Lobby = 3,
	Observer = 4,
	Story = 5,
}
/// <summary>
/// Any class implementing this must supply every member, including those for phases it never
/// reaches. Adding a member here requires a change in every implementer.
/// </summary>
public interface SceneState
{
	// Intro
	void IntroEnd();

	void IntroStartWeapon();

	void StartBackGround();

	void RestartUI();

	// Ready Scene
	void ReadyGame();

	void SkipIntro();

	void Reconnect();

	// Game Scene
	void MakeActionLog(AllLogType type, string message, string emoji = "");

	void ShowTime(int time);

	void UpdatePlayerStatus(System.Collections.Generic.List<BlackSurvival.Model.FieldCharacterStatus> fieldCharacterStatus);

	void WinEnd(string userNick);

	// Finish Scene
	void Exit(BlackSurvival.Model.DeadReasonResult deadReasonResult);

	// GIVE UP
	void GiveUp();

	string AliveCount();

	void PlayEffectSound(EventEffectType effectType, FieldTypeData data);

	void SetRestrictionAlertSetRestrictionAlert();

	void Fight(BlackSurvival.Model.DamagedByUserAttack _Data, CheckHackStatus checkHackStatus);

	void OnMapClick(FieldTypeData data);

	void RestrictField(BlackSurvival.Model.RestrictFieldInfo _Data);
}
/// <summary>
/// Only LOCAL is pinned, so every other value equals its position: the last member is 12. Inserting
/// or removing any entry renumbers all entries after it.
/// </summary>
public enum ServerType
{
	LOCAL = 0,
	REAL,
	STAGE,
	DEV,
	ALPHA,
	ESOUL,
	초롱,
	의종,
	준현,
	호용,
	영욱,
	현석,
	STEAM,
}
public enum SkillActivateType
{
	None,
	Passive,
	Field,
	Combat,
	Potential,
}
public enum SkillActiveNotiType
{
	None,
	Activated,
	DeActivated,
	Activated_UseUI,
}
public enum SkillActiveTarget
{
	NONE,
	CHARACTER,
	MONSTER,
	ALL,
}
public enum SkillColor
{
	NONE,
	WHITE,
	GREEN,
	RED,
	BLUE,
}
public enum SkillHolder
{
	NONE,
	CHARACTER,
	ITEM,
	POTENTIAL,
}
public enum SkillLogNotiType
{
	None,
	Cast,
	BloodSucking,
	Defence,
	DefenceOnlyMe,
	Both,
	StackAndDuration,
	StackAndCooltime,
	UseItem,
}
public enum SkillResultType
{
	/// <summary>
	/// Success is 0, so an unset or default result reads as Success rather than as a failure.
	/// </summary>
	Success,
	Failed,
	Ended,
}
public enum SkillType
{
	NONE,
	PASSIVE,
	FIELD,
	COMBAT,
	EFFECT,
}
public enum SoundBGMType
{
	NONE,
	/// <summary>
	/// Members are out of numeric order, and an unpinned member takes the value just before it plus
	/// one. F4 is 3 * 7 = 21, so F8 is 22; A4 is 3, so B2 is 4 and B3 is 5. Together the tracks
	/// cover 1 through 23 once each, so a new unpinned member inserted anywhere here can duplicate
	/// an existing value.
	/// </summary>
	A1 = 1,
	F4 = 3 * 7,
	F8,
	A4 = 3,
	B2,
	B3,
	C1 = 9,
	C7 = 13,
	B8 = 8,
	C2 = 10,
	D1 = 14,
	E2 = 17,
	D5 = 16,
	A3 = 2,
	B6 = 7,
	C6 = 12,
	B5 = 6,
	D3 = 15,
	E3 = 18,
	E5 = 19,
	E7 = 20,
	C4 = 11,
	S1 = 23,

	Lobby = 100,
	Rank = 110,
	Gacha = 120,
}
public enum SoundCharSituation
{
	/// <summary>
	/// NONE is 99 while ABILLITY is 0, so a default or unset value of this type is ABILLITY, not
	/// NONE. Code meaning "no situation" must assign NONE explicitly.
	/// </summary>
	NONE = 99,
	ABILLITY = 0, //GetInfo
	SELECT, //Select
	START, //GameStart
	MEET, //Find
	ATTACK, //Attack
	HIT, //Attacked
	DIE, //Die
	WIN, //Win
	LOSE, //Lose
	SKILL_COMBAT, //AddBattleSkill
	SKILL_PASSIVE, //AddPassiveSkill
	SKILL_FIELD_1, //UseSkill = Num0
	SKILL_FIELD_2, //UseSkill = Num1
}
public enum SoundCharacter
{
	None = 0,
	Jackie,
	Fiora,
	Zahir,
	Hyunwoo,
	William,
	Rosalio,
	Jenny,
	JP,
	Shou,
	Nadine,
	Aya,
	Hyejin,
	Alex,
	Cathy,
	Barbara,
	Isol,
	Leon,
	Magnus,
	Silvia,
	LiDailin,
	Chiara,
	Heart,
	Shoichi,
	Arda,
	Camilo,
	Bernice,
	Sissela,
	Adella,
	Adriana,
	Nathapon,
	Yuki,
	Lenox,
	Sua,
	Mai,
	Jan,
	Luke,
	Rozzi,
}
public enum SoundFXType
{
	NONE,
	UI_BTN,
	UI_POPUP_OPEN,
	UI_SLIDE,
	UI_POPUP_CLOSE,
	UI_BTN_WEAK,
	UI_BTN_READY,
	UI_BTN_PURCHASE,
	UI_CHAT,

	/// <summary>
	/// Pinning 9 matches what counting on from UI_CHAT (8) would give. The pinned value at each
	/// group start keeps edits inside one group from renumbering the next. Codes between groups,
	/// such as 56-57, 68 and 78-79, have no member.
	/// </summary>
	UPGRADE_START = 9,
	UPGRADE_SUCCESS,
	UPGRADE_FAIL,

	WAITROOM_READY = 12,
	WAITROOM_STAMP,
	WAITROOM_READY_DRAGON = 14,
	WAITROOM_READY_BEAR,
	WAITROOM_READY_LION,
	WAITROOM_READY_WOLF,
	WAITROOM_READY_FOX,
	WAITROOM_READY_ELEPHANT,
	WAITROOM_READY_BUFFALO,
	WAITROOM_READY_HORSE,
	WAITROOM_READY_RABBIT,
	WAITROOM_READY_MOUSE,

	DEAD = 24,
	WIN,
	WIN_SCENARIO,
	RESULT_LEAGUE_UP,
	RESULT,
	RESULT_NUMBER,

	SEARCH_MEET_RUNAWAY = 30,
	HIT_MISS,
	HIT_CRITICAL,

	INTRO_TEXT = 40,
	INTRO_START,

	SEARCH = 42,
	SEARCH_EXP = 43,
	USE_TRAP = 44,
	SEARCH_TRAP = 45,
	SEARCH_BODY = 46,
	SEARCH_ITEM_LOW = 47,
	SEARCH_ITEM_HIGH = 48,
	SEARCH_EXHAUSTED = 49,

	ITEM_GET = 50,
	ITEM_FULL = 51,
	USE_EAT = 52,
	USE_DRINK = 53,
	USE_ARROW = 54,
	USE_BULLET = 55,

	USE_LAPTOP = 58,
	USE_LAPTOP_OK = 59,
	USE_LAPTOP_FAIL = 60,
	USE_PASSWORD = 61,
	USE_SILENCER = 62,
	USE_WHETSTONE = 63,
	USE_NAIL = 64,
	USE_BLACKIRON = 65,
	USE_BLACKIRON_FAIL = 66,
	USE_QUEENOFHEART = 67,

	USE_DIMMAK = 69,
	USE_ZEPHYROS = 70,
	USE_STIMULANT = 71,
	USE_RADAR = 72,
	USE_HEARTBEAT = 73,
	USE_OPG = 74,

	ITEM_TAKEOFF = 75,
	ITEM_EQUIP = 76,
	ITEM_DUMP = 77,
	COMMAND_MOVE = 80,
	COMMAND_STANCE = 81,
	REST_SLEEP = 82,
	REST_CURE = 83,
	REST_FIRSTAID = 84,

	EFFECT_LEVELUP = 85,
	EFFECT_HP = 86,
	EFFECT_STAMINA = 87,
	EFFECT_HEARTBEAT = 88,
	EFFECT_BROKEN = 89,
	EFFECT_BLUNT = 90,
	EFFECT_RELOAD = 91,
	EFFECT_MET = 92,
	EFFECT_WOUNDED = 93,
	EFFECT_DEAD = 94,

	EFFECT_LOUD = 95,
	EFFECT_GUN = 96,
	EFFECT_SIREN = 97,

	ROULETTE_TRIGER_BACK = 98,
	ROULETTE_ITEM_INPUT = 99,
	ROULETTE_SPIN = 100,
	ROULETTE_GUN_SHOT = 101,
	ROULETTE_REWARD_OPEN = 102,
	EFFECT_HALFBROKEN = 103,

	SEARCH_WALK = 200,
	/// <summary>
	/// From WEAPON_GUN at 301 every member to the end is unpinned, so INTRO_BGM is 308,
	/// BEARPOINT_CARD_START is 315 and LAMP_Hold is 326. Adding or removing any member in this tail
	/// shifts every value after it.
	/// </summary>
	WEAPON_GUN = 301,
	WEAPON_BOW,
	WEAPON_THROW,
	WEAPON_BLADE,
	WEAPON_PIERCE,
	WEAPON_PUNCH,
	WEAPON_BLUNT,

	INTRO_BGM,
	BGM_PART_CITY_FENCE,
	BGM_PART_FACTORY_CHAIN_1,
	BGM_PART_FACTORY_CHAIN_2,
	BGM_PART_FACTORY_LATCH,
	BGM_PART_FACTORY_METAL_GATE,
	BGM_PART_FACTORY_METAL_SQUEAK_2,

	BEARPOINT_CARD_START,
	BEARPOINT_CARD_SELECT,
	BEARPOINT_CARD_FLIP,
	BEARPOINT_CARD_REWARD,
	DOOR_OPEN,
	DOOR_CLOSE,
	MATCHING_ICON,
	GACHA_ID,
	GACHA_SFX,
	GACHA_FAKE,
	GACHA_PIKA,
	LAMP_Hold,
}
public enum SoundMonster
{
	None = 0,
	Crow,
	/// <summary>
	/// Bat and Gorilla are pinned, leaving 2 and 5 without a member. Hound follows Bat as 4, and
	/// Bear, Wickline and Meiji follow Gorilla as 7, 8 and 9.
	/// </summary>
	Bat = 3,
	Hound,
	Gorilla = 6,
	Bear,
	Wickline,
	Meiji,
}
public enum SoundMonsterSituation
{
	/// <summary>
	/// NONE is pinned to 10 and MEET to 0, so an unset value is MEET, not NONE.
	/// </summary>
	NONE = 10,
	MEET = 0,
	DAMAGED,
	ATTACK,
	DIE
}
public enum SoundTotalSituation
{
	/// <summary>
	/// Each member has the same value as its namesake in SoundCharSituation, so casting between the
	/// two keeps the name. Here too an unset value is ABILLITY.
	/// </summary>
	NONE = 99, //EMPTY
	ABILLITY = 0, //GetInfo
	SELECT, //Select
	START, //GameStart
	MEET, //Find
	ATTACK, //Attack
	HIT, //Attacked
	DIE, //Die
	WIN, //Win
	LOSE, //Lose
	SKILL_COMBAT, //AddBattleSkill
	SKILL_PASSIVE, //AddPassiveSkill
	SKILL_FIELD_1, //UseSkill = Num0
	SKILL_FIELD_2, //UseSkill = Num1
}
public enum StackType
{
	NONE,
	STACK,
	DUPLICATION,
	USE,
	BURST,
	CHARGE,
}
public enum StatusType
{
	NONE,
	SKILL,
	BUFF,
	DEBUFF,
	FIELD_EFFECT,
}
public enum SupportLanguage
{
	/// <summary>
	/// Numbering starts at 1, and French's pinned 11 equals the implicit count, so no member is 0.
	/// An unset field of this type holds 0, which matches no name.
	/// </summary>
	Korean = 1,
	English,
	Japanese,
	Thai,
	Spanish,
	Vietnamese,
	Russian,
	Indonesian,
	ChineseTraditional,
	ChineseSimplified,
	French = 11,
	Italian,
	Turkish,
	Portuguese,
	German,
}
public enum TitleGrade
{
	NONE,
	ONE,
	TWO,
	THREE,
	FOUR,
	FIVE,
}
public enum TitleLevel
{
	NONE,
	BRONZE,
	SILVER,
	GOLD,
}
public enum TitleType
{
	NONE = 0,
	HACKING_MASTER,
	SWORD_MASTER,
	SPEAR_OF_NEZHA,
	FIST_OF_HERCULES,
	CLUB_OF_DAGDA,
	FREE_BULLET_OF_FOREST_KEEPER,
	BOW_OF_RAMA,
	SHURIKEN_OF_HANZO,
	KNIGHT,
	LANCER,
	BOXER,
	PALADIN,
	COWBOY,
	BOWMAN,
	LOBBER,
	WINNER,
	GOLIATH,
	RULER_OF_THE_JUNGLE,
	BEELZEBUB,
	REVOLUTIONIST,
	SERIAL_KILLER,
	EXPLORER,
	FIRST_BLOOD,
	VETERAN,
	MULTIPLE_PERSONALITY,
	LICENCE_TO_KILL,
}
public enum TotalItemTypes
{
	NONE,

	ARM_PROTECTOR,
	CHEST_PROTECTOR,
	HEAD_PROTECTOR,
	LEG_PROTECTOR,
	TRINKET,
	HEALTH_FOOD,
	STAMINA_FOOD,

	WEAPON,
	ENHANCEMENT,
	GUN_LOADABLE,
	BOW_LOADABLE,
	TRAP,
	MISCELLANY,
	SPECIAL,

	/// <summary>
	/// Weapon subtypes are pinned at 101-108, apart from the general kinds 0-14. WEAPON (8) is
	/// therefore a distinct value that none of the WEAPON_ subtypes equal.
	/// </summary>
	WEAPON_BLADE = 101,
	WEAPON_BOW = 102,
	WEAPON_BLADE_STAB = 103,
	WEAPON_BLUNT = 104,
	WEAPON_GUN = 105,
	WEAPON_STAB = 106,
	WEAPON_PUNCH = 107,
	WEAPON_THROW = 108,
}
public enum UserSettingType
{
	None = 0,
	Push,
	TermArgee,
	Bgm,
	Fx,
	LastWord,
	WatchWord,
	AppLanguage,
	VoiceLanguage,
	TutorialProgress,
	Local_Overlay,
	Local_Social,
	Local_Cache,
	Live2D,
	MatchingVibration,
	SkillEffect,
}
public enum Wait_Room_Status
{
	NONE,
	WAIT,
	COUNT_DOWN, // 게임 시작까지 카운트 다운 시작
	EXIT_BAN, // 게임 시작 직전 === 접속종료 불가능(무슨 상황이 일어나도 서버에 Exit을 보낼수 없는 상태)
	START,
}
public enum WeaponType_GameObject_Index
{
	/// <summary>
	/// Values 0-6 come only from declaration order, so reordering these lines changes the integer
	/// each weapon kind converts to.
	/// </summary>
	PUNCH,
	THROW,
	BLUNT,
	BOW,
	BLADE,
	GUN,
	STAB,
}
public enum eTextPath_01//Scenetype에 따른 config 파일 불러오기
{
	Default,
	Concept,
	Game_Event,
	Game_Log,
	Game_LUI,
	Game_Process,
	Game_RUI,
	Game_Scenario,
	/// <summary>
	/// Pinning 9 leaves 8 unused after Game_Scenario (7). Hall_Of_Fame is unpinned and takes 17
	/// from Credits.
	/// </summary>
	Lobby_LUI = 9,
	Lobby_RUI = 10,
	Lobby_Scenario = 11,
	Character = 12,
	Item = 13,
	Mail = 14,
	UserTitle = 15,
	Credits = 16,
	Hall_Of_Fame,
	Game_Practice = 18,
}
/// <summary>
/// Members are grouped by hundreds under the section comments, but not every entry sits in its
/// section's hundred. Navigation and See are 204-205 under log, and Map_Mono takes 1501 under lobby
/// beside the quest entries 1502-1503. A new entry must be checked against the whole list for a
/// free number.
/// </summary>
public enum eTextPath_02//텍스트 Get할 시 형변환을 할 수 있도록 통제함
{
	//default
	TotalNotice = 101,

	//config
	Char_Name = 102,
	Skin_Name = 103,
	Monster_Name = 104,
	Map_Name = 105,
	Item_Name = 106,
	Item_Desc = 107,
	Item_Drop = 108,
	Item_Supply = 109,
	Item_MakeCount = 110,
	Monster_Desc = 111,
	Monster_Place = 112,

	//event
	Effect = 201,
	Monster = 202,
	Monster_WatchWord = 203,

	//log
	Navigation = 204,
	See = 205,
	Action_Combat = 301,
	Action_Command = 302,
	Action_Event = 303,
	Action_Killed = 304,
	Action_Saw = 305,
	Action_See = 306,
	Action_Skill = 307,
	Action_Weapon = 308,
	Logue_Command = 309,
	Logue_Item = 310,
	Logue_Search = 311,
	Logue_Map = 312,

	//LUI
	Interaction = 401,
	Status_Item = 402,
	Status_Skill = 403,
	Status_Window = 404,
	Status_Wounded = 405,

	//process
	Dead = 501,
	Intro = 502,
	Map = 503,
	Result = 504,
	Win = 505,
	Command = 601,
	Inventory = 602,
	Item_Exception = 603,
	Item_Type = 604,
	Item_Point = 605,
	Item_Make = 606,
	Rest = 607,
	Stance = 608,

	//scenario
	Scenario = 701,
	StartTerm_Type = 702,
	Goal_Type = 703,
	Start_Term = 704,
	Goal = 705,
	Reward = 706,

	//etc
	Check = 801,
	Download = 802,
	Notice = 803,

	//setup
	Setting = 901,
	Setting_Info = 902,
	Shop = 903,
	Shop_Jewel = 904,
	Mail = 905,
	League = 906,
	Chat = 907,
	Common = 908,
	Promotion = 909,
	Setting_CS = 910,
	Setting_Forum = 911,
	Shop_Item_Name = 912,
	Shop_Item_Desc = 913,
	Shop_Item_PopUp_Desc = 914,
	League_Exp_Range = 915,
	Mail_Sender_Letter = 916,
	Mail_Title = 917,
	Shop_Banner_Title = 918,
	Shop_Banner_Promotion = 919,
	Shop_Banner_Desc = 920,

	//status
	Bearpoint = 1001,
	Char_Guide = 1002,
	Char_Upgrade = 1004,
	Character = 1005,
	Dual = 1006,
	Record_Recent = 1007,
	Record_Total = 1008,
	Title = 1009,
	Guide_Play = 1011,
	Guide_Against = 1012,
	Bearpoint_Reward_Type = 1013, // 곰포인트 보상 타입 설명을 보여줄 텍스트
	Bearpoint_Reward_Desc = 1014, // 곰포인트 보상 설명
	Recovery_PopUp = 1015,

	//lobby
	Scenario_Lobby = 1101,
	First_Item = 1201,
	Second_Item = 1202,
	First_Map = 1203,
	First_Map_Box = 1204,
	Difficulty = 1205,
	Dynamics = 1206,
	Status_AD = 1207,
	Status_DF = 1208,
	Status_HP = 1209,
	Status_ST = 1210,
	Mastery_GUN = 1211,
	Mastery_BLADE = 1212,
	Mastery_THROW = 1213,
	Mastery_PUNCH = 1214,
	Mastery_BOW = 1215,
	Mastery_BLUNT = 1216,
	Mastery_STAB = 1217,
	Mastery_RANDOM = 1218,
	Mastery_TYPE = 1219,
	Map_Mono = 1501,

	Story = 1301,
	Skill_Have = 1302,
	Skill_Name = 1303,
	Skill_Desc = 1304,
	Status_Name = 1305,
	Status_Desc = 1306,
	Name = 1401,
	Desc = 1402,
	Type = 1403,
	Point = 1404,
	Drop = 1405,
	Make = 1406,
	Supply = 1407,
	MakeCount = 1408,
	Guide = 1409,
	Grade = 1410,

	//Quest
	HowToGet = 1502,
	GoalCount = 1503,

	CutSceneNumb = 1601,
	Member_Name = 1602,
	Nick_Point = 1603,
	Veteran = 1700
}

namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// The sign carries the direction: Reverse is -1 and Forward is 1. Toggle is 0, which is
		/// also the value of an unset field.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
	public enum DisableCondition
	{
		/// <summary>
		/// Uses the same -1, 0 and 1 values as Direction, with DoNotDisable as 0 and therefore the
		/// default.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
	public enum EnableCondition
	{
		/// <summary>
		/// Values follow declaration order from 0, so DoNothing is the default.
		/// </summary>
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
	public enum Trigger
	{
		/// <summary>
		/// OnClick, declared first, is 0 and the default. Moving a line changes the integer of
		/// every member after it.
		/// </summary>
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
namespace BrinoVan
{
	public static class BlackSurvival
	{
		/// <summary>
		/// Both identifiers hold the same text. Being const, each value is copied into referencing
		/// assemblies at compile time, so a change here reaches other assemblies only when they are
		/// rebuilt.
		/// </summary>
		public const string BUNDLE_ID = @"com.brinovan.bs";
		public const string package_name = @"com.brinovan.bs";
		/// <summary>
		/// Constants are not sorted by title or level: this title's lv_3 comes first and its lv_1
		/// and lv_2 appear further down. Find a constant by its full name.
		/// </summary>
		public const string achievement_shuriken_of_hanzo_lv_3 = @"YOUR_ACHIEVEMENT_ID_SHURIKEN_OF_HANZO_LV_3";
		public const string achievement_hacking_master_lv_1 = @"YOUR_ACHIEVEMENT_ID_HACKING_MASTER_LV_1";
		public const string achievement_hacking_master_lv_2 = @"YOUR_ACHIEVEMENT_ID_HACKING_MASTER_LV_2";
		public const string achievement_hacking_master_lv_3 = @"YOUR_ACHIEVEMENT_ID_HACKING_MASTER_LV_3";
		public const string achievement_cowboy_lv_1 = @"YOUR_ACHIEVEMENT_ID_COWBOY_LV_1";
		public const string achievement_cowboy_lv_2 = @"YOUR_ACHIEVEMENT_ID_COWBOY_LV_2";
		public const string achievement_sword_master_lv_1 = @"YOUR_ACHIEVEMENT_ID_SWORD_MASTER_LV_1";
		public const string achievement_sword_master_lv_2 = @"YOUR_ACHIEVEMENT_ID_SWORD_MASTER_LV_2";
		public const string achievement_sword_master_lv_3 = @"YOUR_ACHIEVEMENT_ID_SWORD_MASTER_LV_3";
		public const string achievement_bow_master_lv_1 = @"YOUR_ACHIEVEMENT_ID_BOW_MASTER_LV_1";
		public const string achievement_bow_master_lv_2 = @"YOUR_ACHIEVEMENT_ID_BOW_MASTER_LV_2";
		public const string achievement_bow_master_lv_3 = @"YOUR_ACHIEVEMENT_ID_BOW_MASTER_LV_3";
		public const string achievement_bow_of_rama_lv_3 = @"YOUR_ACHIEVEMENT_ID_BOW_OF_RAMA_LV_3";
		public const string achievement_fist_of_hercules_lv_1 = @"YOUR_ACHIEVEMENT_ID_FIST_OF_HERCULES_LV_1";
		public const string achievement_fist_of_hercules_lv_2 = @"YOUR_ACHIEVEMENT_ID_FIST_OF_HERCULES_LV_2";
		public const string achievement_lancer_lv1 = @"YOUR_ACHIEVEMENT_ID_LANCER_LV1";
		public const string achievement_lancer_lv2 = @"YOUR_ACHIEVEMENT_ID_LANCER_LV2";
		public const string achievement_lancer_lv3 = @"YOUR_ACHIEVEMENT_ID_LANCER_LV3";
		public const string achievement_bow_of_rama_lv_1 = @"YOUR_ACHIEVEMENT_ID_BOW_OF_RAMA_LV_1";
		public const string achievement_bow_of_rama_lv_2 = @"YOUR_ACHIEVEMENT_ID_BOW_OF_RAMA_LV_2";
		public const string achievement_shuriken_of_hanzo_lv_1 = @"YOUR_ACHIEVEMENT_ID_SHURIKEN_OF_HANZO_LV_1";
		public const string achievement_knight_lv1 = @"YOUR_ACHIEVEMENT_ID_KNIGHT_LV1";
		public const string achievement_knight_lv2 = @"YOUR_ACHIEVEMENT_ID_KNIGHT_LV2";
		public const string achievement_knight_lv3 = @"YOUR_ACHIEVEMENT_ID_KNIGHT_LV3";
		public const string achievement_boxer_lv_1 = @"YOUR_ACHIEVEMENT_ID_BOXER_LV_1";
		public const string achievement_boxer_lv_2 = @"YOUR_ACHIEVEMENT_ID_BOXER_LV_2";
		public const string achievement_boxer_lv_3 = @"YOUR_ACHIEVEMENT_ID_BOXER_LV_3";
		public const string achievement_cowboy_lv_3 = @"YOUR_ACHIEVEMENT_ID_COWBOY_LV_3";
		public const string achievement_victor_lv_1 = @"YOUR_ACHIEVEMENT_ID_VICTOR_LV_1";
		public const string achievement_victor_lv_2 = @"YOUR_ACHIEVEMENT_ID_VICTOR_LV_2";
		public const string achievement_victor_lv_3 = @"YOUR_ACHIEVEMENT_ID_VICTOR_LV_3";
		public const string achievement_magic_bullet_of_forester_lv_1 = @"YOUR_ACHIEVEMENT_ID_MAGIC_BULLET_OF_FORESTER_LV_1";
		public const string achievement_magic_bullet_of_forester_lv_2 = @"YOUR_ACHIEVEMENT_ID_MAGIC_BULLET_OF_FORESTER_LV_2";
		public const string achievement_magic_bullet_of_forester_lv_3 = @"YOUR_ACHIEVEMENT_ID_MAGIC_BULLET_OF_FORESTER_LV_3";
		public const string achievement_paladin_lv_1 = @"YOUR_ACHIEVEMENT_ID_PALADIN_LV_1";
		public const string achievement_paladin_lv_2 = @"YOUR_ACHIEVEMENT_ID_PALADIN_LV_2";
		public const string achievement_paladin_lv_3 = @"YOUR_ACHIEVEMENT_ID_PALADIN_LV_3";
		public const string achievement_spear_of_nezha_lv_1 = @"YOUR_ACHIEVEMENT_ID_SPEAR_OF_NEZHA_LV_1";
		public const string achievement_spear_of_nezha_lv_2 = @"YOUR_ACHIEVEMENT_ID_SPEAR_OF_NEZHA_LV_2";
		public const string achievement_spear_of_nezha_lv_3 = @"YOUR_ACHIEVEMENT_ID_SPEAR_OF_NEZHA_LV_3";
		public const string achievement_thrower_lv_1 = @"YOUR_ACHIEVEMENT_ID_THROWER_LV_1";
		public const string achievement_thrower_lv_2 = @"YOUR_ACHIEVEMENT_ID_THROWER_LV_2";
		public const string achievement_thrower_lv_3 = @"YOUR_ACHIEVEMENT_ID_THROWER_LV_3";
		public const string achievement_club_of_dagda_lv_1 = @"YOUR_ACHIEVEMENT_ID_CLUB_OF_DAGDA_LV_1";
		public const string achievement_club_of_dagda_lv_2 = @"YOUR_ACHIEVEMENT_ID_CLUB_OF_DAGDA_LV_2";
		public const string achievement_club_of_dagda_lv_3 = @"YOUR_ACHIEVEMENT_ID_CLUB_OF_DAGDA_LV_3";
		public const string achievement_fist_of_hercules_lv_3 = @"YOUR_ACHIEVEMENT_ID_FIST_OF_HERCULES_LV_3";
		public const string achievement_shuriken_of_hanzo_lv_2 = @"YOUR_ACHIEVEMENT_ID_SHURIKEN_OF_HANZO_LV_2";
	}
}
namespace BlackSurvival
{
	namespace Model
	{
		public enum ActType
		{
			/// <summary>
			/// Every value in this namespace's enums is pinned, so each name keeps its number
			/// regardless of declaration order.
			/// </summary>
			NONE = 0,
			TUTORIAL = 1,
			PRACTICE = 2,
		}
		public enum ActionEventType
		{
			NONE = 0,
			SEARCH,
			SHIFT_FIELD,
			ACTION_ITEM,
			CHANGE_STANCE,
			REST,
			FIGHT,
			HACKING,
		}
		public enum AmountType
		{
			/// <summary>
			/// NONE is 0 and the default. The other kinds follow order as 1 to 3.
			/// </summary>
			NONE,
			COUNT,
			PERIOD_DAYS,
			PERSIST,
		}
		public enum ArtResourceType
		{
			/// <summary>
			/// Sprite is 0, so an unset field of this type means Sprite.
			/// </summary>
			Sprite = 0,
			Texture,
		}
		public enum AssetBundleName
		{
			NONE = 0,
			SOUND = 1,
			FIELD = 2,
			CHARACTER = 3,
			EFFECT = 4,
			ITEMICON = 5,
			MONSTER = 6,
			MINIMAP = 7,
		}
		public enum AssetType
		{
			NONE = 0,
			GOLD = 1,
			GEM = 2,
			BEARPOINT = 3,
			ACCESS_CODE = 4,
			CREDIT = 5,
			MILEAGE = 6,
		}
		public enum AttackType
		{
			NONE = 0,
			BLADE = 1,
			STAB = 2,
			SPECIALTY = 3,
		}
	}
}
