/*
 * Keeps the lobby's in-memory inventory as one flat list of goods keyed by goods type and
 * sub-type, and raises the event manager's inventory notification after each change. Single items
 * or batches are merged into the list by key, while Replace swaps in a new list after appending
 * default background, lantern and announce entries. The query methods read that same list.
 * GetInvenGoodsList with no argument returns the live list itself, so callers that change its
 * entries change the stored inventory.
 */
using System.Collections.Generic;
using BlackSurvival.Model;

public class InvenContext
{
    List<InvenGoods> list = new List<InvenGoods>();
    private LobbyEventManager eventManager;

    public InvenContext(LobbyEventManager eventManager)
    {
        this.eventManager = eventManager;
    }

    public void Update(InvenGoods invenGoods)
    {
        if (invenGoods == null)
        {
            return;
        }
        ArchLogger.Debug("[InvenContext.Update] {0}, {1}, {2}", invenGoods.goodsType, invenGoods.subType,
            invenGoods.amount);
        // Removing every entry with the same type and sub-type before adding keeps one entry per
        // key, so an update overwrites an entry instead of piling up copies.
        list.RemoveAll((goods) => { return goods.goodsType == invenGoods.goodsType && goods.subType == invenGoods.subType;});
        list.Add(invenGoods);

        eventManager.UpdateInven();
    }

    public void UpdateByList(List<InvenGoods> invenGoodsList)
    {
        if (invenGoodsList == null || invenGoodsList.Count == 0)
        {
            return;
        }

        // Each element goes through Update, so null elements are skipped and the inventory event
        // fires once per element rather than once per batch.
        foreach (var invenGoods in invenGoodsList)
        {
            Update(invenGoods);
        }
    }

    public void Replace(List<InvenGoods> invenGoodsList)
    {
        if (invenGoodsList == null)
        {
            return;
        }

        // Each default is activated only when the incoming list has no activated goods of its
        // type. For example, a list holding an activated BACKGROUND gets an inactive default
        // background, while an empty list ends up with just the three defaults, all activated.
        InvenGoods defaultBGoods =
            new InvenGoods(GoodsType.BACKGROUND, "BASIC", 1) { amount = 1};
        if (invenGoodsList.Exists((x) => { return x.goodsType == GoodsType.BACKGROUND && x.isActivated;}))
        {
            defaultBGoods.isActivated = false;
        }
        else // 배경이 하나도 없을 때
        {
            defaultBGoods.isActivated = true;
        }
        InvenGoods defaultLGoods =
            new InvenGoods(GoodsType.LANTERN, "DEFAULT_LANTERN", 1) { amount = 1 };
        if (invenGoodsList.Exists((x) => { return x.goodsType == GoodsType.LANTERN && x.isActivated; }))
        {
            defaultLGoods.isActivated = false;
        }
        else
        {
            defaultLGoods.isActivated = true;
        }
        InvenGoods defaultAGoods =
            new InvenGoods(GoodsType.ANNOUNCE, "TOMAS", 1) { amount=1};
        if (invenGoodsList.Exists((x) => { return x.goodsType == GoodsType.ANNOUNCE && x.isActivated; }))
        {
            defaultAGoods.isActivated = false;
        }
        else
        {
            defaultAGoods.isActivated = true;
        }

        // The defaults are appended to the caller's own list, which then becomes the stored list,
        // so the caller and this context share one list object from here on.
        invenGoodsList.Add(defaultBGoods);
        invenGoodsList.Add(defaultLGoods);
        invenGoodsList.Add(defaultAGoods);
        list = invenGoodsList;

        eventManager.UpdateInven();
    }

    public bool HasMembership(MembershipType revive)
    {
        // Membership goods are matched by comparing the sub-type string with the name of the enum
        // value.
        return list.Exists((x) => { return x.goodsType == GoodsType.MEMBERSHIP && x.subType == revive.ToString(); });
    }

    public List<InvenGoods> GetInvenGoodsList()
    {
        return list;
    }

    public List<InvenGoods> GetInvenGoodsList(GoodsType goodsType)
    {
        return list.FindAll((x) => { return x.goodsType == goodsType; });
    }

    public InvenGoods GetInvenGoods(GoodsType goodsType, string subType)
    {
        // Returns null when no entry matches both the type and the sub-type.
        return list.Find((x) => { return x.goodsType == goodsType && x.subType == subType;});
    }
}
