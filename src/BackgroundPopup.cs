/*
 * Opens a scrollable list of every background theme except the "NONE" entry, with owned themes
 * first. Each theme is handed to a BackgroundItem through the wrap content's update callback.
 * Opening hides the room view's navigation and closing shows it again, and isOpen records which of
 * the two calls ran last.
 */
using System;
using System.Collections.Generic;

using BlackSurvival;
using BlackSurvival.Model;

using UnityEngine;

public class BackgroundPopup : MonoBehaviour {

    [SerializeField]
    UIScrollView scrollView;

    [SerializeField]
    ArchWrapContent wrapContent;

    bool isOpen = false;

    public void Open()
    {
        Init();

        gameObject.SetActive(true);
        isOpen = true;
        OnOpen();
    }

    void Init()
    {

    }

    void OnOpen()
    {
        // The callback is reassigned on every open; obj is cast with as, so anything that is not a
        // BackgroundType arrives as null and SetBackground logs an error.
        wrapContent.onUpdateItem = (item, obj) => {

            BackgroundItem backgroundItem = item.GetComponent<BackgroundItem>();
            backgroundItem.SetBackground(obj as BackgroundType);
        };

        // Works on a copy, so the removal and sort below leave GameDB.product.background
        // unchanged.
        List<BackgroundType> backgroundTypes = new List<BackgroundType>(GameDB.product.background);


        //컬렉션 보유 순으로 소팅
        backgroundTypes.RemoveAll(x => x.type == "NONE");

        backgroundTypes.Sort(delegate (BackgroundType x, BackgroundType y) {

            var xOwned = Lobby.inst.inven.GetInvenGoods(GoodsType.BACKGROUND, x.type) == null ? false : true;
            var yOwned = Lobby.inst.inven.GetInvenGoods(GoodsType.BACKGROUND, y.type) == null ? false : true;

            // Comparing y to x sorts in descending order, so owned (true) themes come before
            // unowned ones; ties put themes with furniture first. List.Sort is not stable, so
            // themes that are equal on both keys may appear in any order.
            int result = yOwned.CompareTo(xOwned);

            result = result == 0 ? y.hasFurniture.CompareTo(x.hasFurniture) : result;
            

            return result;
        });

        wrapContent.SetItemList(backgroundTypes);

        Lobby_Panel<LobbyRoomView>.inst.SetNaviActive(false);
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

    }

    public bool IsOpen()
    {
        return isOpen;
    }
}
