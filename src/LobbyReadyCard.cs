/*
 * A selectable booster card with a label, an optional currency icon, a check mark, and whether it
 * is paid from stock or by price. LobbyReadyItem drives it and reads back the check state and
 * purchase type.
 */
using UnityEngine;

public class LobbyReadyCard : MonoBehaviour
{
    /// <summary>
    /// count means the booster comes from owned stock; price means it is bought with currency.
    /// </summary>
    public enum PurchaseType
    {
        count,
        price,
    }

    public string productId;
    public string subType;

    private UILabel assetLabel;
    private UISprite assetSprite;
    private GameObject checkMark;

    private bool isChecked;
    private PurchaseType purchaseType;

    /// <summary>
    /// The child paths "Asset/Label", "Asset/Icon" and "Check" must exist. The setters below use
    /// these references, so Init must not run before Awake.
    /// </summary>
    private void Awake()
    {
        assetLabel = GameUtil.Bind<UILabel>(transform, "Asset/Label");
        assetSprite = GameUtil.Bind<UISprite>(transform, "Asset/Icon");
        checkMark = GameUtil.Bind<Transform>(transform, "Check").gameObject;
    }

    public void Init(bool check, PurchaseType purchaseType, string assetText, string assetSpriteName)
    {
        SetPurchaseType(purchaseType);
        SetAsset(assetText, assetSpriteName);
        SetCheck(check);
    }

    public void SetAsset(string assetText, string assetSpriteName)
    {
        assetLabel.text = assetText;
        assetSprite.spriteName = assetSpriteName;
        // An empty sprite name hides the icon, as owned-count cards use.
        assetSprite.gameObject.SetActive(!string.IsNullOrEmpty(assetSpriteName));
    }

    public void SetCheck(bool check)
    {
        // The flag and the mark are set together so that GetCheck matches what is shown.
        isChecked = check;
        checkMark.SetActive(check);
    }

    public bool GetCheck()
    {
        return isChecked;
    }

    public void SetPurchaseType(PurchaseType purchaseType)
    {
        this.purchaseType = purchaseType;
    }

    public PurchaseType GetPurchaseType()
    {
        return purchaseType;
    }
}
