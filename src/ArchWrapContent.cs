/*
 * Displays an arbitrary IList through a small pool of recycled child objects inside an NGUI scroll
 * view. OnEnable sizes the pool from the panel's clip region, reusing existing children and
 * instantiating the prefab for the rest. SetItemList activates as many objects as there are items,
 * sets the wrap index range, and repositions everything. UpdateItem then maps each child's
 * position to a list index and passes the item to onUpdateItem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArchWrapContent : UIWrapContent
{
    public delegate void UpdateItemFunc(Transform trans, object item);

    public GameObject prefab;
    public UpdateItemFunc onUpdateItem;

    private List<GameObject> objList = new List<GameObject>();
    private IList list;
    private UIScrollView scrollView;

    protected void OnEnable()
    {
        this.Init();
    }

    private void Init()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(this.gameObject);
        this.scrollView = NGUITools.FindInParents<UIScrollView>(this.gameObject);

        if (panel == null)
        {
            ArchLogger.Error ("[ArchWrapContent] WrapContent must be child of UIPanel");
            return;
        }

        if (this.scrollView == null)
        {
            ArchLogger.Error ("[ArchWrapContent] WrapContent must be child of UIScrollView");
            return;
        }

        float scrollSize = this.scrollView.movement == UIScrollView.Movement.Vertical ? panel.baseClipRegion.w : panel.baseClipRegion.z;
        // Example: a clip height of 500 with itemSize 100 gives Ceil(5) + 1 = 6 objects. Existing
        // children count toward this total.
        int maxCount = (int)Mathf.Ceil(scrollSize / this.itemSize) + 1;

        // 기존 생성항목 추가
        this.objList.Clear();
        for(int i=0; i<this.transform.childCount; i++)
        {
            this.objList.Add(this.transform.GetChild(i).gameObject);
        }
        // Numbering continues after the existing children, so prefab "Row" under 2 children
        // produces "Row_02" first.
        int index = this.objList.Count;
        // 랜더링에 사용될 아이템 생성
		while (this.prefab != null && this.objList.Count < maxCount)
		{
			GameObject go = (GameObject)GameObject.Instantiate(this.prefab);
			go.transform.parent = this.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(0f, 0f, 0f);
            go.name = string.Format("{0}_{1}", this.prefab.name, (index++).ToString().PadLeft(2,'0'));
            this.objList.Add(go);
		}
    }

    private void Reset()
    {
        // mFirstTime is raised only around the sort and wrap, then cleared again before the
        // children and scroll position are reset.
        this.mFirstTime = true;
        this.SortAlphabetically();
        this.WrapContent();
        this.mFirstTime = false;

        if (this.scrollView != null)
        {
            this.ResetChildPositions();
            this.scrollView.ResetPosition();
        }
    }

    private void SetRealItemCount(int realitemCount)
    {
        // Every object is hidden first and then the first realitemCount are shown; with 3 items
        // and 6 objects, 3 stay hidden.
        this.objList.ForEach(x => { x.SetActive(false); });
        for (int i = 0; i < this.objList.Count && i < realitemCount; i++)
        {
            objList[i].SetActive(true);
        }

        this.cullContent = false;
        this.maxIndex = 0;
        // Vertical lists grow downward, so 10 items give minIndex -9 and maxIndex 0. Horizontal
        // lists get 0 to 9.
        if (this.scrollView.movement == UIScrollView.Movement.Vertical)
            this.minIndex = -(realitemCount - 1);
        else
        {
            this.minIndex = 0;
            this.maxIndex = (realitemCount - 1);
        }

        this.Reset();
    }

    public void SetItemList (IList list)
    {
        if (this.onUpdateItem == null)
        {
            ArchLogger.Error("onUpdateItem이 정의되지 않았습니다.");
            return;
        }

        this.list = list;
        this.SetRealItemCount (list.Count);

        // When the pool covers every item no wrapping is needed, so the component is disabled and
        // scrolling is kept inside the panel.
        if (this.objList.Count >= list.Count)
        {
            this.scrollView.restrictWithinPanel = true;
            this.enabled = false;
        }
        else
        {
            this.enabled = true;
        }
    }

    /// <summary>
    /// The list index comes from the item's position, not the index argument: vertical y = -300
    /// with itemSize 100 gives index 3. Indexes outside the list are skipped.
    /// </summary>
    protected override void UpdateItem(Transform item, int index)
    {
        // item의 위치로 리스트의 index를 결정함.
        int index_ = 
            this.scrollView.movement == UIScrollView.Movement.Vertical ?
            -Mathf.RoundToInt (item.localPosition.y / this.itemSize) :
            Mathf.RoundToInt (item.localPosition.x / this.itemSize);

        // 리스트 범위를 벗어난 index는 무시한다.
        if (this.onUpdateItem != null && list != null && index_ >= 0 && list.Count > index_)
        {
            this.onUpdateItem(item, this.list[index_]);
        }
    }
}
