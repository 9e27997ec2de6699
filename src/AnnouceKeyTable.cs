/// <summary>
/// <para>생존자용 공고 키값 리스트</para>
/// </summary>
public enum AnnouceKeyValueSurvivor
{
    Two = 0,
    Three = 1,
    Half = 2,
}

/// <summary>
/// <para>공고 금지구역 종류</para>
/// </summary>
public enum AnnounceBanType
{
    NORMAL = 0,        //일반 (20초)
    MEGAPHONE = 1,    //강화 (10초)
}

/// <summary>
/// <para>공고 캐릭터 종류</para>
/// </summary>
public enum AnnounceCharacter
{
    None = 0,
    Tomas = 1,
    Nadja = 2,
}

/// <summary>
/// <para>일반 금지구역 공고 키값</para>
/// </summary>
public enum AnnounceKeyValueBan
{
    Ban_1 = 0,
    Ban_2 = 1,
    Ban_3 = 2,
    Ban_4 = 3,
    Ban_5 = 4,
    Ban_6 = 5,
    Ban_7 = 6,
    Ban_8 = 7,
    Ban_Last = 8,
}

/// <summary>
/// <para>공고 킬로그 키값 리스트</para>
/// </summary>
public enum AnnounceKeyValueKill
{
    First = 0,
    Double = 1,
    Triple = 2,
    Quad = 3,
    Penta = 4,
    Hexa = 5,
    Hepta = 6,
    Octa = 7,
    Exterminate = 8,
}

/// <summary>
/// <para>연구소 공고 키값 리스트</para>
/// </summary>
public enum AnnounceKeyValueLab
{
    Open = 0,
    Close = 1,
}

/// <summary>
/// <para>공고 정보 타입</para>
/// </summary>
public enum AnnounceType
{
    NONE = 0,                        // 없음

    alarm_game_start = 1,        // (사용처 없음)게임 시작 알림
    alarm_kill,                            // n킬 메시지
    alarm_megaphone_ban,            // 메가폰 공고(긴급 방역 시작
    alarm_normal_ban,                // 공고방역 공고 (특정 구역 지정
    alarm_lab,                            // '루나단' 연구소 시간 정보
    alarm_someone_die,             // 누군가 죽음 알림,
    alarm_survivor,                     // 생존자 알림

    alarm_game_select = 8,      // 게임시작 선택 알림
}
