/*
 * Turns a battle search result into an observer log string. Burnout maps to a localization key
 * path, and the other listed results map to format text, several with a {0} slot for the thing
 * found. Any result not listed falls to the nothing-found text.
 */
namespace BlackSurvival.Model
{
    public static class BattleSearchResultTypeExtension
    {
        public static string GetObserverLog(this BattleSearchResultType type)
        {
            switch(type)
            {
                case BattleSearchResultType.BURNOUT: return "dead_reason/gameover/burnout";
                case BattleSearchResultType.ENCOUNTER_ENEMY: return "실험체 {0} 조우!"; 
                case BattleSearchResultType.ENCOUNTER_MONSTER: return "몬스터 {0} 조우!";
                case BattleSearchResultType.EXP_ACQUISITION: return "경험치 획득";
                case BattleSearchResultType.FIND_CLUE: return "시스템 암호 코드 슬롯 발견";
                case BattleSearchResultType.FIND_DEAD_ENEMY: return "실험체 {0} 시체 발견";
                case BattleSearchResultType.FIND_DEAD_MONSTER: return "몬스터 {0} 시체 발견";
                case BattleSearchResultType.FIND_FIELD_ITEM: return "아이템 발견 ({0})";
                case BattleSearchResultType.TRAP: return "트랩({0}) 밟음";
            }
            return "발견한 것이 없음";
        }
    }
}
