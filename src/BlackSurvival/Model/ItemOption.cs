/*
 * Display markers for an item's state, from plain NONE at 0 to NAVI_MATERIAL at 5.
 */
using UnityEngine;


namespace BlackSurvival.Model
{
    public enum ItemOption
    {
        NONE = 0, //아이템이 일반 상태
        HAVE = 1, //아이템이 인벤토리에 존재
        RECOMMAND = 2, //추천 아이템
        TRASH = 3, // 버려야하는 아이템
        BROKEN = 4, // 아이템이 파괴됨
        NAVI_MATERIAL = 5, // 나비에서 조합재료로만 쓸 아이템
    }
}
