/*
 * Shows the lobby backdrop, switching between the player's chosen room texture with furniture and
 * a bundled default texture without furniture. InitBackground reads the activated background from
 * the inventory and subscribes to web resource updates, so a re-downloaded texture for the current
 * key gets swapped in. SetRoomBackgroundType snapshots the current type, texture and key, switches
 * to the new ones and saves the inventory to the server. If the save fails, the snapshot and
 * activation flags are restored. If it succeeds, the furniture is rebuilt, the backdrop redrawn
 * and the onBackgroundChanged listeners run.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using BlackSurvival.Resource;
using Valvador.Http;
using UnityEngine;

public class LobbyBackground : MonoBehaviour
{
    public enum BGType
    {
        MAIN,
        CHARACTER_SELECT
    }

    private static LobbyBackground _inst;

    public static LobbyBackground inst
    {
        get { return _inst; }
        set { _inst = value; }
    }
    public UITexture bg;
    public Transform FurnitureHolder;

    private BackgroundType roomBackgroundType;

    private Texture room_tex;

    private Texture2D default_tex;

    private BGType currentType;

    /// <summary>
    /// Key of the web resource behind room_tex; it is compared with keys reported by the updater to
    /// decide whether to reload.
    /// </summary>
    private String resourceKey;

    private BackgroundType prevBackgroundType;

    private Texture prevRoomTex;

    private String prevResourceKey;
    
    public List<EventDelegate> onBackgroundChanged = new List<EventDelegate>();


    private void Awake()
    {
        default_tex = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Background", "LobbyDefault");

        currentType = BGType.MAIN;
    }

    private void OnEnable()
    {
        SetBackround(BGType.MAIN);
    }

    private void OnDestroy()
    {
        if (SingletonMonoBehaviour<WebResourceUpdater>.Instance != null)
        {
            SingletonMonoBehaviour<WebResourceUpdater>.Instance.OnWebResourceUpdate -= OnUpdateWebResource;
        }
        // Calling OnDisable here releases the texture reference on destroy as well as on disable.
        OnDisable();
    }

    void OnDisable()
    {
        if (bg != null)
        {
            bg.mainTexture = null;
        }
    }

    void OnUpdateWebResource(String key)
    {
        // Only an update for the shown background's key triggers a reload; the texture is fetched
        // again from the goods resource and then redrawn.
        if (resourceKey == key)
        {
            GoodsResource resource = GoodsResource.Get(GoodsType.BACKGROUND, roomBackgroundType.type);
            if (resource != null)
            {
                room_tex = resource.GetTexture();

                UpdateBackground();
            }
        }
    }

    public void InitBackground()
    {
        var actived = Lobby.inst.inven.GetInvenGoodsList(GoodsType.BACKGROUND).Find((x) => {
            return x.isActivated;
        });

        // With no activated background in the inventory, the room type, texture and key keep their
        // previous values.
        if (actived != null)
        {
            roomBackgroundType = GameDB.product.FindBackground(actived.subType);
            room_tex = actived.ResourceMeta().GetTexture();
            resourceKey = GameDB.webResource.GetResourceKey(GoodsType.BACKGROUND, roomBackgroundType.type);

            UpdateBackground();
        }

        if (SingletonMonoBehaviour<WebResourceUpdater>.Instance != null)
        {
            // Removing the handler before adding it keeps a single subscription even when
            // InitBackground runs more than once.
            SingletonMonoBehaviour<WebResourceUpdater>.Instance.OnWebResourceUpdate -= OnUpdateWebResource;
            SingletonMonoBehaviour<WebResourceUpdater>.Instance.OnWebResourceUpdate += OnUpdateWebResource;
        }
    }

    public void SetRoomBackgroundType(BackgroundType backgroundType)
    {
        // Choosing the background that is already shown does nothing, so no save request is sent.
        if (roomBackgroundType != null && backgroundType.type == roomBackgroundType.type)
        {
            return;
        }

        GoodsResource resource = GoodsResource.Get(GoodsType.BACKGROUND, backgroundType.type);
        // When no resource exists for the new type, nothing changes and nothing is saved.
        if (resource != null)
        {
            prevBackgroundType = roomBackgroundType;
            prevRoomTex = room_tex;
            prevResourceKey = resourceKey;
            room_tex = resource.GetTexture();
            resourceKey = GameDB.webResource.GetResourceKey(GoodsType.BACKGROUND, backgroundType.type);
            roomBackgroundType = backgroundType;
            CommitBackground();
        }
    }

    public BackgroundType GetRoomBackgroundType()
    {
        return roomBackgroundType;
    }

    public void SetBackround(BGType type)
    {
        currentType = type;

        UpdateBackground();
    }

    void UpdateBackground()
    {
        // Clearing first makes the widget drop the old texture even when the new texture is the
        // same object or null.
        bg.mainTexture = null;

        switch (currentType) {
            case BGType.MAIN:
                bg.mainTexture = room_tex;
                FurnitureHolder.gameObject.SetActive(true);
                break;
            case BGType.CHARACTER_SELECT:
                bg.mainTexture = default_tex;
                FurnitureHolder.gameObject.SetActive(false);
                break;
        }
    }

    void CommitBackground()
    {
        // The filtered list holds the same goods objects as the inventory, so flipping isActivated
        // here changes the stored inventory before the save is sent.
        var invenList = Lobby.inst.inven.GetInvenGoodsList(GoodsType.BACKGROUND);
        var prevActivated = invenList.FindAll((x) => x.isActivated);
        // Only the entries whose sub-type equals the new type become active; every other
        // background is deactivated.
        invenList.ForEach((x) => { x.isActivated = x.subType == roomBackgroundType.type; });

        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);

        HttpRequest req = InvenApi.SaveInven(invenList);
        RequestDelegate.request<InvenApi.InvenResult>(req, (err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

            if (err != null)
            {
                // On failure the activation flags come back from the snapshot taken above, and the
                // previous type, texture and key are restored. The screen was not redrawn yet, so
                // it still matches the inventory.
                invenList.ForEach((x) => { x.isActivated = prevActivated.Contains(x); });
                roomBackgroundType = prevBackgroundType;
                room_tex = prevRoomTex;
                resourceKey = prevResourceKey;
                ArchLogger.Error(err.message);
                return;
            }

            SingletonMonoBehaviour<FurnitureManager>.Instance.InitLobbyFurniture();
            UpdateBackground();

            EventDelegate.Execute(onBackgroundChanged);
        });
    }

    public void OnClickBackGround()
    {
        // 로비뷰인 구조물 보기 일때 다시 터치하면 원복
        if (Lobby_Panel<LobbyRoomView>.inst != null && Lobby_Panel<LobbyRoomView>.inst.IsOpened() &&
            Lobby_Panel<LobbyRoomView>.inst.IsHideUI())
        {
            Lobby_Panel<LobbyRoomView>.inst.HideUI(false);
        }
    }
}
