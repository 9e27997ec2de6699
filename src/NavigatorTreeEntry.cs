/*
 * One row of the material tree. It holds a tree item, shows its name with status text and an icon,
 * and can own two sub-entries that it reparents under itself. The owning list calls Clear, then
 * InitTreeItem, then AddMaterialEntries, then UpdateStatus. UpdateStatus chooses the label and
 * icon state, then places the two sub-entries below this row using their recursive total heights.
 * The used flag lets the list skip sub-entries already claimed by another parent.
 */
using UnityEngine;

public class NavigatorTreeEntry : MonoBehaviour
{
    public UILabel desc;

    public UISprite icon;

    public GameObject iconBg;

    public NavigatorTreeEntry materialEntry1;

    public NavigatorTreeEntry materialEntry2;

    private NaviTreeItem treeItem;

    private float baseWidth;

    private float baseHeight;

    /// <summary>
    /// Backs IsUsedMateiral; Clear resets it to false for each rebuild.
    /// </summary>
    private bool isDirty;

    public bool IsUsedMateiral
    {
        get { return isDirty; }
        set { isDirty = value; }
    }

    private void Awake()
    {

    }


    /// <summary>
    /// 클리어.
    /// </summary>
    /// <param name="originParent"></param>
    public void Clear(GameObject originParent)
    {
        // Returning to originParent with identity local transform and its layer undoes any nesting
        // under a former parent entry.
        InitChild(originParent);
        treeItem = null;
        materialEntry1 = null;
        materialEntry2 = null;
        isDirty = false;
    }


    /// <summary>
    /// 위젯 넓이 조회.
    /// </summary>
    /// <returns></returns>
    public int GetDescWidth()
    {
        return desc.width;
    }

    /// <summary>
    /// NaviTreeItem 조회.
    /// </summary>
    /// <returns></returns>
    public NaviTreeItem GetTreeItem()
    {
        return treeItem;
    }

    /// <summary>
    /// 하위재료를 포함한 전체의 높이 를 조회. 
    /// </summary>
    /// <returns></returns>
    public float GetTotalHeight()
    {
        // The result is this row's base height plus both subtrees, recursively, so a 20-high row
        // with two leaf sub-entries gives 60. A target row's base height is zeroed in
        // UpdatePosition, so afterwards the target adds nothing.
        float result = baseHeight;
        if (materialEntry1 != null)
        {
            result += materialEntry1.GetTotalHeight();
        }

        if (materialEntry2 != null)
        {
            result += materialEntry2.GetTotalHeight();
        }

        return result;
    }

    public Transform GetTransform()
    {
        return transform;
    }


    /// <summary>
    /// 제작가능 여부 반환.
    /// </summary>
    /// <returns></returns>
    private bool IsMakeable()
    {
        // A row is makeable only when both sub-entries exist and the items of both are held.
        if (IsExistMaterial())
        {
            if (materialEntry1.treeItem.isHaveItem
                && materialEntry2.treeItem.isHaveItem)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 재료 존재여부.
    /// </summary>
    /// <returns></returns>
    private bool IsExistMaterial()
    {
        if (materialEntry1 != null && materialEntry2 != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 트리아이템 초기화.
    /// </summary>
    /// <param name="treeItem"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void InitTreeItem(NaviTreeItem treeItem, int width, int height)
    {
        this.treeItem = treeItem;
        this.baseWidth = width;
        this.baseHeight = height;
    }

    /// <summary>
    /// 추가 업데이트.
    /// </summary>
    /// <param name="isPickableTarget"></param>
    /// <param name="isTargetItem"></param>
    public void UpdateStatus(bool isPickableTarget, bool isTargetItem)
    {
        // Rows with sub-entries show makeable status. Leaf rows show held or not held, and field
        // text is left out only for held items when the target is not pickable.
        if (IsExistMaterial())
        {
            SetMakeable(IsMakeable(), treeItem.item.GetItemName(),treeItem.GetFieldDesc());
        }
        else
        {
            if (treeItem.isHaveItem)
            {
                if (isPickableTarget)
                {
                    // 습득 가능한 타겟이면 필드 보여주자.
                    SetHave(treeItem.item.GetItemName(), treeItem.GetFieldDesc());
                }
                else {
                    // 습득 가능하지 않으면 필드 빼고 보여주자
                    SetHave(treeItem.item.GetItemName(), null);
                }
            }
            else
            {
                SetNoneHave(treeItem.item.GetItemName(),treeItem.GetFieldDesc());
            }
        }

        // For a non-pickable target the icon background, icon and label are hidden. Otherwise the
        // background and label are shown, while the icon keeps the state set above.
        if (!isPickableTarget && isTargetItem)
        {
            // 타겟 자체가 습득 불가능하면 타겟 자체는 표시 되지 않게.
            iconBg.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
            desc.gameObject.SetActive(false);
        }
        else
        {
            iconBg.gameObject.SetActive(true);
            desc.gameObject.SetActive(true);
        }

        UpdatePosition(isTargetItem);
    }


    /// <summary>
    /// 하위항목 추가.
    /// </summary>
    /// <param name="materialEntry1"></param>
    /// <param name="materialEntry2"></param>
    public void AddMaterialEntries(NavigatorTreeEntry materialEntry1, NavigatorTreeEntry materialEntry2)
    {
        this.materialEntry1 = materialEntry1;
        this.materialEntry2 = materialEntry2;

        // Links are stored even when one is null; in that case nothing is reparented and
        // IsExistMaterial stays false.
        if (materialEntry1 == null || materialEntry2 == null)
        {
            return;
        }

        MoveChild(materialEntry1.gameObject);
        MoveChild(materialEntry2.gameObject);
    }


    /// <summary>
    /// 자식 노드 강등시커서 트랜스폼 조정.
    /// </summary>
    /// <param name="parent"></param>
    private void InitChild(GameObject parent)
    {
        if (parent != null && gameObject != null)
        {
            Transform thisTransform = this.transform;
            thisTransform.parent = parent.transform;

            thisTransform.localPosition = Vector3.zero;
            thisTransform.localRotation = Quaternion.identity;
            thisTransform.localScale = Vector3.one;

            gameObject.layer = parent.layer;
        }
    }

    /// <summary>
    /// 자식 노드를 다른 곳으로 옮길시 계층 조정.
    /// </summary>
    /// <param name="go"></param>
    private void MoveChild(GameObject go)
    {
        // The sub-entry moves under this row with identity local transform, so positions set on it
        // later are relative to this row.
        if (go != null && this.gameObject != null)
        {
            Transform thisTransform = go.transform;
            thisTransform.parent = this.transform;

            thisTransform.localPosition = Vector3.zero;
            thisTransform.localRotation = Quaternion.identity;
            thisTransform.localScale = Vector3.one;

            go.layer = this.gameObject.layer;
        }
    }

    /// <summary>
    /// 액션: 제작가능.
    /// </summary>
    private void SetMakeable(bool isMakeable, string itemName, string fields)
    {
        if (isMakeable)
        {
            icon.gameObject.SetActive(true);
            // A held material is tinted with a fixed color, separate from the white used for held
            // leaf rows.
            icon.color = new Color32(0x33, 0xff, 0x00, 0xff);
            desc.text = string.Format("{0} {1}", itemName, LocalizationDB.Dynamic("제작 가능"));
        }
        else
        {
            icon.gameObject.SetActive(false);
            // Without field text only the item name is shown; otherwise the name and fields are
            // joined with a colon.
            if (string.IsNullOrEmpty(fields))
            {
                desc.text = itemName;
            }
            else {
                desc.text = string.Format("{0} : {1}", itemName, fields);
            }
        }
    }

    /// <summary>
    /// 액션:보유.
    /// </summary>
    private void SetHave(string itemName,string fields)
    {
        icon.gameObject.SetActive(true);
        icon.color = new Color32(0xff, 0xff, 0xff, 0xff);
        if (string.IsNullOrEmpty(fields))
        {
            desc.text = itemName;
        }
        else {
            desc.text = string.Format("{0} : {1}",itemName,fields);
        }
    }

    /// <summary>
    /// 액션: 미보유.
    /// </summary>
    private void SetNoneHave(string itemName,string fields)
    {
        icon.gameObject.SetActive(false);
        // Unlike SetHave, the field text is always appended after a colon, even when it is empty.
        desc.text = string.Format("{0} : {1}",itemName,fields);
    }

    /// <summary>
    /// 포지션 설정.
    /// </summary>
    /// <param name="position"></param>
    public void SetPosition(Vector2 position)
    {
        gameObject.transform.localPosition = position;
    }

    /// <summary>
    /// 포지션 업데이트.
    /// </summary>
    /// <param name="isTargetItem"></param>
    private void UpdatePosition(bool isTargetItem)
    {
        // Both sub-entries are required. The first sits one base row down and indented by the base
        // width, and the second sits below the first's whole subtree. With base 15x20 and a first
        // subtree 40 high, they land at (15,-20) and (15,-60).
        if (materialEntry1 == null || materialEntry2 == null)
        {
            return;
        }

        if (isTargetItem)
        {
            // For the target row the base size is zeroed, so its first sub-entry starts at the
            // row's own origin and the row adds no height to totals.
            baseWidth = 0f;
            baseHeight = 0f;
        }

        materialEntry1.SetPosition(new Vector2(baseWidth, -baseHeight));
        materialEntry2.SetPosition(new Vector2(baseWidth, -baseHeight - materialEntry1.GetTotalHeight()));
    }
}
