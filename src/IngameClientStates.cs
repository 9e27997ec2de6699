/// <summary>
/// 인게임 클라이언트 연결 상태
/// </summary>
public enum IngameClientStates
{
    Unconnected = 0,
    Connecting,
    ConnectingIpv6,
    Connected,
    Closing,
    Closed,
}
