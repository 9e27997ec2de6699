/*
 * Ways to pay for a purchase, from IAP at 1 through MILEAGE at 7, with NONE at 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum PurchaseMethod
    {
        NONE = 0,
        IAP = 1,
        GOLD = 2,
        GEM = 3,
        BEARPOINT = 4,
        ACCESS_CODE = 5,
        CREDIT = 6,
        MILEAGE = 7
    }
}
