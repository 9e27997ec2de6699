/*
 * Lets the player pick a starting weapon type from a fixed table of seven item codes. On open it
 * fills the view slots with every type except the current one, highest sortingOrder first. Types
 * whose familiarity is 49 or less are greyed out. A click sends a change request over the socket,
 * unless the item is already owned or equipped. On close it clears the slots and shows a tooltip
 * that names the equipped weapon and recommends the top-familiarity type. Clicking that tooltip
 * reopens this popup.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class PanelStartWeapon : Ingame_Panel<PanelStartWeapon>
{
    public List<StartWeaponView> weaponItemViews;

    private List<StartWeapon> weapons;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        weapons = new List<StartWeapon>();
        // sortingOrder sets the slot order; StartWeapon.CompareTo sorts it descending.
        weapons.Add(new StartWeapon { itemCode = 11000, weaponType = WeaponType.PUNCH, sortingOrder = 1 });
        weapons.Add(new StartWeapon { itemCode = 12000, weaponType = WeaponType.BLUNT, sortingOrder = 2 });
        weapons.Add(new StartWeapon { itemCode = 13000, weaponType = WeaponType.BLADE, sortingOrder = 3 });
        weapons.Add(new StartWeapon { itemCode = 14000, weaponType = WeaponType.STAB, sortingOrder = 4 });
        weapons.Add(new StartWeapon { itemCode = 16000, weaponType = WeaponType.THROW, sortingOrder = 5 });
        weapons.Add(new StartWeapon { itemCode = 18000, weaponType = WeaponType.GUN, sortingOrder = 6 });
        weapons.Add(new StartWeapon { itemCode = 17000, weaponType = WeaponType.BOW, sortingOrder = 7 });
    }

    protected override void OnOpen()
    {
        MonoBehaviourInstance<IngameUIManager>.inst.HideTooltip();
        SortWeapons(Ingame.inst.player.GetEquipFamiliarity());
    }

    protected override void OnClose()
    {
        Clear();
        ShowToolTip(Ingame.inst.player.GetEquipedFieldItem(ItemType.WEAPON), Ingame.inst.player.fieldCharacter.GetTopFamiliarityType());
    }

    private void SortWeapons(WeaponType current_weapon)
    {
        List<StartWeapon> list = new List<StartWeapon>();
        for (int i = 0; i < weapons.Count; i++)
        {
            if (weapons[i].weaponType == current_weapon)
            {
                // Skipping the current type means at most six of the seven entries can appear.
                continue;
            }
            list.Add(weapons[i]);
        }
        list.Sort((StartWeapon a, StartWeapon b) => a.CompareTo(b));
        // The views are sorted by their own comparison, so slot j is a fixed position that
        // receives list[j].
        weaponItemViews.Sort((StartWeaponView a, StartWeaponView b) => a.CompareTo(b));
        Clear();
        // Slots beyond the list stay cleared, and weapons beyond the slot count are not shown.
        // Example: with BLADE current, six entries remain in the order BOW, GUN, THROW, STAB,
        // BLUNT, PUNCH, and with four views only the first four are filled.
        int shownCount = Math.Min(weaponItemViews.Count, list.Count);
        for (int j = 0; j < shownCount; j++)
        {
            var weapon = list[j];
            weaponItemViews[j].SetItem(weapon.itemCode, GameDB.item.GetItemName(weapon.itemCode), GameDB.item.GetIconTexture(weapon.itemCode));
            // A familiarity of exactly 49 still greys the entry; 49.5 does not.
            weaponItemViews[j].SetGrayScale(Ingame.inst.player.GetFamiliarity(weapon.weaponType) <= 49f);
        }
    }

    private void Clear()
    {
        for (int i = 0; i < weaponItemViews.Count; i++)
        {
            // Only views that hold content are reset.
            if (weaponItemViews[i].IsDirty())
            {
                weaponItemViews[i].Clear();
            }
        }
    }

    public void OnClickStartWeapon(StartWeaponView view)
    {
        if (view == null)
        {
            ArchLogger.Error("[PanelStartWeapon.OnClickStartWeapon] view is null");
            return;
        }
        // This cast is only used by the debug log below.
        var itemCode = (Item)view.GetItemCode();
        var selectedWeapon = weapons.Find(x => x.itemCode == view.GetItemCode());

        if (selectedWeapon == null)
        {
            ArchLogger.Error("[PanelStartWeapon.OnClickStartWeapon] selectedWeapon is null");
            return;
        }

        // If the item is already held, no request is sent; the player only gets a log line and the
        // collider closes.
        if (Ingame.inst.player.inventory.HaveItem(selectedWeapon.itemCode) ||
            Ingame.inst.player.equipments.IsEquip(selectedWeapon.itemCode))
        {
            Ingame.inst.state.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("이미 시작 아이템을 지급 받았어"), null);
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
            return;
        }

        ArchLogger.DebugHighlight("[PanelStartWeapon.OnClickStartWeapon] selectedWeapon = {0}  / WeaponType = {1}", itemCode.ToString() , selectedWeapon.weaponType.ToString());

        // The sound and the close wait for the reply callback of the request.
        Ingame_Socket.Instance.ChangeStartWeapon(selectedWeapon.weaponType, () =>
        {
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.ITEM_EQUIP);
            MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close();
        });
    }

    public void ShowToolTip(FieldItem equipWeapon, WeaponType TopFamiliarity)
    {
        string text = string.Empty;
        if (equipWeapon == null)
        {
			text = Korean.ReplaceJosa(LocalizationDB.StringFormat("시작아이템 추천", TopFamiliarity.GetName()));
        }
        else
        {
			text = Korean.ReplaceJosa(LocalizationDB.StringFormat("시작아이템 지급", GameDB.item.GetItemName(equipWeapon.ItemData.code)));
            // The recommendation line is added only when the equipped weapon's type differs from
            // the top-familiarity type.
            if (equipWeapon.ItemData.weaponType != TopFamiliarity)
            {
                text += "\n";
				text += Korean.ReplaceJosa(LocalizationDB.StringFormat("시작아이템 추천", TopFamiliarity.GetName()));
            }
        }

        MonoBehaviourInstance<IngameUIManager>.inst.ShowTooltip(text, new Vector2(-286.7f, -107.9f), 60f, PanelTooltip.ArrowDirection.BOTTOM_LEFT, () =>
        {
            inst.openPopup();
        });
    }

    class StartWeapon : IComparable<StartWeapon>
    {
        public WeaponType weaponType;

        public int itemCode;

        public int sortingOrder;

        /// <summary>
        /// The comparison is reversed: a larger sortingOrder returns -1, so List.Sort puts it
        /// first, e.g. 7 before 6.
        /// </summary>
        public int CompareTo(StartWeapon a)
        {
            if (sortingOrder > a.sortingOrder)
                return -1;
            else if (sortingOrder < a.sortingOrder)
                return 1;
            else
                return 0;
        }
    }

}
