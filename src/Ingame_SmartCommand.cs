/*
 * A four-way command picker driven by the mouse or a joystick. An input offset is sorted into up,
 * down, right or left by dot products, and the matching selection sprite is highlighted. The
 * shared focus value links SetFocus, GetFocus and Execute: -1 means nothing is chosen, and Execute
 * then only closes the panel.
 */
using UnityEngine;

public class Ingame_SmartCommand : Ingame_Panel<Ingame_SmartCommand>
{
    public enum OpenType
    {
        NONE,
        MOUSE,
        JOYSTICK
    }

    /// <summary>
    /// These values also index the selections array, so they must stay within 0..3.
    /// </summary>
    private const int NONE = -1;
    private const int UP = 0;               // 이동!
    private const int DOWN = 1;             // 스탠스 변경!
    private const int RIGHT = 2;            // 정보보기!
    private const int LEFT = 3;			    // 휴식!

    OpenType openType = OpenType.NONE;
    int focus;								// 메뉴 중 어떤 것이 포커스 되고 있는지.
    Vector2 oriPos = Vector2.zero;			// 마우스 클릭된 시점의 마우스 포지션

    ArchInput axiH;
    ArchInput axiV;
    Vector2 joyStickPos = Vector2.zero;

    ArchInput openJoystick;
    ArchInput openKeyboard;

    UISprite[] selections = new UISprite[4];

    protected override void _Awake()
    {

    }

    protected override void OnInit()
    {
    }

    void InitMouse()
    {

    }

    void InitJoystick()
    {

    }

    public void openPopup(OpenType openType)
    {

    }

    public void Update()
    {
    }

    void UpdateMouse()
    {
        // Compares the panel center and the cursor in viewport space; the squared threshold of
        // 0.004 is a dead zone of radius about 0.063 of the viewport.
        if ((Camera.main.WorldToViewportPoint(this.transform.position) - Camera.main.ScreenToViewportPoint(Input.mousePosition)).sqrMagnitude < 0.004f)
        {
            // 마우스가 중앙에 있으면 선택안함.
            this.SetFocus(-1);
            return;
        }

        // The offset in pixels from the press position oriPos acts as a virtual stick direction.
        Vector2 joyStickPos = Input.mousePosition - (Vector3)oriPos;
        this.ProcessFocus(joyStickPos);
    }

    void UpdateJoyStick()
    {
        joyStickPos.x = axiH.GetAxi();
        joyStickPos.y = axiV.GetAxi();

        // The stick needs a magnitude of at least 0.2 to select anything.
        if (joyStickPos.magnitude < 0.2f)
        {
            // 조이스틱이 임계값보다 작으면 선택안함.
            this.SetFocus(-1);
            return;
        }

        ProcessFocus(joyStickPos);
    }

    /// <summary>
    /// After normalizing, each dot product is the cosine of the angle to an axis, so a value above
    /// 0.5 means within 60 degrees. The vertical and horizontal sectors overlap, and vertical is
    /// checked first: (1,1) gives 0.707 against up and selects UP. A zero offset normalizes to
    /// zero, so no branch matches and focus is left unchanged.
    /// </summary>
    void ProcessFocus(Vector2 joyStickPos)
    {
        joyStickPos.Normalize();
        float dot;

        // 얼마큼의 각도안에 들어왔는지 내적후 계산함.
        dot = Vector2.Dot(Vector2.up, joyStickPos);
        if (dot > 0.5f)
        {
            this.SetFocus(UP); // 0은 위쪽.
            return;
        }
        if (dot < -0.5f)
        {
            this.SetFocus(DOWN); // 1은 아래쪽.
            return;
        }

        dot = Vector2.Dot(Vector2.right, joyStickPos);
        if (dot > 0.5f)
        {
            this.SetFocus(RIGHT); // 2은 오른쪽.
            return;
        }
        if (dot < -0.5f)
        {
            this.SetFocus(LEFT); // 3는 왼쪽.
            return;
        }
    }

    /// <summary>
    /// Resets all four sprites, then highlights only the chosen one; focus must be -1 or 0..3, or
    /// the index goes out of range.
    /// </summary>
    public void SetFocus(int focus)
    {
        this.focus = focus;

        // 모든 셀렉션 꺼줌.
        for (int i = 0; i < selections.Length; i++)
            selections[i].spriteName = "Ingame_Loading_Pic_Wifi_01";

        // 선택된 항목만 색상 넣어줌.
        if (this.focus >= 0)
            selections[focus].spriteName = "Ingame_Loading_Pic_Wifi_03";
    }

    public int GetFocus()
    {
        return this.focus;
    }

    /// <summary>
    /// Runs the action for the current focus, then closes the panel; with NONE, no case matches and
    /// the panel only closes.
    /// </summary>
    void Execute()
    {
        switch (focus)
        {
            case UP:
                // 이동 버튼 강제 호출.
                Ingame_Basic.inst.OnClickMoveBtn();
                break;
            case DOWN:
                // 스탠스버튼 강제 호출
                Ingame_Basic.inst.OnClickChangeStanceBtn();
                break;
            case RIGHT:
                // 정보창보기 강제 호출.
                Ingame_Basic.inst.OnClickMyInfo();
                break;
            case LEFT:
                // 휴식하기 강제 호출.
                Ingame_Basic.inst.OnClickRestBtn();
                break;
        }
        this.close();
    }
}
