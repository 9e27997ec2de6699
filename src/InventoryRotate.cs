/*
 * Rotates a wheel of six inventory boxes from touch drags and, when the finger lifts, eases it
 * onto the nearest of four stop values. All motion goes through one shared scroll value,
 * f_Scrollval: CircleScroll adds input to it and clamps it, and SetScrollValue turns it into Euler
 * angles on the wheel and on each box. On release, SetPosNear asks CalculateNearPos for the
 * closest stop, and Move2NearPos glides there over six frames. SetFocus maps a box index 0–5 onto
 * a stop and tints that box green. _Awake must run before any of these, because it looks up the
 * wheel and box transforms.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryRotate : MonoBehaviourInstance<InventoryRotate> {

    // 설정
	private Transform Scroll; //Scroll transfom
	private Transform[] ScrollBox; //Box transform arr
	
	private const string SCROLL_WHEEL = "Mouse ScrollWheel";
	private const int WHEEL_SENSITIVITY = 5;

    private float lastWheelTime;

    protected override void _Awake()
    {
        if (Scroll == null)
        {
            // Transform.Find searches only direct children, so the six boxes must be children of
            // InvenScroll. SetScrollValue relies on that parent–child link to counter-rotate them.
            Scroll = this.transform.Find("InvenScroll");
        }
        ScrollBox           = new Transform[6];
        ScrollBox[0]        = Scroll.Find("Inven_01");
        ScrollBox[1]        = Scroll.Find("Inven_02");
        ScrollBox[2]        = Scroll.Find("Inven_03");
        ScrollBox[3]        = Scroll.Find("Inven_04");
        ScrollBox[4]        = Scroll.Find("Inven_05");
        ScrollBox[5]        = Scroll.Find("Inven_06");
    }

    private int focus = 0;
    public int GetCurrentFocus() { return focus; }

    public void SetFocus(int _Select)
    {
        // Out-of-range indices are pulled onto the ends, so 9 becomes box 5 and -3 becomes box 0.
        _Select = Mathf.Clamp(_Select, 0, 5);

        SetInventoryPosition(_Select);

        for (int i = 0; i < ScrollBox.Length; i++) {
            ScrollBox[i].GetComponent<UISprite>().color = Color.white;
        }
        ScrollBox[_Select].GetComponent<UISprite>().color = Color.green;
        focus = _Select;
    }

    public void RemoveFocus()
    {
        for (int i = 0; i < ScrollBox.Length; i++) {
            ScrollBox[i].GetComponent<UISprite>().color = Color.white;
        }
        focus = -1;
    }
    
	void Start () {
        ScrollEvent(GlobalConfig.InitPos);
        SetInventoryPosition(0);
	}

   
    private float[] f_arrAutoScrollNum = new float[4] { 0.25f, 0.50f, 0.75f, 1.00f }; // 자동 회전할 위치
    private float f_Scrollval = 0.25f; // 초기위치

    /// <summary>
    /// Counts the stops in f_arrAutoScrollNum, not the six boxes. CalculateNearPos loops this many
    /// times.
    /// </summary>
    private int m_nInventoryMaxCount = 4; // Invetory 0,1,2,3 총 4개

  
    /// <summary>
    /// Six boxes share four stops. Boxes 0 and 1 go to 0.25, 2 goes to 0.5, 3 goes to 0.75, and 4
    /// and 5 go to 1.0. The index in m_nSelectNearNum is kept in step so that a later snap starts
    /// from the same stop. Values outside 0–5 match no case and change nothing.
    /// </summary>
    public void SetInventoryPosition(int _Select)
    {
        switch (_Select)
        {
            case 0:
            case 1:
                m_nSelectNearNum = 0;
                f_Scrollval = f_arrAutoScrollNum[0];
                SetScrollValue(f_arrAutoScrollNum[0]);
                break;
            case 2:
                m_nSelectNearNum = 1;
                f_Scrollval = f_arrAutoScrollNum[1];
                SetScrollValue(f_arrAutoScrollNum[1]);
                break;
            case 3:
                m_nSelectNearNum = 2;
                f_Scrollval = f_arrAutoScrollNum[2];
                SetScrollValue(f_arrAutoScrollNum[2]);
                break;
            case 4:
            case 5:
                m_nSelectNearNum = 3;
                f_Scrollval = f_arrAutoScrollNum[3];
                SetScrollValue(f_arrAutoScrollNum[3]);
                break;
        }
    }

    private Touch touch;
    private RaycastHit hit;
    private Ray ray;

    private float GetAxisVal;
    private const float f_Scrollspeed           = 0.03f;

    #region PC MOUSE Scroll
    private void UpdateScroll()
    {
        float wheel = Input.GetAxis(SCROLL_WHEEL);
        if (wheel > 0.001f)
        {
            wheel = WHEEL_SENSITIVITY;
        }
        else if (wheel < -0.001f)
        {
            wheel = -WHEEL_SENSITIVITY;
        }
        else
        {
            wheel = 0f;
        }

        if (Mathf.Abs(wheel) > 0f)
        {
            lastWheelTime = Time.time;
            ScrollEvent(wheel);
        }
        else if (lastWheelTime > 0f && lastWheelTime + 0.05f < Time.time)
        {
            SetPosNear();
            lastWheelTime = 0f;
        }
    }
    #endregion
	
	// Update is called once per frame
	void Update () 
	{
        // SetRotateStatus(false) freezes both dragging and snapping, because both are driven from
        // here.
        if (isRotateOn == false)
            return;

        #region II Touch 
        for (int i = 0; i < Input.touchCount; i++) {
            touch = Input.GetTouch(i);

            if (touch.phase == TouchPhase.Moved) //손가락을 움직였을 때
            {
                ScrollEvent(touch.position);
            }

            if (touch.phase == TouchPhase.Ended) //손가락을 뗐을 때
            {
                // Every touch that ends triggers a snap, so with two fingers each one starts its
                // own Move2NearPos coroutine.
                SetPosNear();
            }
        }
        #endregion
	}

    void ScrollEvent(Vector3 m_touchEvent)
    {
        // The touch position only decides whether the drag is over the wheel. The ray must hit a
        // collider tagged InventoryCollider. The amount of turn comes from the "Mouse Y" axis
        // delta.
        ray = Camera.main.ScreenPointToRay(m_touchEvent);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity)
            && hit.collider.gameObject.tag == "InventoryCollider") // 만약 Ray를 맞았는데, 그 tag가 InventoryCollider 라면,)
        {
            GetAxisVal = Input.GetAxis("Mouse Y");

			// Deltas between -0.05 and 0.05 are ignored as jitter.
			if(GetAxisVal > 0.05f)
			{
                CircleScroll(GetAxisVal);
			}
			else if(GetAxisVal < -0.05f)
			{
                CircleScroll(GetAxisVal);
            }
        }
    }

    void ScrollEvent(float wheelFactor)
    {
        CircleScroll(wheelFactor);
    }

    void CircleScroll(float m_val)
    {
        // Scales input by 0.03 and keeps the value within [-0.15, 1.4], a little past the outer
        // stops. For example, an axis delta of 2 moves the value by 0.06.
        f_Scrollval += m_val * f_Scrollspeed;
        if (f_Scrollval > 1.4) {
            f_Scrollval = 1.4f;
        } else if (f_Scrollval < -0.15f) {
            f_Scrollval = -0.15f;
        }
        SetScrollValue(f_Scrollval);
    }

    private int m_nSelectNearNum = -1;
	private void SetPosNear()
	{
		CalculateNearPos(f_Scrollval);

        if (m_nSelectNearNum >= 0)
        {
            // A stop index below zero means no stop has ever been chosen, so there is nothing to
            // ease to.
            StartCoroutine(Move2NearPos(f_Scrollval));
        }
	}

    private IEnumerator Move2NearPos(float m_val)
    {
        int nCount = 0;
        while (nCount < 6)
        {
            // Each frame closes 30% of the remaining gap. Going from 0.4 to 0.5, the first step
            // gives 0.43, and after six steps about 0.012 is left. The final assignment then lands
            // exactly on the stop. f_Scrollval itself changes only at that final assignment.
            fDistance = f_arrAutoScrollNum[m_nSelectNearNum] - m_val;
            m_val += fDistance * 0.3f;
            SetScrollValue(m_val);

            yield return null;
            ++nCount;
        }
        f_Scrollval = f_arrAutoScrollNum[m_nSelectNearNum];
        SetScrollValue(f_arrAutoScrollNum[m_nSelectNearNum]);
    }

    private float f_TouchTime;
    private float fDistance;
    private float fTempValue;
	private bool isRotateOn = true;
	
	//m_ScrollValue의 값 대입하여 Scroll 돌리기
    private void SetScrollValue(float fValue)
    {
		// The wheel turns by -value times the base vector while each child box turns by +value
		// times it. Each box's own rotation cancels its parent's, so the boxes keep facing the
		// same way as the wheel spins.
		Scroll.localEulerAngles = fValue * -GlobalConfig.posV3_Init_Inven;
		for(int i=0; i < 6; i++)
		{
			ScrollBox[i].localEulerAngles = (GlobalConfig.posV3_Init_Inven * fValue);
		}
	}

    private int nSelect     = -1;
    private float fABS      = 1f;

    //본인 스크롤 위치로 부터 가까운 위치와 , 본인 좌표 구하는 함수
    private void CalculateNearPos(float m_ScrollValue)
    {
        nSelect         = -1;
        fABS            = 1f;
        fTempValue      = 1f;

        // Starting fABS at 1 with a strict comparison has two effects. Any value within the clamp
        // range finds a stop. A value exactly between two stops picks the lower one, so 0.625 goes
        // to index 1 (0.5).
        for (int i = 0; i < m_nInventoryMaxCount; i++)
        {
            fTempValue = m_ScrollValue - f_arrAutoScrollNum[i];

            if (fABS > Mathf.Abs(fTempValue))
            {
                fABS    = Mathf.Abs(fTempValue);
                nSelect = i;
            }
        }

        /////////////////////////////////// 0, 1, 2, 3  nSelect에 본인 스크롤 자리가 넘어옴.////
        if (nSelect != -1)
        {
            m_nSelectNearNum = nSelect;
        }
    }

    public void SetRotateStatus( bool flagOn = true )
    {
		isRotateOn = flagOn;
    }

    // Default Focus 0번째 Menu
    public void SetDefaultFocus()
    {
        for (int i = 0; i < f_arrAutoScrollNum.Length; ++i)
        {
            if (Mathf.Abs(f_Scrollval - f_arrAutoScrollNum[i]) < 0.1f)
            {
                // Stop i matches box i + 1, so stops 0–3 give boxes 1–4. When the value is more
                // than 0.1 from every stop, box 5 is focused instead.
                SetFocus(i + 1);
                return;
            }
        }

        ArchLogger.DebugHighlight("SetDefalut Fail");
        SetFocus(5);
    }
}
