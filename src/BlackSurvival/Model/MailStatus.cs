/*
 * Mail read state codes, with UNREAD at 1 and READ at 2.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public enum MailStatus
    {
        NONE = 0,       // 값이 안들어온 null 상태 
        UNREAD = 1,     // 읽지 않은 상태
        READ = 2        // 읽은 상태
    }
}
