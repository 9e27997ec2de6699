/*
 * Two popup style lists, button looks and title kinds, each starting at 0 as its default.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum PopupButtonStyle
    {
        POSITIVE_SMALL = 0,
        NEGATIVE_SMALL = 1,
        BUY_GEM_BUTTON = 2,
        BUY_GOLD_BUTTON = 3
    }

    public enum PopupTitleType
    {
        DEFAULT = 0, // 기본 타이틀
        NOTITLE = 1, // 타이틀 없음
        ERROR = 2 // 서버 에러 타이틀
    }
}
