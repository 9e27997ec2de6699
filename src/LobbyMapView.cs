/*
 * A popup that shows one map area: its name, a day or night background, and its fixed drop items
 * split into two text columns. setFieldData must be called before the popup opens, because OnOpen
 * calls update, which reads fieldTypeData. Awake binds the child widgets and creates the four
 * string builders, SetDropItemInfo refills them on each open, and OnClose empties them. Field code
 * 11 hides the night and bag buttons.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class LobbyMapView : BigPopUpView
{
    /// <summary>
    /// These are bound in Awake by child path under this transform.
    /// </summary>
    private UISprite ObjBagIcon;
    private UISprite ObjNightIcon;
    private UILabel DropPlaceName;
    private UITexture BackgroundImg;
    private UITexture MapBackgroundImg;


    private StringBuilder sbItemNameLeft;
    private StringBuilder sbItemNameRight;
    private StringBuilder sbItemCountLeft;
    private StringBuilder sbItemCountRight;

    public UIScrollView scrollViewDropItem;
    public GameObject DropItemParent;
    public UILabel itemNameLeft;
    public UILabel itemCountLeft;
    public UILabel itemNameRight;
    public UILabel itemCountRight;

    public const int MAX_VISIABLE_COUNT = 24;

    /// <summary>
    /// Set by setFieldData and read by update, SetEmptyInfo and SetBackground.
    /// </summary>
    private FieldTypeData fieldTypeData;

    /// <summary>
    /// The current background mode, flipped by OnClickNightBG.
    /// </summary>
    private bool isNight;

    private void Awake()
    {
        sbItemNameLeft = new StringBuilder();
        sbItemCountLeft = new StringBuilder();
        sbItemNameRight = new StringBuilder();
        sbItemCountRight = new StringBuilder();

        this.ObjBagIcon = GameUtil.Bind<UISprite>(transform, "Buttons/Bag_Button");
        this.ObjNightIcon = GameUtil.Bind<UISprite>(transform, "Buttons/ChangeMapButton");
        this.BackgroundImg = GameUtil.Bind<UITexture>(transform, "Map_Img");
        this.DropPlaceName = GameUtil.Bind<UILabel>(transform, "View_ItemList/MapName");
        // The item list starts open when the popup is created.
        SetBagIconOpen(true);
    }

    protected override void OnOpen()
    {
        update();
    }

    protected override void OnClose()
    {
        ClearStringBuilder();
    }

    private void update()
    {
        DropPlaceName.text = fieldTypeData.Name;

        SetDropItemInfo(fieldTypeData);
        // Each open starts on the day background, whatever mode was left last time.
        SetBackground(false);

        SetEmptyInfo();
    }

    private void SetEmptyInfo()
    {
        // Field code 11 hides both buttons and closes the item list; every other code shows both
        // buttons with the list open.
        if (fieldTypeData.code == 11)
        {
            ObjNightIcon.gameObject.SetActive(false);
            SetBagIconOpen(false);
            ObjBagIcon.gameObject.SetActive(false);
        }
        else
        {
            ObjNightIcon.gameObject.SetActive(true);
            SetBagIconOpen(true);
            ObjBagIcon.gameObject.SetActive(true);
        }
    }

    private void SetBackground(bool isNight)
    {
        if (this.BackgroundImg.mainTexture != null) this.BackgroundImg.mainTexture = null;

        this.isNight = isNight;
        if (this.isNight)
        {
            this.BackgroundImg.mainTexture = this.fieldTypeData.NightBackground;
            // The icon sprite shows the current mode: Icon_Night at night, Icon_Noon by day.
            this.ObjNightIcon.spriteName = "Icon_Night";
        }
        else
        {
            this.BackgroundImg.mainTexture = this.fieldTypeData.Background;
            this.ObjNightIcon.spriteName = "Icon_Noon";
        }

        // Resizes the icon to the new sprite's native size.
        this.ObjNightIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Opening the list shows the item panel and greys the map behind it; closing it hides the
    /// panel and restores white.
    /// </summary>
    public void SetBagIconOpen(bool _Flag)
    {
        if (_Flag)
        {
            DropItemParent.SetActive(true);
            BackgroundImg.color = Color.grey;
            ObjBagIcon.spriteName = "Icon_Bag_Select";
        }
        else
        {
            DropItemParent.SetActive(false);
            BackgroundImg.color = Color.white;
            ObjBagIcon.spriteName = "Icon_Bag_None";
        }
    }

    void ClearStringBuilder()
    {
        // Remove(0, Length) empties each builder so it can be reused across opens.
        if (sbItemNameLeft.Length > 0) sbItemNameLeft.Remove(0, sbItemNameLeft.Length);
        if (sbItemNameRight.Length > 0) sbItemNameRight.Remove(0, sbItemNameRight.Length);
        if (sbItemCountLeft.Length > 0) sbItemCountLeft.Remove(0, sbItemCountLeft.Length);
        if (sbItemCountRight.Length > 0) sbItemCountRight.Remove(0, sbItemCountRight.Length);
    }

    private void SetDropItemInfo(FieldTypeData fieldTypeData)
    {
        ClearStringBuilder();

        int i = 1;
        var totalSize = fieldTypeData.fixedItems.Count;
        // The left column takes the first half, rounded up: 5 items give 5*0.5+0.5 = 3.0, so 3 go
        // left and 2 go right; 4 items give 2.5, which truncates to 2 per column.
        var size = (int)(totalSize * 0.5f + 0.5f); // 반올림


        // Each key is an item id looked up in GameDB.item, and each value is the count shown
        // beside it.
        foreach (KeyValuePair<int, int> map in fieldTypeData.fixedItems)
        {
            ItemData itemData = GameDB.item.Find(map.Key);

            if (size >= i)
            {
                sbItemNameLeft.Append(itemData.GetItemName());
                sbItemNameLeft.Append("\n");
                // Counts use a localized format, one line per item, so they line up with the name
                // column.
                sbItemCountLeft.Append(LocalizationDB.StringFormat("{0}개", map.Value));
                sbItemCountLeft.Append("\n");
            }
            else
            {
                sbItemNameRight.Append(itemData.GetItemName());
                sbItemNameRight.Append("\n");
                sbItemCountRight.Append(LocalizationDB.StringFormat("{0}개", map.Value));
                sbItemCountRight.Append("\n");
            }
            i++;
        }

        this.itemNameLeft.text = sbItemNameLeft.ToString();
        this.itemCountLeft.text = sbItemCountLeft.ToString();
        this.itemNameRight.text = sbItemNameRight.ToString();
        this.itemCountRight.text = sbItemCountRight.ToString();

        // Scrolls the list back to its start after the text changes.
        scrollViewDropItem.ResetPosition();
    }

    public void setFieldData(int fieldType)
    {
        // Looks up the field's data by its type id; this has to happen before OnOpen runs.
        this.fieldTypeData = GameDB.fieldType.Find(fieldType);
    }

    public void OnClickBag()
    {
        // Toggles based on whether the item panel is currently active.
        SetBagIconOpen(!DropItemParent.activeSelf);
    }

    public void OnClickNightBG()
    {
        SetBackground(!isNight);
    }

    public override void RequestData(System.Action<bool> responsedCallback)
    {
        // This view loads nothing remotely and reports success at once.
        responsedCallback(true);
    }
}
