/*
 * Step kinds in a flushed action log, from Encounter at 1 through FieldResult at 6.
 */
using System;
using UnityEngine;




namespace BlackSurvival.Model
{
    [System.Serializable]
    public enum FlushActionLogSequence
    {
        None = 0,
        Encounter = 1,
        Counter = 2,
        Status = 3,
        UsePassive = 4,
        UseField = 5,
        FieldResult = 6,
    }
}
