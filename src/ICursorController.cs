/// <summary>
/// Contract for moving a cursor between tagged nodes by direction or vector, then selecting or
/// cancelling.
/// </summary>
public interface ICursorController {

    void SetNode(string tag);
    bool CheckNode(string tag);
    string GetCurrentNodeTag();
    void Move(CursorMover mover);
    void Move(UnityEngine.Vector2 vector);
    void Select();
    void Cancel();

    CursorNode GetCursorNode(string tag);

}
