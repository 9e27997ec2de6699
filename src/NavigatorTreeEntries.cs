/*
 * Builds the material tree view for a recipe from a pool of entry objects under the scroll view.
 * UpdateMaterials sorts the materials and grows the pool to one entry per material. It resets
 * every entry, assigns materials in order, and links each entry that has materials to its two
 * sub-entries. It then positions and refreshes the entries and sizes the background and scroll
 * panel. The last recipe is kept, so UpdateCurrentMap can rebuild the same tree. Entries beyond
 * the material count are hidden, not destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class NavigatorTreeEntries : MonoBehaviour
{
    public GameObject prefabNaviMateiral;

    public UISprite background;

    public Transform startingPosition;

    public UIScrollView scrollView;

    public GameObject scrollbar;

    public UIPanel scrollPanel;

    /// <summary>
    /// The pool only grows; entries past the current material count stay inactive until a larger
    /// recipe needs them.
    /// </summary>
    private List<NavigatorTreeEntry> entrties;
    
    private NavigatorTreeRecipe latestRecipe;

    private const int minWidth = 277;

    private const int maxHeight = 300;

    private const int rightMargin = 14;

    private const int rightScrollBarWidth = 20;

    private const int bottomMargin = 7;

    private const int treeGradeFrontWidth = 15;

    private const int perHeight = 20;

    private const float panelBaseSizeY = 300;
    
    private void Awake()
    {
        entrties = new List<NavigatorTreeEntry>();
    }

    /// <summary>
    /// 재료트리 업데이트.
    /// </summary>
    /// <param name="recipe"></param>
    public void UpdateMaterials(NavigatorTreeRecipe recipe)
    {
        // The recipe is stored before the null checks, so passing null also clears the recipe that
        // UpdateCurrentMap would rebuild.
        latestRecipe = recipe;

        if (recipe == null)
        {
            ArchLogger.Error("[NavigatorTreeEntries.UpdateMaterials] recipe is null");
            return;
        }

        if (recipe.materials == null)
        {
            ArchLogger.Error("[NavigatorTreeEntries.UpdateMaterials] materials is null");
            return;
        }

        // The items' own CompareTo sets the order, and that order decides which pooled entry each
        // material lands in.
        recipe.materials.Sort((a,b)=> { return a.CompareTo(b); });

        int length = 0;

        // Only the shortfall is instantiated: 5 materials with 3 pooled entries add 2, and with
        // fewer materials than entries nothing is added.
        if (recipe.materials.Count > entrties.Count)
        {
            length = recipe.materials.Count - entrties.Count;
        }

        for (int i = 0; i < length; i++)
        {
            GameObject result = NGUITools.AddChild(scrollView.gameObject, prefabNaviMateiral);

            // A failed AddChild adds nothing, so the pool can end up shorter than the material
            // list.
            if (result != null)
            {
                var entry = result.GetComponent<NavigatorTreeEntry>();

                entrties.Add(entry);
            }
        }

        for (int i = 0; i < entrties.Count; i++)
        {
            var entry = entrties[i];

            // Clear puts each entry back under the scroll view and drops its item, links and used
            // flag, undoing nesting from the previous build before new links are made.
            entry.Clear(scrollView.gameObject);

            if (recipe.materials.Count > i)
            {
                entry.gameObject.SetActive(true);

                entry.InitTreeItem(recipe.materials[i], treeGradeFrontWidth, perHeight);
            }
            else
            {
                entry.gameObject.SetActive(false);
            }
        }

        // Linking runs only after every entry has its item, because GetMaterials searches across
        // all entries.
        for (int i = 0; i < entrties.Count; i++)
        {
            var entry = entrties[i];

            if (entry.GetTreeItem() != null)
            {
                if (entry.GetTreeItem().item.IsExsitMaterial())
                {
                    var materials = GetMaterials(entry, entrties);

                    // Links are made only when exactly two sub-entries match, and
                    // AddMaterialEntries also reparents them under this entry.
                    if (materials != null)
                        entry.AddMaterialEntries(materials[0], materials[1]);
                }
            }
        }

        // Status and positions are applied after all linking, because sub-entries are laid out
        // using their subtree heights.
        for (int i = 0; i < entrties.Count; i++)
        {
            var entry = entrties[i];

            if (entry.GetTreeItem() != null)
            {
                if (entry.GetTreeItem().IsTargetItem())
                {
                    // The target row goes to the starting position; linked sub-entries are placed
                    // relative to their parent during its UpdateStatus.
                    entry.SetPosition(startingPosition.localPosition);
                }

                entry.UpdateStatus(recipe.isPickableTarget, entry.GetTreeItem().IsTargetItem());
            }
        }

        SetBackgroudSize();
    }

    /// <summary> 해당 상세재료 가져오기.
    /// 
    /// </summary>
    /// <param name="targetItem"></param>
    /// <param name="materials"></param>
    /// <returns></returns>
    private List<NavigatorTreeEntry> GetMaterials(NavigatorTreeEntry targetItem, List<NavigatorTreeEntry> materials)
    {
        // Candidates are entries whose parent code and parent tree grade match the target's item
        // code and grade.
        List<NavigatorTreeEntry> low = materials.FindAll(x => x.GetTreeItem() != null && 
            x.GetTreeItem().highTreeItemCode == targetItem.GetTreeItem().item.code &&
            x.GetTreeItem().highTreeTreegrade == targetItem.GetTreeItem().treeGrade);

        // With more than two candidates, entries that repeat an item code and entries already
        // marked as used are dropped. The kept ones are marked as used, so a later target with the
        // same code and grade gets different entries.
        if (low != null && low.Count > 2)
        {
            var temp = new List<NavigatorTreeEntry>();

            foreach (var it in low)
            {
                bool nextContinue = temp.Exists(x =>
                {
                    return x.GetTreeItem().item.code == it.GetTreeItem().item.code;
                });

                if (nextContinue)
                    continue;

                if (it.IsUsedMateiral == true)
                    continue;

                it.IsUsedMateiral = true;

                temp.Add(it);
            }

            low.Clear();

            low = temp;
        }

        // Any count other than exactly two returns null, and the caller then links nothing.
        if (low == null || low.Count != 2)
        {
            /// 저정보에 해당하는 재료템이 자동으로 2개 조회됨.
            /// 상세 재료템이 2개 조회되지 않을 수 도 있음.
            return null;
        }

        return low;
    }

    /// <summary>
    /// 재료트리 갱신시 갱신 진입점.
    /// </summary>
    public void UpdateCurrentMap()
    {
        if (latestRecipe == null)
        {
            return;
        }

        if (latestRecipe.materials == null)
        {
            return;
        }

        UpdateMaterials(latestRecipe);
    }

    private void SetBackgroudSize()
    {
        int widthLength = GetLongestWidth();
        int width = 0;
        int height = 0;

        if (latestRecipe.isPickableTarget)
        {
            height += perHeight;    // 습득가능 ? 재료타겟포함하여 표시
        }
        // The height is one row per material minus one, plus a row when the target is pickable,
        // plus the bottom margin. For example, 10 materials with a pickable target give 20 + 9*20
        // + 7 = 207.
        height += (latestRecipe.materials.Count - 1) * perHeight;
        height += bottomMargin;     // bottom 은 닫기 버튼, 좀 잘라내야함.

        scrollView.verticalScrollBar.value = 0;
        // Above 300 the height is capped and the scroll bar is shown, with width reserved for it.
        // For example, 16 materials with a pickable target give 20 + 300 + 7 = 327, which is cut
        // to 300.
        if (height > maxHeight)
        {
            // 하단 잘림
            scrollbar.SetActive(true);
            scrollView.enabled = true;
            width = widthLength + rightMargin + rightScrollBarWidth;
            height = maxHeight;
        }
        else
        {
            scrollbar.SetActive(false);
            scrollView.enabled = false;
            width = widthLength + rightMargin;
        }

        // The width is never smaller than 277.
        if (width < minWidth)
        {
            width = minWidth;
        }

        background.SetDimensions(width, height);

        if (!background.gameObject.activeSelf)
        {
            background.gameObject.SetActive(true);
        }
        background.ResizeCollider();

        scrollView.gameObject.transform.localPosition = Vector3.zero;

        // The clip rect follows the background width, centered at half of it, but keeps the fixed
        // 300 height.
        scrollPanel.SetRect(background.width * 0.5f, 0, background.width, panelBaseSizeY);
    }

    private int GetLongestWidth()
    {
        int longestWidth = 0;

        for (int i = 0; i < entrties.Count; i++)
        {
            var entry = entrties[i];

            if (entry.GetTreeItem() != null)
            {
                int width = 0;

                // The indent is 15 per tree grade, and grade 0 is indented like grade 1. For
                // example, grade 2 with a 100-wide label gives 130.
                if (entry.GetTreeItem().treeGrade == 0)
                {
                    width = treeGradeFrontWidth + entry.GetDescWidth();
                }
                else
                {
                    width = (entry.GetTreeItem().treeGrade * treeGradeFrontWidth) + entry.GetDescWidth();
                }
                if (longestWidth <= width)
                {
                    longestWidth = width;
                }
            }
        }

        return longestWidth;
    }

}
