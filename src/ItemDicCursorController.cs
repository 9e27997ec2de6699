/*
 * Builds the cursor navigation graph for the search area of the item-making panel, made of nodes
 * bound to children of SearchParent. One category node groups four tab nodes, and each tab is
 * paired with its own array of check-box collider nodes. A page node wraps twelve search-result
 * slots together with the panel's previous-page and next-page members. The category node and the
 * page node are linked vertically, and an entry node on the panel root leads into the category
 * node. GetDefaultNode returns that entry node, which reaches the rest of the graph only through
 * the links InitNodes adds.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemDicCursorController : BaseCursorController
{
    /// <summary>
    /// This is a field initializer, so it runs when the controller is constructed.
    /// Ingame_Panel&lt;Ingame_MakeItem&gt;.inst must already be set at that point, while the other
    /// nodes are bound only when InitNodes runs.
    /// </summary>
    private CursorNode defaultNode = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform);

    protected override void InitNodes()
    {
        // The tabs and check boxes are attached to this node through AddCategory rather than
        // LinkNode.
        CategoryCursorNode category = new CategoryCursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent"));

        CursorNode bigTypeWeapon = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/BigType_01"));
        CursorNode bigTypeArmor = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/BigType_02"));
        CursorNode bigTypeFoodMaterial = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/BigType_03"));
        CursorNode bigTypeEtc = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/BigType_04"));

        // Each check node binds the Collider child of its check box. AddCategory receives them in
        // the order of the array, not in suffix order: Check_Weapon_01 comes first, then 06, 04,
        // 08, 05, 02, 07 and 12. Reorder the array to change that sequence.
        CursorNode bigTypeWeaponOne = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Weapon/Check_Weapon_01/Collider"));
        CursorNode bigTypeWeaponTwo = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Weapon/Check_Weapon_06/Collider"));
        CursorNode bigTypeWeaponThree = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Weapon/Check_Weapon_04/Collider"));
        CursorNode bigTypeWeaponFour = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Weapon/Check_Weapon_08/Collider"));
        CursorNode bigTypeWeaponFive = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Weapon/Check_Weapon_05/Collider"));
        CursorNode bigTypeWeaponSix = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Weapon/Check_Weapon_02/Collider"));
        CursorNode bigTypeWeaponSeven = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Weapon/Check_Weapon_07/Collider"));
        CursorNode bigTypeWeaponEight = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Weapon/Check_Weapon_12/Collider"));

        // Pairs the first tab node with its eight check nodes. The other three tabs are paired the
        // same way below, with five, two and three check nodes.
        category.AddCategory(bigTypeWeapon, new CursorNode[] { bigTypeWeaponOne, bigTypeWeaponTwo, bigTypeWeaponThree, bigTypeWeaponFour, bigTypeWeaponFive,
        bigTypeWeaponSix,bigTypeWeaponSeven,bigTypeWeaponEight});

        CursorNode bigTypeArmorOne = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Armor/Check_Armor_02/Collider"));
        CursorNode bigTypeArmorTwo = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Armor/Check_Armor_03/Collider"));
        CursorNode bigTypeArmorThree = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Armor/Check_Armor_01/Collider"));
        CursorNode bigTypeArmorFour = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Armor/Check_Armor_04/Collider"));
        CursorNode bigTypeArmorFive = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Armor/Check_Armor_05/Collider"));

        category.AddCategory(bigTypeArmor, new CursorNode[] { bigTypeArmorOne, bigTypeArmorTwo, bigTypeArmorThree, bigTypeArmorFour, bigTypeArmorFive});



        CursorNode bigTypeFoodMaterialOne = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Food/Check_Food_06/Collider"));
        CursorNode bigTypeFoodMaterialTwo = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Food/Check_Food_07/Collider"));

        category.AddCategory(bigTypeFoodMaterial, new CursorNode[] { bigTypeFoodMaterialOne, bigTypeFoodMaterialTwo });

        CursorNode bigTypeEtcOne = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Miscellany/Check_Miscellany_09/Collider"));
        CursorNode bigTypeEtcTow = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Miscellany/Check_Miscellany_14/Collider"));
        CursorNode bigTypeEtcThree = new CursorNode(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/Check_Miscellany/Check_Miscellany_13/Collider"));

        category.AddCategory(bigTypeEtc, new CursorNode[] { bigTypeEtcOne, bigTypeEtcTow, bigTypeEtcThree });

        // Registered under the exact key "category", so any lookup by that key must match this
        // spelling.
        SetTag("category", category);

        // Holds twelve slot transforms, SearchItem_01 to SearchItem_12, added in numeric order,
        // and the page node receives the list in that order.
        List<Transform> items = new List<Transform>();

        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_01"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_02"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_03"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_04"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_05"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_06"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_07"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_08"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_09"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_10"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_11"));
        items.Add(Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind("SearchParent/SearchList/Grid/SearchItem_12"));

        // Bound to the panel root rather than to a single slot. The panel's SearchBeforePage and
        // SearchNextPage members are passed in alongside the slots.
        PageCursorNode pageCursorNode = new PageCursorNode(
            Ingame_Panel<Ingame_MakeItem>.inst.transform,
            items,
            Ingame_Panel<Ingame_MakeItem>.inst.SearchBeforePage,
            Ingame_Panel<Ingame_MakeItem>.inst.SearchNextPage);

        // Up from the results goes to the category node, and down from the category node returns
        // to the results. The default node sends both down and right into the category node. No
        // node links back to the default node, so it serves only as an entry point.
        pageCursorNode.LinkNode(CursorMover.UP, category);
        category.LinkNode(CursorMover.DOWN, pageCursorNode);
        defaultNode.LinkNode(CursorMover.DOWN, category);
        defaultNode.LinkNode(CursorMover.RIGHT, category);
    }

    protected override CursorNode GetDefaultNode()
    {
        return defaultNode;
    }
}
