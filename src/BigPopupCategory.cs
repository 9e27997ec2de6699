/// <summary>
/// BigPopup 종류 구분
/// BigPopup에 자식으로 들어있을 PopupContent 종류 구분
/// </summary>
public enum BigPopupCategory
{
    CharacterStatView,  // tables_stat
    LeagueView,         // tables_league
    MatchingReadyView,  // tables_matching_ready
    SettingView,        // 설정
    MailListView,       // tables_community_mail
    PurchaseView,       // tables_purchase_product
    ProfileView,        // tables_community_auth_profile
    ItemView,           // tables_community_auth_profile 연결된 테이블
    MapView,            // 맵 목록
    MonsterView,        // 몬스터 목록
    StoryView,      // storytable 연결
    ROULETTE,
    Admin,
    TermsAgree,     // 이용약관 동의
    TraningView,        // 연습모드
    Quest,              // 퀘스트 목록
    PresetItemListView, // 프리셋 목록
    EventView,      // common setup event id 연결
    MiniLeagueView, // 미니 리그

}
