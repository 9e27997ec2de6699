/*
 * Drives a row of tab sprites that are all children of one parent. The selected tab is white,
 * drawn at the front depth and placed at x 420. The other tabs are grey, drawn at the back depth
 * and placed at x 410. InitDepthSettingAndXPos must be called first to collect the tabs and set
 * the colours and depths. SelectTab flags the tab whose name matches. It then pops that tab out
 * and back in, and 0.05 s later pushes the previously active tab back. While the object is
 * inactive, coroutines cannot be started, so the final positions and depths are set directly.
 * IsDoing_Tab_Animation rejects new selections until the active tab's animation finishes.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// 상점 탭버튼 (뉴,세일,부스터,강화코스튬,악세서리)
/// 메인인벤토리 탭버튼 (스킬.강화.코스튬.악세사리)
/// 이외 생길 모든 탭버튼
/// </summary>
public class Lobby_Tab_Control : MonoBehaviour
{
    private void OnEnable()
    {
        // Init shows tab 0 as active without flagging it in arrTabActiveInfo. Resetting this index
        // to 0 means the first selection after enabling still demotes tab 0.
        deAtiveTabNumb = 0;
        IsDoing_Tab_Animation = false;
    }

    public void InitDepthSettingAndXPos(int _nFrontDepth, int _nBackDepth, GameObject _ObjTabParent)
    {
        tabFrontDepth = _nFrontDepth;
        tabBackDepth = _nBackDepth;

        ACTIVE_COLOR                    = new Color32(255, 255, 255 , 255) ;
        DEACTIVE_COLOR                  = new Color32(165 , 165, 165 , 255);
   
        arrTabBtn                       = new GameObject[_ObjTabParent.transform.transform.childCount];
        arrTabActiveInfo                = new bool[_ObjTabParent.transform.childCount];

        // Tab 0 starts active and the rest start inactive. No flags are set, so SelectTab's own
        // flagging is what tracks the active tab afterwards.
        for (byte i = 0; i < _ObjTabParent.transform.childCount; ++i)
        {
            arrTabBtn[i]                = _ObjTabParent.transform.GetChild(i).gameObject;
            arrTabActiveInfo[i]         = false;
            
            if (i == 0)
            {
                arrTabBtn[i].GetComponent<UISprite>().color         = ACTIVE_COLOR;
                arrTabBtn[i].GetComponent<UISprite>().depth         = _nFrontDepth;
                arrTabBtn[i].transform.localPosition                = new Vector2(ACTIVE_POSITION_X, arrTabBtn[i].transform.localPosition.y);
            }
            else // deactive
            {
                arrTabBtn[i].GetComponent<UISprite>().color         = DEACTIVE_COLOR;
                arrTabBtn[i].GetComponent<UISprite>().depth         = _nBackDepth;
                arrTabBtn[i].transform.localPosition                = new Vector2(DEACTIVE_POSITION_X, arrTabBtn[i].transform.localPosition.y);
            } // if
        } // for 
    } // InitDepthSettingAndXPos

    private GameObject[]    arrTabBtn;
    private bool[]          arrTabActiveInfo;

    private byte            actvieTabNumb;    
    private byte            deAtiveTabNumb;
    
    private bool            isDoingAni;
    public bool IsDoing_Tab_Animation
    {
        set
        {
            isDoingAni      = value;
        }

        get
        {
            return isDoingAni;
        } // get
    } // IsDoing_Tab_Animation
    
    //텝 버튼이랑 비교	
    private const float     ACTIVE_POSITION_X   = 420.0f;

    private const float     DEACTIVE_POSITION_X = 410.0f;
   
    private Color32         ACTIVE_COLOR;
    private Color32         DEACTIVE_COLOR;

    // 탭버튼 클릭시에 발동
    // _szSelectedTab_Type   : 현재 선택된 탭 이름
    private int tabBackDepth = 399;
    private int tabFrontDepth = 405;

    //StoreShell 바로 자식(탭5개)에 달려있는 버튼
    public void SelectTab(string _szSelectdTab_Type)
    {
        ArchLogger.Debug("[SelectTab] {0}", _szSelectdTab_Type);
        if (IsDoing_Tab_Animation == true)
            return;

        IsDoing_Tab_Animation                           = true;

        // The loop does not stop at the first match, so if several names match, the last one wins.
        // If none match, actvieTabNumb keeps its previous tab, but the animation lock is still
        // set.
        for(byte i= 0 ; i < arrTabBtn.Length ; i++)
        {
            if ( StringUtil.GetLastIndexString(arrTabBtn[i].name).Equals(_szSelectdTab_Type))
            {
                actvieTabNumb                           = i;
                arrTabActiveInfo[i]                     = true;
            }
        }

        if (this.gameObject.activeInHierarchy)
        {
            StartCoroutine(IeStart_TabAni());
        }
        else
        {
            SetActiveTab();
            SetDeAtvieTab();
        }
    }

    /// <summary>
    /// The selected tab starts moving first, and the old tab follows 0.05 s later.
    /// </summary>
    private IEnumerator IeStart_TabAni()
    {
        SetActiveTab();

        yield return new WaitForSeconds(0.05f);

        SetDeAtvieTab();
    } // IeAniSequence

    private void SetActiveTab()
    {
        arrTabBtn[actvieTabNumb].GetComponent<UISprite>().color = ACTIVE_COLOR;

        if (this.gameObject.activeInHierarchy)
        {
            // The position is passed as a Vector3 value copy. Each step adds to its own copy and
            // writes it back to the transform.
            StartCoroutine(IeActiveTabAni_STEP1(arrTabBtn[actvieTabNumb].transform, arrTabBtn[actvieTabNumb].transform.localPosition));
        }
        else
        {
            Vector2 tempPos = arrTabBtn[actvieTabNumb].transform.localPosition;
            tempPos.x = ACTIVE_POSITION_X;
            arrTabBtn[actvieTabNumb].transform.localPosition = tempPos;

            arrTabBtn[actvieTabNumb].GetComponent<UISprite>().depth = tabFrontDepth;
            IsDoing_Tab_Animation = false;
        }
    } // SetActiveTab

    /// <summary>
    /// Moves 20 units per frame by starting a new coroutine for each step. Starting from 410, the
    /// tab reaches 430 and 450, then 470 is capped to 460. At that peak it moves to the front
    /// depth, so it is drawn over the other tabs only once it is out.
    /// </summary>
    private IEnumerator IeActiveTabAni_STEP1(Transform _transActiveTab, Vector3 _vPos)
    {
        _vPos.x                                         += 20.0f;

        yield return null;

        if (_vPos.x <  460f)
        {
            _transActiveTab.localPosition               = _vPos;
            StartCoroutine(IeActiveTabAni_STEP1(_transActiveTab, _vPos));
        }
        else
        {
            _vPos.x                                     = 460;
            _transActiveTab.localPosition               = _vPos;
            _transActiveTab.GetComponent<UISprite>().depth = tabFrontDepth;
            
            StartCoroutine(IeActiveTabAni_STEP2(_transActiveTab, _vPos));
        } // if
    } // IeTabAni

    /// <summary>
    /// Starting from 460, the first step reaches 440. That is not above 440, so the tab snaps to
    /// 420 and the selection lock is released right away.
    /// </summary>
    private IEnumerator IeActiveTabAni_STEP2(Transform _transActiveTab, Vector3 _vPos)
    {
        _vPos.x                                         -= 20.0f;   

        yield return null;

        if (_vPos.x > 440f)
        {
            _transActiveTab.localPosition               = _vPos;
            StartCoroutine(IeActiveTabAni_STEP2(_transActiveTab, _vPos));
        }
        else
        {
            _vPos.x                                     = ACTIVE_POSITION_X;
            _transActiveTab.localPosition               = _vPos;
            IsDoing_Tab_Animation                       = false;

        } // if
    } // IeTabAni
   
    private void SetDeAtvieTab()
    {
        // Finds the other tab that is still flagged, which is the previously active one, and
        // clears its flag so only the new tab remains flagged.
        for (byte i = 0; i < arrTabActiveInfo.Length; ++i)
        {
            if (i != actvieTabNumb)
            { // 액티브가 아닌넘만 && 
                if (arrTabActiveInfo[i] == true)
                { // 활성화넘만 에 대해
                    deAtiveTabNumb = i;
                    arrTabActiveInfo[deAtiveTabNumb] = false;
                } // if
            } // if
        } // for

        // If no other tab was flagged, deAtiveTabNumb keeps its old value. This check then skips
        // demotion only when that old value equals the active tab.
        if (actvieTabNumb != deAtiveTabNumb)
        {
            arrTabBtn[deAtiveTabNumb].GetComponent<UISprite>().color = DEACTIVE_COLOR;

            if (this.gameObject.activeInHierarchy)
            {
                StartCoroutine(IeDeActiveTabAni_STEP1(arrTabBtn[deAtiveTabNumb].transform, arrTabBtn[deAtiveTabNumb].transform.localPosition));
            }
            else
            {
                Vector3 tempPos                                 = arrTabBtn[deAtiveTabNumb].transform.localPosition;
                tempPos.x                                       = DEACTIVE_POSITION_X;
                arrTabBtn[deAtiveTabNumb].transform.localPosition = tempPos;

                arrTabBtn[deAtiveTabNumb].GetComponent<UISprite>().depth = tabBackDepth;
            }
        }
    } // SetDeAtvieTab

    /// <summary>
    /// Starting from 420, the tab reaches 440, then 460. At that peak it drops to the back depth,
    /// so it slides behind the active tab on its way back.
    /// </summary>
    private IEnumerator IeDeActiveTabAni_STEP1(Transform _transActiveTab, Vector3 _vPos)
    {
        _vPos.x                                         += 20.0f;

        yield return null;

        if (_transActiveTab == arrTabBtn[actvieTabNumb].transform)
            yield break;

        if (_vPos.x < 460f)
        {
            _transActiveTab.localPosition               = _vPos;
            StartCoroutine(IeDeActiveTabAni_STEP1(_transActiveTab, _vPos));
        }
        else
        {
            _vPos.x                                     = 460;
            _transActiveTab.localPosition               = _vPos;
            _transActiveTab.GetComponent<UISprite>().depth = tabBackDepth;

            StartCoroutine(IeDeActiveTabAni_STEP2(_transActiveTab, _vPos));
        } // if
    } // IeTabAni

    /// <summary>
    /// Starting from 460, the tab reaches 440 and 420. The next step, 400, is not above 410, so it
    /// snaps to 410. This part does not touch the selection lock.
    /// </summary>
    private IEnumerator IeDeActiveTabAni_STEP2(Transform _transActiveTab, Vector3 _vPos)
    {
        _vPos.x                                         -= 20.0f;

        yield return null;

        if (_transActiveTab == arrTabBtn[actvieTabNumb].transform)
            yield break;

        if (_vPos.x > (DEACTIVE_POSITION_X))
        {
            _transActiveTab.localPosition               = _vPos;
            StartCoroutine(IeDeActiveTabAni_STEP2(_transActiveTab, _vPos));
        }
        else
        {
            _vPos.x                                     = DEACTIVE_POSITION_X;
            _transActiveTab.localPosition               = _vPos;            
        } // if
    } // IeTabAni
} // Lobby_Tab_Control
