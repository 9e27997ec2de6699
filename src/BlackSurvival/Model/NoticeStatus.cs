/*
 * Notice states: ACTIVE at 1 and SUSPEND at 2, with NONE at 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum NoticeStatus
    {
        NONE = 0,
        ACTIVE = 1,
        SUSPEND = 2        
    }
}
