/*
 * Mail kinds: reward, patch notice and other notice, with NONE at 0.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum MailType
    {
        NONE = 0,
        REWARD = 1,
        PATCH_NOTICE = 2,
        ETC_NOTICE =3
    }
}
