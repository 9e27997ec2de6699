/*
 * Lets the player pick a target item and shows the crafting tree needed to build it. Choosing a
 * target stores its code, refreshes the target icon and name, and rebuilds a NavigatorTreeRecipe.
 * The recipe holds the target at grade 0 followed by its materials found depth first, each tagged
 * with whether the player already has it and which fields it is placed on. The recipe goes to
 * treeListPanel and also answers IsMaterial; a targetItemCode of 0 means no target.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class Ingame_TreeNavigator : MonoBehaviourInstance<Ingame_TreeNavigator>
{
    public NavigatorTargetList targetSelectList;
    public NavigatorTreeListPanel treeListPanel;

    private UITexture targetIcon;
    private UILabel targetName;

    private int targetItemCode;
    private NavigatorTreeRecipe recipe;

    protected override void _Awake()
    {
        Transform select = transform.Bind("select");
        // The target selection list starts hidden and is shown only by OnOpenSelectPanel.
        select.gameObject.SetActive(false);
        targetSelectList = select.GetComponent<NavigatorTargetList>();
        treeListPanel = transform.Bind<NavigatorTreeListPanel>("list");
        targetIcon = transform.Bind<UITexture>("target/Tx_Icon");
        targetName = transform.Bind<UILabel>("target/Label_Name");

        UpdateTargetView();
    }

    public void OnOpenSelectPanel()
    {
        if (targetSelectList.gameObject.activeSelf)
        {
            return;
        }

        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
        targetSelectList.gameObject.SetActive(true);

        // When a target exists, the list opens with it selected and paged to it.
        if (targetItemCode != 0)
        {
            targetSelectList.SetSelectedItem(targetItemCode);
            targetSelectList.SetItemPage(targetItemCode);
        }
    }

    public bool IsOpendTargetSelectPanel()
    {
        return targetSelectList.gameObject.activeSelf;
    }

    public void CloseTargetSelectPanel()
    {
        targetSelectList.OnClckClose();
    }

    public void OnClickTarget(int itemCode)
    {
        targetItemCode = itemCode;
        targetSelectList.SetSelectedItem(itemCode);
        CloseTargetSelectPanel();

        UpdateTargetView();
        UpdateRecipe();
        treeListPanel.Open();
    }

    public void UpdateCurrentMap()
    {
        // There is nothing to rebuild until a target is chosen; otherwise the recipe is rebuilt so
        // ownership and field placement match the current state.
        if (targetItemCode == 0)
        {
            return;
        }

        UpdateRecipe();
    }

    public bool IsMaterial(int itemCode)
    {
        if (recipe == null)
        {
            return false;
        }

        // treeGrade > 0 excludes the target itself, so only items below the top of the tree count
        // as materials.
        return recipe.materials.Exists(x => x.treeGrade > 0 && x.item.code == itemCode);
    }

    private void UpdateTargetView()
    {
        ItemData target = targetItemCode == 0 ? null : GameDB.item.Find(targetItemCode);
        if (target == null)
        {
            targetIcon.mainTexture = null;
            targetName.text = LocalizationDB.Dynamic("목표 아이템을 선택하세요");
            return;
        }

        targetIcon.mainTexture = target.GetIconTexture();
        // Wraps the name in a colour tag built from the six-digit grade colour with no alpha; for
        // example, an uncommon item gives [58CA58]name[-].
        targetName.text = string.Format("[{1}]{0}[-]", target.GetItemName(), target.GetGradeColor(false));
    }

    private void UpdateRecipe()
    {
        ItemData target = GameDB.item.Find(targetItemCode);
        if (target == null)
        {
            ArchLogger.Error("[Ingame_TreeNavigator.UpdateRecipe] target item is null / {0}", targetItemCode);
            return;
        }

        recipe = new NavigatorTreeRecipe();
        recipe.targetItem = target.code;
        recipe.targetHavingCount = CountHaveItem(target.code);
        recipe.isStackableTarget = target.IsStackableItem();
        recipe.materials = new List<NaviTreeItem>();

        // The target is the root at grade 0 and uses its own code as parent; the material walk
        // starts at grade 1.
        NaviTreeItem top = CreateTreeItem(target, target.code, 0);
        recipe.isPickableTarget = top.IsDropable();
        recipe.materials.Add(top);

        AddMaterials(target, 1);

        treeListPanel.UpdateMaterials(recipe);
    }

    /// <summary>
    /// Depth first: each material is added and then expanded before its sibling, and expansion
    /// stops at items the player already has. For example, with target T made from A and B, A made
    /// from C and D, and A not owned, the list is T(0), A(1), C(2), D(2), B(1).
    /// </summary>
    private void AddMaterials(ItemData item, int treeGrade)
    {
        // Only items with both material codes set are expanded, and materials that Find cannot
        // resolve are skipped.
        if (!item.IsHighRankItem())
        {
            return;
        }

        ItemData[] materials = { item.GetMaterialData1(), item.GetMaterialData2() };
        foreach (var material in materials)
        {
            if (material == null)
            {
                continue;
            }

            NaviTreeItem treeItem = CreateTreeItem(material, item.code, treeGrade);
            recipe.materials.Add(treeItem);

            if (!treeItem.isHaveItem)
            {
                AddMaterials(material, treeGrade + 1);
            }
        }
    }

    private NaviTreeItem CreateTreeItem(ItemData item, int highItemCode, int treeGrade)
    {
        NaviTreeItem treeItem = new NaviTreeItem();
        treeItem.item = item;
        treeItem.treeGrade = treeGrade;
        treeItem.highTreeItemCode = highItemCode;
        // Set to one less than the item's own grade, so the root gets -1.
        treeItem.highTreeTreegrade = treeGrade - 1;
        treeItem.isHaveItem = Ingame_Panel<Ingame_Basic>.inst.HaveItemAll(item.code);
        treeItem.fields = Ingame.inst.game.GetPlacedFields(item);
        return treeItem;
    }

    private int CountHaveItem(int itemCode)
    {
        int count = 0;
        // Sums quantities across all stacks of the code, so stacks of 3 and 2 give 5.
        foreach (var fieldItem in Ingame.inst.player.inventory.FieldItems)
        {
            if (fieldItem.item == itemCode)
            {
                count += fieldItem.quantity;
            }
        }
        return count;
    }
}
