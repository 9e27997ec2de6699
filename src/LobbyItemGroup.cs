/*
 * Holds a horizontal row of LobbyItem cards. Awake collects the child cards, instantiates the
 * LobbyItemCard prefab until itemCount exist, hides them all and then positions them. Callers
 * fetch the cards with GetItems and size the scroll content with GetSize.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LobbyItemGroup : MonoBehaviour
{
    List<LobbyItem> items = new List<LobbyItem>();

    public int itemCount = 5;
    public int margin = 10;

    /// <summary>
    /// 아이템그룹의 초기화
    /// 입력된 아이템 갯수만큼 만들며 자식으로 할당하여 초기화
    /// 관련된 로직은 Init에 작성한다.
    /// </summary>
    protected void Awake()
    {
        Init();
        Reposition();
    }

    /// <summary>
    /// Inactive children are included; itemCount is overwritten with the final count, which can
    /// exceed the configured value when extra children already exist.
    /// </summary>
    private void Init()
    {
        items.Clear();
        items.AddRange(transform.GetComponentsInChildren<LobbyItem>(true));

        while (items.Count < itemCount)
        {
            var item = GameObject.Instantiate(Resources.Load<GameObject>("PoolPrefab/LobbyPrefab/LobbyItemCard"));
            item.transform.parent = transform;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = new Vector3(0, 0, 0);
            items.Add(item.GetComponent<LobbyItem>());
        }
        itemCount = items.Count;

        items.ForEach(x => x.gameObject.SetActive(false));
    }

    /// <summary>
    /// The center x of card i is (width + margin) * i + width / 2 + margin, so the first card's
    /// left edge sits one margin from the origin; width 220 and margin 10 give 120, 350, 580.
    /// </summary>
    public void Reposition()
    {
        if (items.Count < itemCount) Init();

        if (items.Count > 0)
        {
            int xx = items[0].GetComponent<UIWidget>().width / 2 + margin;
            for (int i = 0; i < items.Count; i++)
            {
                //위치
                items[i].transform.localPosition = new Vector3((items[i].GetComponent<UIWidget>().width + margin) * i + xx, 0, 0);
                if (i >= itemCount)
                {
                    items[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public LobbyItem[] GetItems()
    {
        return items.ToArray();
    }

    public void ResetAll()
    {
        foreach (var item in items)
        {
            item.gameObject.SetActive(false);
        }
    }

    /*
     *  getter
     * 
     * */
    public int Count { get { return items.Count; } }


	/// <summary>
	/// Expects a non-empty list; 5 cards of width 220 with margin 10 return a width of 1100 + 60 =
	/// 1160, the last card's right edge plus one margin.
	/// </summary>
	public Vector2 GetSize()
	{
        LobbyItem item = items[items.Count-1];
        return new Vector2((item.GetComponent<UIWidget>().width * items.Count) + (margin * (items.Count + 1)), item.GetComponent<UIWidget>().height);
	}

    protected void OnDisable()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
    }
}
