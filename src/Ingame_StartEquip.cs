/*
 * Offers a choice of starting weapon type based on the player's familiarity values. On open it
 * finds the two most familiar types and fills a recommendation card for each, hiding the second
 * card when its value is below the threshold. Any of the three buttons, or closing the panel,
 * sends at most one TakeStartEquip request, because isOpen is set on open and cleared by the first
 * selection.
 */
using BlackSurvival.Model;
using UnityEngine;

public class Ingame_StartEquip : Ingame_Panel<Ingame_StartEquip>
{
    private WeaponType firstWeapon;
    private WeaponType secondWeapon;
    private bool isSelected;
    private bool isOpen;

    public void OnClickFirst(GameObject obj)
    {
        Select(firstWeapon);
    }

    public void OnClickSecond()
    {
        Select(secondWeapon);
    }

    public void OnClickNon()
    {
        Select(WeaponType.NONE);
    }

    private void Select(WeaponType weaponType)
    {
        // isOpen blocks a second send, and it also turns a later OnClosed call into a no-op once a
        // choice has gone out.
        if (isOpen)
        {
            isOpen = false;
            Ingame_Socket.Instance.TakeStartEquip(weaponType);
            close();
        }
    }

    protected override void _Awake()
    {
        SetOption(Options.Closable);
    }

    private void SetRecommendUI(GameObject selecter, WeaponType weaponType, float familiarity, string textFormet)
    {
        ItemData itemData;
        // Each weapon type maps to a fixed item id whose name, base offence and icon fill the
        // card. Any other type logs an error and leaves the card unchanged.
        switch (weaponType)
        {
            case WeaponType.BLADE:
                itemData = GameDB.item.Find(8326);
                break;
            case WeaponType.BOW:
                itemData = GameDB.item.Find(8323);
                break;
            case WeaponType.BLUNT:
                itemData = GameDB.item.Find(8325);
                break;
            case WeaponType.GUN:
                itemData = GameDB.item.Find(8324);
                break;
            case WeaponType.STAB:
                itemData = GameDB.item.Find(8327);
                break;
            case WeaponType.PUNCH:
                itemData = GameDB.item.Find(8321);
                break;
            case WeaponType.THROW:
                itemData = GameDB.item.Find(8322);
                break;
            default:
                ArchLogger.Error("[Ingame_StartEquip] WeaponType Error ");
                return;
        }

        var descText = string.Format(textFormet, weaponType.GetName(), familiarity);
        // The item name goes on the first line, and the weapon type name with the item's base
        // offence goes on the second.
        var itemInfoText = string.Format("{0}\n{1} {2}", itemData.GetItemName(), weaponType.GetName(), itemData.baseOffence);

        GameUtil.Bind<UILabel>(selecter.transform, "Spr_Recommend/Label_Recommend").text = descText;
        GameUtil.Bind<UILabel>(selecter.transform, "Label_ItemText").text = itemInfoText;
        selecter.GetComponentInChildren<UITexture>().mainTexture = itemData.GetIconTexture();
    }

    protected override void OnOpen()
    {
        isOpen = true;

        var selecter = GameUtil.Bind<Transform>(transform, "SelectUI/Select_1").gameObject;
        var secondSelecter = GameUtil.Bind<Transform>(transform, "SelectUI/Select_2").gameObject;
        var selecterNon = GameUtil.Bind<Transform>(transform, "SelectUI/Select_Non").gameObject;

        float max = 0.0f;
        float second = 0.0f;
        // Walks enum values 1 through 7, skipping BLADE_STAB, and keeps the highest and
        // second-highest familiarity. Example: values seen in the order BLADE 50, BOW 90, GUN 70
        // give first BOW (90) and second GUN (70). BLADE is demoted to second when BOW beats it,
        // and GUN then replaces it.
        for (int index = 1; index < 8; ++index)
        {
            WeaponType type = (WeaponType) index;
            if (type == WeaponType.BLADE_STAB) continue;

            var value = Ingame.inst.player.GetFamiliarity(type);
            // A value equal to the current max does not replace it, so a tie keeps the earlier
            // type first. If no value exceeds zero, firstWeapon keeps whatever value it already
            // held.
            if (max < value)
            {
                second = max;
                secondWeapon = firstWeapon;

                max = value;
                firstWeapon = type;
            }
            else if (second < value)
            {
                second = value;
                secondWeapon = type;
            }
        }

        // A runner-up below 81 is dropped, so in the example above GUN at 70 would not be offered.
        if (second < 81)
        {
            secondWeapon = WeaponType.NONE;
        }

        SetRecommendUI(selecter, firstWeapon, max, LocalizationDB.Dynamic("{0} 숙련도 [dd5817]{1} 최선의 선택![-]"));
        if (secondWeapon != WeaponType.NONE)
        {
            SetRecommendUI(secondSelecter, secondWeapon, second, LocalizationDB.Dynamic("{0} 숙련도 [cc9e00]{1} 나쁘지 않아요.[-]"));
        }
        else
        {
            secondSelecter.SetActive(false);
            // With only one card, the first card moves 105 units right. The no-weapon card is then
            // placed 210 units right of the first card's new position.
            selecter.transform.localPosition = new Vector3(selecter.transform.localPosition.x + 105f, selecter.transform.localPosition.y, selecter.transform.localPosition.z);
            selecterNon.transform.localPosition = new Vector3(selecter.transform.localPosition.x + 170f + 40.0f, selecter.transform.localPosition.y, selecter.transform.localPosition.z);
        }
    }

    protected override void OnClosed()
    {
        // Closing without a pick sends NONE. If a choice was already made, isOpen is false and
        // nothing more is sent.
        OnClickNon();
    }
}
