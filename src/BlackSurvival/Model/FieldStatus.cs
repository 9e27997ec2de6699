/*
 * Field states; Normal is 1, Ban is 2 and PreBan is 3.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum FieldStatus
    {
        None = 0,  //not supported
        Normal = 1,
        Ban = 2,   //block
        PreBan = 3,
    }
}
