/// <summary>
/// Contract for a named lobby panel that opens, closes and reports its state.
/// </summary>
public interface Lobby_Panel_Interface
{
    
    string Name();
    void open();
    void close();

    bool IsOpened();
    bool IsClosable(); // closeAll 메서드에서 사용됨
    bool IsStaticPanel();
}
