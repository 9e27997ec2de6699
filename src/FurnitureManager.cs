/*
 * Keeps the furniture pieces shown in the lobby room in sync with the player's choices and the
 * inventory. Placed pieces live in usingFurnitureList, and released instances wait in
 * freeFurnitureQueue to be reused by later adds. AddFurniture loads an instance, pushes out pieces
 * it overlaps, and reorders draw depths. Every add or remove raises onFurnitureListUpdate.
 * InitLobbyFurniture rebuilds the room from activated inventory items, and Commit writes the
 * current placement back to the inventory and sends it to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival;
using BlackSurvival.Model;
using Valvador.Http;

public class FurnitureManager : SingletonMonoBehaviour<FurnitureManager>
{
    /// <summary>
    /// Draw depths are handed out between these two bounds.
    /// </summary>
    private const int minDepth = 100;
    private const int maxDepth = 400;

    public List<EventDelegate> onFurnitureListUpdate = new List<EventDelegate>();
    private List<FurnitureInstnace> usingFurnitureList = new List<FurnitureInstnace>();
    private Queue<FurnitureInstnace> freeFurnitureQueue = new Queue<FurnitureInstnace>();

    //-----------------------------------------------------------------------------
    public void InitLobbyFurniture()
    {
        // Returns every placed instance to the pool, so a rebuild reuses objects instead of
        // creating new ones.
        Clear();

        List<InvenGoods> furnitureList = Lobby.inst.inven.GetInvenGoodsList(GoodsType.FURNITURE);
        BackgroundType bgType = LobbyBackground.inst.GetRoomBackgroundType();

        if (bgType != null && furnitureList != null && furnitureList.Count > 0)
        {
            for (int i = 0; i < furnitureList.Count; ++i)
            {
                // Only items the inventory marks as activated, and whose furniture matches the
                // current room background, are placed.
                if (furnitureList[i].isActivated == false)
                {
                    continue;
                }

                FurnitureType furniture = GameDB.product.FindFurniture(furnitureList[i].subType);

                if (furniture != null && furniture.backgroundType.type == bgType.type)
                {
                    AddFurniture(furniture);
                }
            }
        }
    }

    public void Clear()
    {
        usingFurnitureList.ForEach(x =>
        {
            freeFurnitureQueue.Enqueue(x);
            x.Release();
        });

        usingFurnitureList.Clear();
    }

    /// <summary>
    /// Filters the inventory list to the current background, marks every entry inactive,
    /// reactivates those whose type is placed, and sends that list to SaveInven.
    /// </summary>
    public void Commit()
    {
        List<InvenGoods> furnitureList = Lobby.inst.inven.GetInvenGoodsList(GoodsType.FURNITURE);

        Dictionary<string, InvenGoods> cacheDic = new Dictionary<string, InvenGoods>();
        BackgroundType bgType = LobbyBackground.inst.GetRoomBackgroundType();

        //현재 배경에 맞는 가구만 가져오기.
        furnitureList.RemoveAll(x =>
        {
            FurnitureType furniture = GameDB.product.FindFurniture(x.subType);
            return furniture == null || furniture.backgroundType.type != bgType.type;
        });

        //현재 가구 모두 꺼주기.
        furnitureList.ForEach(x =>
        {
            FurnitureType furniture = GameDB.product.FindFurniture(x.subType);

            x.isActivated = false;
            // Keyed by furniture type; if a second entry of the same type survives the filter,
            // Dictionary.Add throws.
            cacheDic.Add(furniture.type, x);
        });

        //가구리스트에서 이름이 같으면 usingFurnitureList의 값을 넣어줌.
        usingFurnitureList.ForEach(x =>
        {
            if (cacheDic.ContainsKey(x.GetFurniture().type) && cacheDic[x.GetFurniture().type] != null)
            {
                cacheDic[x.GetFurniture().type].isActivated = true;
            }
        });

        // The loading overlay is removed in the callback on both success and error; a success
        // changes nothing else.
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
		HttpRequest request = InvenApi.SaveInven(furnitureList);
		RequestDelegate.request<InvenApi.InvenResult>(request,
			(err, res) => 
			{
				MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

				if (err != null)
				{
					ArchLogger.Error(err.message);
					return;
				}
			}
		);
    }

    public void AddFurniture(FurnitureType furniture)
    {
        // Codes are unique in the list, so adding a piece that is already placed does nothing and
        // raises no event.
        if (Exist(furniture))
        {
            return;
        }

        if (furniture != null)
        {
            FurnitureInstnace furnitureInst;

            if (freeFurnitureQueue.Count > 0)
            {
                furnitureInst = freeFurnitureQueue.Dequeue();
            }
            else
            {
                furnitureInst = new FurnitureInstnace(LobbyBackground.inst.FurnitureHolder);
            }

            furnitureInst.LoadFurnitrue(furniture);
            // This runs before the new instance joins the list, so it can't match itself. Each
            // piece it removes raises its own update event.
            RemoveOverlap(furnitureInst);
            usingFurnitureList.Add(furnitureInst);
            RefreshDepth();
            EventDelegate.Execute(onFurnitureListUpdate);

        }
        else
        {
            ArchLogger.Error("furniture is null");
        }
    }

    public void RemoveFurniture(FurnitureType furniture)
    {
        if (furniture == null)
        {
            return;
        }

        // Matches by code rather than by reference, so any FurnitureType with the same code
        // removes the placed instance.
        FurnitureInstnace inst = usingFurnitureList.Find(x => 
        {
            if (x.GetFurniture() == null)
            {
                return false;
            }

            return x.GetFurniture().code == furniture.code;
        });
        
        if (inst != null)
        {
            inst.Release();
            usingFurnitureList.Remove(inst);
            freeFurnitureQueue.Enqueue(inst);
            EventDelegate.Execute(onFurnitureListUpdate);
        }
    }

    /// <summary>
    /// Two pieces conflict only on the same panelNum, using footprints shrunk to 70% so small edge
    /// contacts are allowed. Example: widths of 100 become 70, so x positions 60 apart overlap (60
    /// ≤ 70) and 80 apart do not.
    /// </summary>
    private void RemoveOverlap(FurnitureInstnace furnitureInst)
    {
        List<FurnitureInstnace> overlaps = usingFurnitureList.FindAll(x =>
        {
            const float fitOverlap = 0.7f;

            if (x.GetFurniture().panelNum != furnitureInst.GetFurniture().panelNum)
            {
                return false;
            }

            Rect AAA = new Rect(x.GetTransfrom().localPosition, x.GetSize() * fitOverlap);
            Rect BBB = new Rect(furnitureInst.GetTransfrom().localPosition, furnitureInst.GetSize() * fitOverlap);

            return AABB(AAA, BBB);
        });

        overlaps.ForEach(x =>
        {
            RemoveFurniture(x.GetFurniture());
        });
    }

    /// <summary>
    /// Treats each rect's x,y as a centre: the axes overlap when the centres are no farther apart
    /// than half the summed sizes, touching included.
    /// </summary>
    private bool AABB(Rect a, Rect b)
    {
        Vector2 d = new Vector2(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
        bool overlapX = d.x <= (a.width + b.width) * 0.5f;
        bool overlapY = d.y <= (a.height + b.height) * 0.5f;

        return overlapX && overlapY;
    }


    public bool Exist(FurnitureType furniture)
    {
        if (furniture == null)
        {
            return false;
        }

        return usingFurnitureList.Exists(x => 
        {
            if (x.GetFurniture() == null)
            {
                return false;
            }

            return x.GetFurniture().code == furniture.code;
        });
    }

    /// <summary>
    /// Sorts by the instances' own comparison, pins the first piece to 100 and the last to 400,
    /// then fits each middle piece between its neighbours. If any gap gets too narrow, every depth
    /// is reassigned.
    /// </summary>
    public void RefreshDepth()
    {
        usingFurnitureList.Sort();

        if (usingFurnitureList.Count < 3)
        {
            FullDepthRefresh();
        }
        else
        {
            try
            {
                usingFurnitureList[0].SetDepth(minDepth);
                usingFurnitureList[usingFurnitureList.Count - 1].SetDepth(maxDepth);

                for (int i = 1; i < usingFurnitureList.Count - 1; ++i)
                {
                    // The left neighbour was already set in this pass, while the right neighbour
                    // still has its old depth, except the last piece, which was just set to 400.
                    AutoDepth(usingFurnitureList[i], usingFurnitureList[i - 1].GetDepth(), usingFurnitureList[i + 1].GetDepth());
                }
            }
            catch (UnableDepthException)
            {
                FullDepthRefresh();
            }
        }
    }

    /// <summary>
    /// Spreads depths evenly from 100 over a span of 300. The step comes from integer division
    /// before it becomes a float: 4 pieces give 75 and depths 100, 175, 250, 325.
    /// </summary>
    private void FullDepthRefresh()
    {
        int depth = 300;
        float depthUnit = depth / usingFurnitureList.Count;

        for (int i = 0; i < usingFurnitureList.Count; ++i)
        {
            usingFurnitureList[i].SetDepth((int)(minDepth + depthUnit * i));
        }
    }

    /// <summary>
    /// A depth strictly between its neighbours is kept. Otherwise it moves to the midpoint, for
    /// example front 100 and back 400 give 250. A gap under 2 throws so that RefreshDepth falls
    /// back to a full refresh.
    /// </summary>
    private void AutoDepth(FurnitureInstnace furniture, int front, int back)
    {
        const int minOffset = 2;
        int depth = furniture.GetDepth();

        if (front < depth && depth < back)
        {
            return;
        }

        if (back - front < minOffset)
        {
            throw new UnableDepthException();
        }

        furniture.SetDepth((front + back) / 2);
    }

    private class UnableDepthException : System.Exception
    { }
}
