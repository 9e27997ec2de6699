/*
 * Chat channel codes, from NONE at 0 through Emoji at 10, each sent as its integer.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum ChatType
    {
        NONE = 0,
        NOTICE = 1,
        FIGHT = 2,
        SHOUT = 3,
        TEAM = 4,
        WHISPER = 5,
        DEADWORD = 6,
        Hacking = 7,
        Public = 8,
        //옵져버가 보는곳에서 보냄
        Observer = 9 ,
        Emoji = 10,
        NORMAL = 11,
        TRADE = 12
    }
}
