public enum ItemBaseAbility
{

    NONE = 0,
    //아이템 AP
    ITEM_AP = 101,
    ITEM_AP_RATE = 102,
    //아이템 DP
    ITEM_DP = 103,
    ITEM_DP_RATE = 104,

    //캐릭터 AP
    CHR_AP = 105,
    CHR_AP_RATE = 106,
    //캐릭터 DP
    CHR_DP = 107,
    CHR_DP_RATE = 108,

    //최대 HP증가
    CHR_MAX_HP = 109,
    //최대 ST증가
    CHR_MAX_SP = 110,
    CHR_MAX_HP_RATE = 111,
    CHR_MAX_SP_RATE = 112,

    TOTAL_AP_RATE = 113,
    TOTAL_DP_RATE = 114,

    //True Dmg
    TRUE_DMG_TRAP = 1101,//함정 난이도
    TRUE_DMG_ONHIT = 1102,//공격력
    TRUE_DMG_ONHIT_MELEE = 1103,// 공격력_근접무기
    TRUE_DMG_ONHIT_RANGED = 1104,// 공격력_원거리무기
    TRUE_DMG_ONHIT_PUNCH = 1105,// 공격력_주먹무기
    TRUE_DMG_ONHIT_BLUNT = 1106,// 공격력_둔기
    TRUE_DMG_ONHIT_BLADE = 1107,// 공격력_도검
    TRUE_DMG_ONHIT_STAB = 1108,// 공격력_찌르기
    TRUE_DMG_ONHIT_THROW = 1109,// 공격력_투척
    TRUE_DMG_ONHIT_BOW = 1110,// 공격력_활
    TRUE_DMG_ONHIT_GUN = 1111,// 공격력_총기

    //True Dmg Rate
    TRUE_DMG_TRAP_RATE = 1201,//함정 난이도
    TRUE_DMG_RATE_ONHIT = 1202,//공격력
    TRUE_DMG_RATE_ONHIT_MELEE = 1203,// 공격력_근접무기
    TRUE_DMG_RATE_ONHIT_RANGED = 1204,// 공격력_원거리무기
    TRUE_DMG_RATE_ONHIT_PUNCH = 1205,// 공격력_주먹무기
    TRUE_DMG_RATE_ONHIT_BLUNT = 1206,// 공격력_둔기
    TRUE_DMG_RATE_ONHIT_BLADE = 1207,// 공격력_도검
    TRUE_DMG_RATE_ONHIT_STAB = 1208,// 공격력_찌르기
    TRUE_DMG_RATE_ONHIT_THROW = 1209,// 공격력_투척
    TRUE_DMG_RATE_ONHIT_BOW = 1210,// 공격력_활
    TRUE_DMG_RATE_ONHIT_GUN = 1211,// 공격력_총기

    //받는 피해량
    DMGED_BY_TRAP = 2101,//함정 난이도
    DMGED_BY_ONHIT = 2102,// 공격력
    DMGED_BY_MELEE = 2103,// 공격력_근접무기
    DMGED_BY_RANGED = 2104,// 공격력_원거리무기
    DMGED_BY_PUNCH = 2105,// 공격력_주먹무기
    DMGED_BY_BLUNT = 2106,// 공격력_둔기
    DMGED_BY_BLADE = 2107,// 공격력_도검
    DMGED_BY_STAB = 2108,// 공격력_찌르기
    DMGED_BY_THROW = 2109,// 공격력_투척
    DMGED_BY_BOW = 2110,// 공격력_활
    DMGED_BY_GUN = 2111,// 공격력_총기
    DMGED_BY_CRIT = 2112,// 크리티컬
    DMGED_BY_SKILLTYPE = 2113,// 필살기

    //받는 피해 비율
    DMGED_RATE_BY_TRAP = 2201,//함정 난이도
    DMGED_RATE_BY_ONHIT = 2202,// 공격력
    DMGED_RATE_BY_MELEE = 2203,// 공격력_근접무기
    DMGED_RATE_BY_RANGED = 2204,// 공격력_원거리무기
    DMGED_RATE_BY_PUNCH = 2205,// 공격력_주먹무기
    DMGED_RATE_BY_BLUNT = 2206,// 공격력_둔기
    DMGED_RATE_BY_BLADE = 2207,// 공격력_도검
    DMGED_RATE_BY_STAB = 2208,// 공격력_찌르기
    DMGED_RATE_BY_THROW = 2209,// 공격력_투척
    DMGED_RATE_BY_BOW = 2210,// 공격력_활
    DMGED_RATE_BY_GUN = 2211,// 공격력_총기
    DMGED_RATE_BY_CRIT = 2212,// 크리티컬
    DMGED_RATE_BY_SKILLTYPE = 2213,// 필살기

    //치명타 공격력(flat)
    CRIT_DMG_ONHIT = 3101,// 공격력
    CRIT_DMG_ONHIT_MELEE = 3102,// 공격력_근접무기
    CRIT_DMG_ONHIT_RANGED = 3103,// 공격력_원거리무기
    CRIT_DMG_ONHIT_PUNCH = 3104,// 공격력_주먹무기
    CRIT_DMG_ONHIT_BLUNT = 3105,// 공격력_둔기
    CRIT_DMG_ONHIT_BLADE = 3106,// 공격력_도검
    CRIT_DMG_ONHIT_STAB = 3107,// 공격력_찌르기
    CRIT_DMG_ONHIT_THROW = 3108,// 공격력_투척
    CRIT_DMG_ONHIT_BOW = 3109,// 공격력_활
    CRIT_DMG_ONHIT_GUN = 3110,// 공격력_총기

    //치명타 공격력(mult)
    CRIT_DMG_RATE_ONHIT = 3201,// 공격력
    CRIT_DMG_RATE_ONHIT_MELEE = 3202,// 공격력_근접무기
    CRIT_DMG_RATE_ONHIT_RANGED = 3203,// 공격력_원거리무기
    CRIT_DMG_RATE_ONHIT_PUNCH = 3204,// 공격력_주먹무기
    CRIT_DMG_RATE_ONHIT_BLUNT = 3205,// 공격력_둔기
    CRIT_DMG_RATE_ONHIT_BLADE = 3206,// 공격력_도검
    CRIT_DMG_RATE_ONHIT_STAB = 3207,// 공격력_찌르기
    CRIT_DMG_RATE_ONHIT_THROW = 3208,// 공격력_투척
    CRIT_DMG_RATE_ONHIT_BOW = 3209,// 공격력_활
    CRIT_DMG_RATE_ONHIT_GUN = 3210,// 공격력_총기

    //치명타 판정 확률
    CRIT_RATE = 3301,// 공격력
    CRIT_RATE_ONHIT_MELEE = 3302,// 공격력_근접무기
    CRIT_RATE_ONHIT_RANGED = 3303,// 공격력_원거리무기
    CRIT_RATE_ONHIT_PUNCH = 3304,// 공격력_주먹무기
    CRIT_RATE_ONHIT_BLUNT = 3305,// 공격력_둔기
    CRIT_RATE_ONHIT_BLADE = 3306,// 공격력_도검
    CRIT_RATE_ONHIT_STAB = 3307,// 공격력_찌르기
    CRIT_RATE_ONHIT_THROW = 3308,// 공격력_투척
    CRIT_RATE_ONHIT_BOW = 3309,// 공격력_활
    CRIT_RATE_ONHIT_GUN = 3310,// 공격력_총기

    HITRATE = 3401,//전체명중률
    HITRATE_MELEE = 3402,//근접무기명중률
    HITRATE_RANGED = 3403,//원거리무기명중률
    HITRATE_PUNCH = 3404,//주먹무기명중률
    HITRATE_BLUNT = 3405,//둔기명중률
    HITRATE_BLADE = 3406,//도검명중률
    HITRATE_STAB = 3407,//찌르기명중률
    HITRATE_THROW = 3408,//투척명중률
    HITRATE_BOW = 3409,//활명중률
    HITRATE_GUN = 3410,//총기명중률


    //HP회복 범위
    ITEM_HPRCVRY = 4101,//아이템 HP회복(고저 이하)
    ITEM_SPRCVRY = 4102,//아이템 SP회복(고저 이하)

    ITEM_HPRCVRY_ON_MAX_HP = 4201,//아이템 HP회복% (비율 : MAX HP)
    ITEM_SPRCVRY_ON_MAX_SP = 4202,//아이템 SP회복% (비율 : MAX SP)

    //생존 스킬
    CHANCE_TO_STEP_ON_TRAP = 5101,//함정 상호작용 확률(수색 실패시 이벤트페이지 상태 확인) / 문제 : RANDOM?
    CHANCE_TO_FIND_ENEMY = 5102,//다른 사람 발견 확률(수색 실패시 이벤트페이지 상태 확인) / 문제 : RANDOM?
    CHANCE_TO_BE_FOUND = 5103,//다른 사람과 마주칠 확률(수색 실패시 이벤트페이지 상태 확인) / 문제 : RANDOM?
    CHANCE_TO_FIND_WA = 5104,//웨폰스 발견 확률 / 문제 : RANDOM?
    CHANCE_TO_FIND_CORPSE = 5105,//시체 발견 능력 / 문제 : RANDOM?
    CHANCE_TO_FIND_ITEM = 5106,//확률적으로 아이템 찾는 입력
    CHANCE_TO_FIND_EXP = 5107,//확률적으로 경험치 찾는 입력 / 문제 : DEFAULT EXP?!
    CHANCE_TO_FIND_KEYSLOT = 5108,//확률적으로 그 외의 뭔가를 찾는 입력

    SEARCH_COST = 5201,//정찰비용
    SEARCH_COST_AT_WATERSIDE = 5202,//정찰비용 / 문제 : 해변 + 휴식 중, 기본 정찰 비용 아님
    SEARCH_SPEED = 5203,//정찰 속도(수색에 대한 속도)
    MOVE_COST = 5204,//이동 비용(이동에 대한 속도)
    MOVE_DELAY = 5205,//이동 타임
    FIND_2_ITEMS = 5206,//복수의 아이템 발견확률 1
    FIND_3_ITEMS = 5207,//복수의 아이템 발견확률 2

    // 추가된 어빌리티들
    LIFE_STEAL_ONHIT = 6001,//타격 라이프 스틸
    LIFE_STEAL_RATE_ONHIT = 6002,//타격 라이프 스틸 rate
    RECOVER_STAMINA_ONHIT = 6003,//타격 스태미나 회복
    WEAPON_FAILURE_RATE = 6004,//무기 파손률
    CHANCE_OF_INJURY = 6005,//부상 발생 확률
    NOISE_OCCURRENCE_RATE = 6006,//소음 발생 확률
    CHANCE_TO_HACK = 6007,//해킹 단서 획득 확률

    BONUS_EXP_FOUND_ITEM = 6008, // 약품, 식품, 재료 획득시 추가 경험치
    BONUS_EXP_ONHIT = 6009, // 타격시 경험치 추가 지급
    BONUS_EXP_MADE_ITEM = 6010, // 무기가 아닌 아이템 제작시 보너스 경험치
    BONUS_EXP_MADE_WEAPON = 6011, // 모든 무기 제작시 보너스 경험치
    BONUS_EXP_FOUND_EXP = 6012, // 경험치 습득시 보너스배율
    BONUS_MASTERY_MADE_WEAPON = 6013, // 무기 제작시 보너스 마스터리 추가
    BONUS_MASTERY_RATE_MADE_WEAPON = 6014, // 무기 제작시 보너스 마스터리 추가 배율

    MATERIAL_COMMON = 9001,
    MATERIAL_UNCOMMON = 9002,
    MATERIAL_RARE = 9003,
    MATERIAL_EPIC = 9004,
    MATERIAL_LEGEND = 9005,

    RELOAD_SPEED_RATE_ARROW = 6015,      // 화살 장전 시간 감소 배율
    RELOAD_SPEED_RATE_BULLET = 6016,     // 총알 장전 시간 감소 배율

}
