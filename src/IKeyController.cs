/// <summary>
/// InputManager에서 State에 따라 키입력을 검사하고 Action을 호출하는 Classs 종류의 인터페이스
/// </summary>
public interface IKeyController {

    IngameState CheckState();
    void EnterState();
    void ExitState();
    void Release();
    void ProcessInput();

}
