/*
 * Keeps a horizontal row of LobbyGoodsCard children, topping it up from a prefab until it holds at
 * least itemCount cards, and lays the cards out left to right at a fixed spacing. Awake fills and
 * positions the row with every card hidden. Callers take the cards from GetItems and fill them,
 * and each card shows itself again through its own Reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyGoodsCardGroup : MonoBehaviour
{
    private List<LobbyGoodsCard> items = new List<LobbyGoodsCard>();

    private static Action<LobbyGoodsCard> cct;

    public int itemCount = 5;

    public int margin = 10;

    protected void Awake()
    {
        Init();
        Reposition();
    }

    /// <summary>
    /// Existing children, inactive ones included, count first, and only the shortfall is
    /// instantiated. itemCount is then set to the real count, so a group that has more children
    /// than itemCount keeps all of them.
    /// </summary>
    private void Init()
    {
        items.Clear();
        items.AddRange(base.transform.GetComponentsInChildren<LobbyGoodsCard>(true));
        while (items.Count < itemCount)
        {
            GameObject cardObject = UnityEngine.Object.Instantiate(Resources.Load("PoolPrefab/LobbyPrefab/LobbyGoodsCard")) as GameObject;
            cardObject.transform.parent = base.transform;
            cardObject.transform.localScale = Vector3.one;
            cardObject.transform.localPosition = new Vector3(0f, 0f, 0f);
            items.Add(cardObject.GetComponent<LobbyGoodsCard>());
        }

        itemCount = items.Count;
        items.ForEach(delegate(LobbyGoodsCard x)
        {
            x.gameObject.SetActive(false);
        });
    }

    public void Reposition()
    {
        if (items.Count < itemCount)
        {
            Init();
        }

        if (items.Count > 0)
        {
            // Only the first card's bounds are used, so all cards are spaced as if they had its
            // width. Worked example: a card 220 wide with a margin of 10 gives halfWidth 110, so
            // card i's center is at 230*i + 120, which is 120, 350, 580 and so on. The first
            // card's left edge sits one margin from the origin.
            int halfWidth = Mathf.RoundToInt(NGUIMath.CalculateRelativeWidgetBounds(items[0].transform).extents.x);
            int offset = halfWidth + margin;
            for (int i = 0; i < items.Count; i++)
            {
                items[i].transform.localPosition = new Vector3((halfWidth * 2 + margin) * i + offset, 0f, 0f);
                if (i >= itemCount)
                {
                    items[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public LobbyGoodsCard[] GetItems()
    {
        return items.ToArray();
    }

    /// <summary>
    /// Re-runs the layout first, then hides every card until it is filled again.
    /// </summary>
    public void ResetAll()
    {
        Reposition();
        foreach (LobbyGoodsCard item in items)
        {
            item.gameObject.SetActive(false);
        }
    }

    public int Count
    {
        get
        {
            return items.Count;
        }
    }

    /// <summary>
    /// Hides the cards so that re-enabling the group does not show stale content.
    /// </summary>
    protected void OnDisable()
    {
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(false);
        }
    }
}
