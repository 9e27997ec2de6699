/*
 * Places, rotates and shows an animated tutorial arrow in the lobby, and hides it again on Close.
 */
using UnityEngine;

//로비에 튜토리얼 UI 및 화살표 처리
public class Lobby_Arrow : MonoBehaviour
{
    /// <summary>
    /// The object that SetArrow activates and Close deactivates. It is separate from the arrow
    /// animation, which is only played or paused.
    /// </summary>
    [HideInInspector]
    public GameObject go;
    public UISpriteAnimation arrow;

    void Awake()
    {
    }

    //화살표 좌표 및 방향 셋팅
    public void SetArrow(Vector2 position, Direction direction)
    {
        // Down and None keep the default of 0. Up turns the sprite 180 degrees about Z, Left turns
        // it 90 and Right turns it -90.
        float rotateZ = 0;
            
        switch(direction)
        {
            case Direction.Up:
                rotateZ = 180;
                break;
            case Direction.Right:
                rotateZ = -90;
                break;
            case Direction.Left:
                rotateZ = 90;
                break;
        }

        //위치
        arrow.transform.localPosition = new Vector3(position.x, position.y, 0);

        //방향
        arrow.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, rotateZ));

        //활성화
        if (go.activeSelf == false)
            go.SetActive(true);

        //애니메이션
        if(arrow.isPlaying == false)
            arrow.Play();
    }

    //비활성화
    public void Close()
    {
        //애니메이션
        if(arrow.isPlaying)
            arrow.Pause();

        //비활성화
        if (go.activeSelf)
            go.SetActive(false);
    }

    public enum Direction{ None = 0, Up = 1, Down = 2, Left = 3, Right = 4 }
}
