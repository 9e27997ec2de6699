/// <summary>
/// Four directions for moving a cursor, taken by ICursorController.Move.
/// </summary>
public enum CursorMover {

    UP,
    DOWN,
    LEFT,
    RIGHT,
}
