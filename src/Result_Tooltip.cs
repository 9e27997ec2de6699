/*
 * Fills and fades in the item tooltip used by the result items, with a description built from the
 * item type and its point change.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Result_Tooltip : MonoBehaviour {

    public UILabel itemName;
    public UILabel itemDesc;
    public TweenAlpha tween;
    /// <summary>
    /// The alpha tween restarts on every call, so repeated clicks replay the fade. The object is
    /// activated only if it is hidden.
    /// </summary>
    public void Show(ItemData data, int addPoint)
    {
        tween.ResetToBeginning();
        tween.PlayForward();
        itemName.text = data.GetItemColorName();
        itemDesc.text = SetDesc(data, addPoint);
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// A positive delta is appended green with a plus sign, and a negative one red with its own
    /// sign. For active point 10, +3 gives "10([54CA58]+3[-])" and -2 gives "10([F22613]-2[-])".
    /// Weapons use the attack label, armour, trinket and ammo use the defence label, and any other
    /// type returns "???".
    /// </summary>
    string SetDesc(ItemData itemData, int addPoint)
    {
        string newItem = string.Empty;
        if (addPoint > 0)
        {
            newItem = string.Format("{0}([54CA58]+{1}[-])", itemData.GetActivePoint(), addPoint);
        }
        else if (addPoint < 0)
        {
            newItem = string.Format("{0}([F22613]{1}[-])", itemData.GetActivePoint(), addPoint);
        }
        else
        {
            newItem = string.Format("{0}", itemData.GetActivePoint());
        }

        switch (itemData.itemType)
        {
            case ItemType.WEAPON:
                return LocalizationDB.StringFormat("공격력 +{0}", newItem);
            case ItemType.ARM_PROTECTOR:
            case ItemType.CHEST_PROTECTOR:
            case ItemType.HEAD_PROTECTOR:
            case ItemType.LEG_PROTECTOR:
            case ItemType.TRINKET:
            case ItemType.AMMO:
                return LocalizationDB.StringFormat("방어력 +{0}", newItem);
            default:
                return "???";
        }
    }
}
