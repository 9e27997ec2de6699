/// <summary>
/// Bonus reward event read from JSON under short keys, holding type, target, rate and begin and end
/// times, which reports expiry and builds a localized description.
/// </summary>
public enum BonusRewardEventTarget
{
    NONE = 0, // 해당사항 없음
    NORMAL = 1, // 일반 (곱연산)
    RANK = 2, // 랭크
    NORMAL_RANK = 3, // 일반 랭크 통합 (합연산)
}

public enum BonusRewardEventType
{
    NONE = 0, // 해당사항 없음
    GOLD = 1,
    BEARPOINT = 2,
    CHARACTER_EXP = 3,
    CREDIT = 4,
}

public class BonusRewardEvent
{
    [Newtonsoft.Json.JsonProperty("tp")]
    public BonusRewardEventType type;

    [Newtonsoft.Json.JsonProperty("tg")]
    public BonusRewardEventTarget target;

    [Newtonsoft.Json.JsonProperty("rt")]
    public int rate;

    [Newtonsoft.Json.JsonProperty("bd"), Newtonsoft.Json.JsonConverter(typeof(BlackSurvival.Model.MicrosecondEpochConverter))]
    public System.DateTime beginDtm;

    [Newtonsoft.Json.JsonProperty("ed"), Newtonsoft.Json.JsonConverter(typeof(BlackSurvival.Model.MicrosecondEpochConverter))]
    public System.DateTime endDtm;

    /// <summary>
    /// Expired once endDtm is at or before local now; beginDtm plays no part.
    /// </summary>
    public bool IsExpired()
    {
        return endDtm <= System.DateTime.Now;
    }

    /// <summary>
    /// The key joins the enum names, e.g. GOLD and NORMAL give bonus_event/GOLD/NORMAL; rate and
    /// endDtm in short general format are the format arguments.
    /// </summary>
    public string GetDesc()
    {
        return LocalizationDB.StringFormat(string.Format("bonus_event/{0}/{1}", type, target), rate, endDtm.ToString("g"));
    }
}
