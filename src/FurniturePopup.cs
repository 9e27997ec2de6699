/*
 * Side popup that lists the player's furniture for the current room background, two pieces per
 * row, and saves the placement when it closes. Open runs Init, lays out the frame against the room
 * view's edges, and then fills the wrap list. Rows are built by pairing inventory entries, and
 * each scrolled-in row is filled through onUpdateItem. Close shows the room navigation again and
 * calls FurnitureManager.Commit, but only when the background allows furniture.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival;
using BlackSurvival.Model;

public class FurniturePopup : MonoBehaviour
{
    [SerializeField]
    private UIScrollView scrollView;
    [SerializeField]
    private ArchWrapContent wrapContent;
    private UIWidget contentWidget;

    private Transform popupPanel;
    private Transform reverseButton;
    private Transform popupFrame;

    private bool isOpen;
    /// <summary>
    /// Holds one entry per visible row, and is rebuilt on every open.
    /// </summary>
    private List<InvenGoodsDouble> invenGoodsList = new List<InvenGoodsDouble>();

    private void Init()
    {
        if (popupPanel == null)
        {
            popupPanel = GameUtil.Bind<Transform>(transform, "PopupPanel");
        }

        if (reverseButton == null)
        {
            reverseButton = GameUtil.Bind<Transform>(transform, "Reverse");
        }

        if (popupFrame == null)
        {
            popupFrame = GameUtil.Bind<Transform>(transform, "PopupPanel/Frame");
        }

        if (contentWidget == null)
        {
            contentWidget = wrapContent.GetComponent<UIWidget>();
        }
    }

    public void Open()
    {
        Init();
        Reset();
        gameObject.SetActive(true);
        isOpen = true;
        OnOpen();
    }

    protected void OnOpen()
    {
        invenGoodsList.Clear();

        Queue<InvenGoods> invenGoodsQueue = new Queue<InvenGoods>();
        BackgroundType bgType = LobbyBackground.inst.GetRoomBackgroundType();

        // On a background without furniture the popup closes at once. OnClose then sees the same
        // background, so nothing is committed, and a warning popup is shown.
        if (bgType == null || bgType.hasFurniture == false)
        {
            Close();
            PopUpControl.inst.CustomSimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("경고"), LocalizationDB.Dynamic("가구를 배치할 수 없는 배경입니다."), "확인", string.Empty, null, null);
            return;
        }

        Lobby.inst.inven.GetInvenGoodsList(GoodsType.FURNITURE).ForEach(x =>
        { 
            FurnitureType furniture = GameDB.product.FindFurniture(x.subType);

            if (furniture != null && bgType.type == furniture.backgroundType.type)
            {
                invenGoodsQueue.Enqueue(x);
            }
        });



        // Pairs entries in order: 5 items give rows (1,2), (3,4), (5, empty).
        while (invenGoodsQueue.Count > 0)
        {
            InvenGoodsDouble inven = new InvenGoodsDouble();

            inven.invenGoods_01 = invenGoodsQueue.Dequeue();

            if (invenGoodsQueue.Count > 0)
            {
                inven.invenGoods_02 = invenGoodsQueue.Dequeue();
            }

            invenGoodsList.Add(inven);
        }
        

        wrapContent.onUpdateItem = (item, obj) =>
        {
            FurnitureItemRow row = item.GetComponent<FurnitureItemRow>();
            // Wrap content reuses row objects, so each row is blanked before its cells are filled
            // from the new data.
            row.Reset();

            InvenGoodsDouble inven = obj as InvenGoodsDouble;

            if (inven != null)
            {
                if (row.furnitureItem_01 != null && inven.invenGoods_01 != null)
                {
                    row.furnitureItem_01.SetFuniture(inven.invenGoods_01);
                }

                if (row.furnitureItem_02 != null && inven.invenGoods_02 != null)
                {
                    row.furnitureItem_02.SetFuniture(inven.invenGoods_02);
                }
            }
        };

        wrapContent.SetItemList(invenGoodsList);

        Lobby_Panel<LobbyRoomView>.inst.SetNaviActive(false);
    }

    /// <summary>
    /// Reads x from the room panel's NGUI world corners, where index 2 is the top-right and index 0
    /// is the bottom-left, and converts it into popupPanel space. The frame goes on the right edge,
    /// the list half its width inside that edge, and the reverse button on the left edge. Scales
    /// are reset to undo any earlier Reverse.
    /// </summary>
    public void Reset()
    {
        Vector3 rightSideWorldPos = Lobby_Panel<LobbyRoomView>.inst.GetComponent<UIPanel>().worldCorners[2];
        Vector3 rightSideLocalPos = popupPanel.InverseTransformPoint(new Vector3(rightSideWorldPos.x, 0));

        popupFrame.localPosition = rightSideLocalPos;
        contentWidget.transform.localPosition = new Vector3(rightSideLocalPos.x - contentWidget.width / 2, 0);
        popupFrame.localScale = Vector3.one;
        
        Vector3 rightBtnPos = Lobby_Panel<LobbyRoomView>.inst.GetComponent<UIPanel>().worldCorners[0];
        reverseButton.localPosition = new Vector3(popupPanel.InverseTransformPoint(new Vector3(rightBtnPos.x, 0)).x, 0);
        reverseButton.localScale = Vector3.one;
    }

    /// <summary>
    /// Mirrors the frame, the list and the button across x = 0 and flips their x scale, so two
    /// calls bring back the original layout.
    /// </summary>
    public void Reverse()
    {
        Vector2 pos = popupFrame.localPosition;
        pos.x = -pos.x;
        popupFrame.localPosition = pos;
        popupFrame.localScale = new Vector3(-popupFrame.localScale.x, 1, 1);
        
        Vector3 contentPos = contentWidget.transform.localPosition;
        contentPos.x = -contentPos.x;
        contentWidget.transform.localPosition = contentPos;


        Vector2 btnPos = reverseButton.localPosition;
        btnPos.x = -btnPos.x;
        reverseButton.localPosition = btnPos;
        reverseButton.localScale = new Vector3(-reverseButton.localScale.x, 1, 1);
    }

    public void Close()
    {
        gameObject.SetActive(false);
        Lobby_Panel<LobbyRoomView>.inst.SetNaviActive(true);
        isOpen = false;
        OnClose();
    }

    protected void OnClose()
    {
        BackgroundType bgType = LobbyBackground.inst.GetRoomBackgroundType();

        if (bgType != null && bgType.hasFurniture)
        {
            SingletonMonoBehaviour<FurnitureManager>.Instance.Commit();
        }
    }

    public bool IsOpen()
    {
        return isOpen;
    }

    /// <summary>
    /// One wrap-list row; the second slot stays null when the item count is odd.
    /// </summary>
    private class InvenGoodsDouble
    {
        public InvenGoods invenGoods_01;
        public InvenGoods invenGoods_02;
    }
}
