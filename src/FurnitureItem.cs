/*
 * Shows one furniture cell in the furniture popup and lets the player place or remove that piece
 * by clicking it. SetFuniture fills the cell from an inventory entry and UpdateState sets its
 * placed tag and border from FurnitureManager. The cell subscribes to the manager's list-update
 * event in Awake, so every add or remove anywhere repaints every live cell. OnClickItem sends a
 * toggle to the manager and then re-reads the state from it.
 */
using UnityEngine;
using BlackSurvival;
using BlackSurvival.Model;
using BlackSurvival.Resource;

[RequireComponent(typeof(UIWidget))]
public class FurnitureItem : MonoBehaviour 
{
    /// <summary>
    /// The child widgets are looked up by name under this transform and cached by Init.
    /// </summary>
    private UITexture   furnitureTexture;
    private UISprite    boxBorder;
    private UILabel     nameLabel;
    private Transform   placedTag;

    private UIWidget    widget;
    private ArchTweenButton archTweenButton;

    /// <summary>
    /// Mirrors whether the manager holds this cell's furniture; UpdateState re-reads it from the
    /// manager.
    /// </summary>
    private bool        isUsing;

    private FurnitureType furnitureType;

    //----------------------------------------------------
    protected void Awake()
    {
        Init();
        // When an add pushes overlapping pieces out, the manager fires this event, so displaced
        // cells lose their placed tag too.
        SingletonMonoBehaviour<FurnitureManager>.Instance.onFurnitureListUpdate.Add(new EventDelegate(UpdateState));
    }

    /// <summary>
    /// Each lookup runs only while its field is still null, so Init can be called again from
    /// SetFuniture or Reset.
    /// </summary>
    public void Init()
    {
        if (furnitureTexture == null)
        {
            furnitureTexture = GameUtil.Bind<UITexture>(transform, "Texture");
        }

        if (nameLabel == null)
        {
            nameLabel = GameUtil.Bind<UILabel>(transform, "Name");
        }

        if (placedTag == null)
        {
            placedTag = GameUtil.Bind<Transform>(transform, "Placed");
        }

        if (boxBorder == null)
        {
            boxBorder = GameUtil.Bind<UISprite>(transform, "Border");
        }

        if (widget == null)
        {
            widget = GetComponent<UIWidget>();
        }

        if (archTweenButton == null)
        {
            archTweenButton = GetComponent<ArchTweenButton>();
            // Clearing before adding keeps exactly one click handler, even if handlers were set on
            // the button elsewhere.
            archTweenButton.onClick.Clear();
            archTweenButton.onClick.Add(new EventDelegate(OnClickItem));
        }
    }

    /// <summary>
    /// Restores full alpha first, because Reset hides recycled cells by setting alpha to 0.
    /// </summary>
    public void SetFuniture(InvenGoods invenGoods)
    {
        Init();
        widget.alpha = 1;

        FurnitureType furniture = GameDB.product.FindFurniture(invenGoods.subType);

        // An inventory entry with no product definition shows "NO DATA" with no texture and no
        // placed tag, and leaves furnitureType null so clicks do nothing.
        if (furniture == null)
        {
            furnitureTexture.mainTexture = null;
            nameLabel.text = "NO DATA";
            placedTag.gameObject.SetActive(false);
            isUsing = false;
            furnitureType = null;
            return;
        }

        furnitureType = furniture;

        ThumbnailGoodsResource resource = invenGoods.ResourceMeta<ThumbnailGoodsResource>();

        furnitureTexture.mainTexture = null;
        furnitureTexture.mainTexture = resource.GetThumTexture();

        nameLabel.text = invenGoods.GetName();

        UpdateState();
    }

    /// <summary>
    /// Exist compares by code and returns false for a null type, so an empty cell always shows as
    /// not placed.
    /// </summary>
    protected void UpdateState()
    {
        bool isOverlap = SingletonMonoBehaviour<FurnitureManager>.Instance.Exist(furnitureType);

        if (isOverlap)
        {
            placedTag.gameObject.SetActive(true);
            boxBorder.color = new Color32(100, 160, 240, 255);
            isUsing = true;
        }
        else
        {
            placedTag.gameObject.SetActive(false);
            boxBorder.color = Color.white;
            isUsing = false;
        }
    }

    public void OnClickItem()
    {
        // The flip picks add or remove; UpdateState then replaces the flag with the manager's real
        // state.
        isUsing = !isUsing;

        if (furnitureType != null)
        {
            if (isUsing)
            {
                SingletonMonoBehaviour<FurnitureManager>.Instance.AddFurniture(furnitureType);
            }
            else
            {
                SingletonMonoBehaviour<FurnitureManager>.Instance.RemoveFurniture(furnitureType);
            }

            UpdateState();
        }
    }

    public void Reset()
    {
        Init();
        widget.alpha = 0;
        furnitureTexture.mainTexture = null;
        nameLabel.text = string.Empty;
        furnitureType = null;
    }
}
