/*
 * Holds crafting-navigator data: a recipe's target and its material tree items, plus per-material
 * records of the fields where each item drops and whether each field is restricted. Tree items
 * sort themselves for display. They also turn their field dictionary into one comma-separated,
 * colour-marked line of field names, with the player's current field in bold.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BlackSurvival.Model;

public class NavigatorTreeRecipe
{
    public int targetItem;
    public int targetHavingCount;

    public bool isPickableTarget;
    public bool isStackableTarget;

    public List<NaviTreeItem> materials;
}

public class NavigatorMaterial
{
    public NavigatorMaterialData data;
    public bool isNecessary = true;
    public bool isHaveItem;
    public bool isListUp;
    public bool isMakable;
    public Dictionary<int, FieldStatus> fields;

    public bool IsDropable()
    {
        if(fields != null && fields.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// This counts as a random drop only when no field lists the item and IsExsitMaterial reports
    /// no materials, so it can neither be found on the map nor traced further down the tree.
    /// </summary>
    public bool IsRandomDrop()
    {
        if(!IsDropable() && !data.item.IsExsitMaterial())
        {
            return true;
        }
        return false;
    }
}
public class NavigatorMaterialData
{
    public ItemData targetItem;//취득하려는 최종 아이템
    public ItemData item;
    public int TreeGrade;
    public bool isLeft;
}

public class NaviTreeItem : IComparable<NaviTreeItem>
{ 
    //나무를 타고 올라갈 때만 적용됨. 가장 위의 레시피라면 itemdata와 동일.
    public int highTreeItemCode;
    public int highTreeTreegrade;
    public ItemData item; //아이템
    public int treeGrade;
    public bool isHaveItem; //아이템 보유 여부
    public bool isAddedTree;

    public Dictionary<int, FieldStatus> fields;

    public bool IsDropable()
    {
        if(fields != null && fields.Count > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Grade 0 is treated as the target item itself.
    /// </summary>
    public bool IsTargetItem()
    {
        return treeGrade == 0;
    }

    public bool IsRandomDrop()
    {
        if(!IsDropable() && !item.IsExsitMaterial())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Higher tree grades sort first. Within a grade, owned items come before unowned ones, then
    /// higher item codes come first. For example, grade 2 precedes grade 1, and owned code 5
    /// precedes unowned code 9.
    /// </summary>
    public int CompareTo(NaviTreeItem a)
    {
        if(treeGrade == a.treeGrade)
        {
            if(isHaveItem == a.isHaveItem)
            {
                if(item.code > a.item.code)
                {
                    return -1;
                }
                if(item.code < a.item.code)
                {
                    return 1;
                }
                return 0;
            }
            if(isHaveItem)
            {
                return -1;
            }
            return 1;
        }
        if(treeGrade > a.treeGrade)
        {
            return -1;
        }
        return 1;
    }

    public string GetFieldDesc()
    {
        if(IsRandomDrop())
        {
            return string.Format("[FB0BFFFF]{0}[-]", LocalizationDB.Dynamic("발견 위치 불명"));
        }
        StringBuilder dstring = new StringBuilder();
        if(fields != null)
        {
            int totalCount = fields.Count;
            int order = 0;
            foreach(KeyValuePair<int, FieldStatus> s in fields)
            {
                order++;
                string fieldName = string.Empty;
                // Fields about to close and fields already closed each get their own colour tag,
                // while open fields keep the plain name.
                if(s.Value == FieldStatus.PreBan)
                {
                    fieldName = string.Format("[F08B2F]{0}[-]", GameDB.fieldType.Find(s.Key).NaviName);
                }
                else if(s.Value == FieldStatus.Ban)
                {
                    fieldName = string.Format("[6E6765FF]{0}[-]", GameDB.fieldType.Find(s.Key).NaviName);
                }
                else fieldName = GameDB.fieldType.Find(s.Key).NaviName;

                // Bold marks the field the player is currently standing in.
                if(Ingame.inst.player.currentFieldType == s.Key)
                    fieldName = string.Format("[b]{0}[/b]", fieldName);

                dstring.Append(fieldName);
                // The order count skips the separator after the last entry, so three fields give
                // A, B, C.
                if(order != totalCount)
                {
                    dstring.Append(", ");
                }
            }
        }
        else if(!item.IsExsitMaterial())
        {
            dstring.Append(string.Format("[B83720]{0}[-]", LocalizationDB.Dynamic("구할 수 없음")));
        }
        return dstring.ToString();
    }
}
