/// <summary>
/// LobbyState - VillageView - 도감
/// Ingame - 전체 - 도감
/// 쿼스트, 프리셋 등등 | 아이템 도감 | 맵 도감 | 몬스터 도감 | 게임 방법
/// </summary>
public enum LobbyDicCategory
{
    PRESET,
    ITEM,
    MAP,
    MONSTER,
    GUIDE,
}
