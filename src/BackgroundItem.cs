/*
 * Shows one lobby background theme as a selectable tile and keeps its look in step with the
 * player's inventory. SetBackground binds the child widgets, stores the theme, fills the thumbnail
 * and name, then calls UpdateState. UpdateState sets the border tint, the placed tag, the fade
 * overlay, the decoration count label and the isOwn flag. Clicking an owned theme asks the player
 * to confirm, and confirming applies it through LobbyBackground. UpdateState is also hooked to
 * LobbyBackground's change event, so the tile refreshes whenever the room theme changes.
 */
using BlackSurvival;
using BlackSurvival.Model;
using BlackSurvival.Resource;
using UnityEngine;

public class BackgroundItem : MonoBehaviour {
    UIWidget widget;
    UITexture backgroundTexture;
    UISprite boxBorder;
    Transform activeTag;
    UILabel nameLabel;
    UILabel collectionLabel;
    ArchTweenButton archTweenButton;
    UISprite fade;
    
    /// <summary>
    /// Stored only after the resource lookup in SetBackground succeeds; while it is null,
    /// UpdateState does nothing.
    /// </summary>
    BackgroundType backgroundType;

    /// <summary>
    /// Result of the last UpdateState run, true when the inventory holds this theme; OnClickItem
    /// reads it rather than querying the inventory again.
    /// </summary>
    bool isOwn;

    public void Awake()
    {
        // Runs in Awake, so LobbyBackground.inst must already exist before this tile wakes.
        LobbyBackground.inst.onBackgroundChanged.Add(new EventDelegate(UpdateState));
    }

    /// <summary>
    /// Each reference is looked up only while it is still null, so the repeated calls made by
    /// SetBackground for every item update bind nothing twice.
    /// </summary>
    public void Init()
    {
        if (backgroundTexture == null)
            backgroundTexture = GameUtil.Bind<UITexture>(transform, "Texture");

        if (nameLabel == null)
            nameLabel = GameUtil.Bind<UILabel>(transform, "Name");

        if (activeTag == null)
            activeTag = GameUtil.Bind<Transform>(transform, "Placed");

        if (boxBorder == null)
            boxBorder = GameUtil.Bind<UISprite>(transform, "Border");

        if (widget == null)
            widget = GetComponent<UIWidget>();

        if (collectionLabel == null)
            collectionLabel = GameUtil.Bind<UILabel>(transform, "Bottom/Label");

        if (fade == null)
            fade = GameUtil.Bind<UISprite>(transform, "Fade");

        // The click handler is attached only on the first bind, and onClick is cleared first so
        // the tile holds exactly one OnClickItem delegate.
        if (archTweenButton == null)
        {
            archTweenButton = GetComponent<ArchTweenButton>();
            archTweenButton.onClick.Clear();
            archTweenButton.onClick.Add(new EventDelegate(OnClickItem));
        }
    }

    public void SetBackground(BackgroundType backgroundType)
    {
        Init();

        // On a null theme or a missing resource the method returns before storing anything, so the
        // tile keeps the previous theme's texture, name and state.
        if(backgroundType == null)
        {
            ArchLogger.Error("backgroundType is null");
            return;
        }

        ThumbnailGoodsResource r = GoodsResource.Get(GoodsType.BACKGROUND, backgroundType.type) as ThumbnailGoodsResource;

        if(r == null)
        {
            ArchLogger.Error("GoodsResource is null : {0}", backgroundType.type);
            return;
        }

        this.backgroundType = backgroundType;
        
        backgroundTexture.mainTexture = null;
        backgroundTexture.mainTexture = r.GetThumTexture();
        // A Goods with count 1 is built only to obtain the localized name for this background
        // subtype.
        nameLabel.text = new Goods(GoodsType.BACKGROUND, backgroundType.type, 1).GetName();
        UpdateState();
    }

    public void OnClickItem()
    {
        // Clicking the theme that is already placed in the room does nothing.
        if (LobbyBackground.inst.GetRoomBackgroundType() != null &&
            backgroundType.type == LobbyBackground.inst.GetRoomBackgroundType().type) return;

        if (isOwn)
        {
            // Only the confirm button runs CommitBackground; the cancel callback is null.
            PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, BlackSurvival.Model.PopupTitleType.DEFAULT, null, LocalizationDB.Dynamic("테마를 변경하시겠습니까?"), "확인", "취소", new EventDelegate.Callback(CommitBackground), null);
        }
        else
        {
            PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("획득하지 못한 테마입니다.\\n미스터리PC로 이동하시겠습니까?"));
        }
    }

    void CommitBackground()
    {
        LobbyBackground.inst.SetRoomBackgroundType(backgroundType);
        UpdateState();
    }

    void UpdateState()
    {
        if (backgroundType == null)
        { 
            return;
        }
        
        // A null result means the theme is not owned, which selects the else branch.
        var g = Lobby.inst.inven.GetInvenGoods(GoodsType.BACKGROUND, backgroundType.type);

        if (g != null)
        {
            // The activated flag alone picks the highlighted border and the visible placed tag.
            if (g.isActivated)
            {
                boxBorder.color = new Color32(100, 160, 240, 255);
                activeTag.gameObject.SetActive(true);
            }
            else
            {
                boxBorder.color = Color.white;
                activeTag.gameObject.SetActive(false);
            }
 
            if (backgroundType.hasFurniture)
            {
                // Counts the furniture in the inventory whose FurnitureType belongs to this theme;
                // entries whose subtype has no FurnitureType are not counted.
                var invenAddition = Lobby.inst.inven.GetInvenGoodsList(GoodsType.FURNITURE)
                    .FindAll((x) => {
                        FurnitureType ft = GameDB.product.FindFurniture(x.subType);
                        if (ft == null) return false;
                        return ft.backgroundType.type == backgroundType.type;
                    });

                // The label reads as the decoration text, then owned / total, where the total is
                // every furniture entry in GameDB for this theme; with 3 owned out of 7 it ends in
                // "3 / 7".
                collectionLabel.text = string.Format("{0} {1} / {2}", LocalizationDB.Dynamic("데코") , invenAddition == null ? 0 : invenAddition.Count, GameDB.product.furniture.FindAll(ft=> {if (ft != null) return ft.backgroundType.type == backgroundType.type; return false; }).Count);
            }
            else
            {
                // Themes without furniture always show 0 / 0.
                collectionLabel.text = string.Format("{0} 0 / 0", LocalizationDB.Dynamic("데코"));
            }
           
            fade.gameObject.SetActive(false);
            isOwn = true;
        }
        else
        {
            // An unowned tile gets the fade overlay and no placed tag, and clearing isOwn makes a
            // click show the notice instead of the confirm popup.
            collectionLabel.text = LocalizationDB.Dynamic("미보유");
            boxBorder.color = Color.white;
            activeTag.gameObject.SetActive(false);
            fade.gameObject.SetActive(true);
            isOwn = false;
        }
    }
}
