/*
 * Field traits from NOT_EXIST_FIELD to FISH_ABLE, with NONE as 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum FieldProperty
    {
        NONE = 0,
        NOT_EXIST_FIELD = 1,
        RESTRICT_ABLE = 2,
        SWIM_ABLE = 3,
        FISH_ABLE = 4,
    }
}
