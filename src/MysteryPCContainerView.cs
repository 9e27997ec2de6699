/*
 * Holds the gacha, mileage and credit subviews of the mystery shop container and shows one of them
 * by category number. Init binds the subviews from fixed child paths and initializes each one only
 * once. ShowCategory and RequestData both call Init first, so either can run before the other.
 * RequestData starts three loads in parallel (products, inventory and gacha notices); each reports
 * true or false to its cb, and callback is handed to Excute.
 */
using BlackSurvival.Model;
using BlackSurvival.Protocol;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 신비상점 컨테이너(뽑기 / 마일리지 / 크레딧 탭 존재)
/// </summary>
public class MysteryPCContainerView : ContainerView
{
    /// <summary>
    /// Keyed by Page. ShowCategory casts its int to this enum, so 0, 1 and 2 map to GACHA, MILEAGE
    /// and CREDIT.
    /// </summary>
    private Dictionary<Page, ContainerSubView> views;

    public void Init()
    {
        // Binds and initializes the subviews only on the first call; later calls do nothing.
        if (views == null)
        {
            views = new Dictionary<Page, ContainerSubView>();
            views.Add(Page.GACHA, GameUtil.Bind<ContainerSubView>(this.transform, "SubViews/Gacha"));
            views.Add(Page.MILEAGE, GameUtil.Bind<ContainerSubView>(this.transform, "SubViews/Mileage"));
            views.Add(Page.CREDIT, GameUtil.Bind<ContainerSubView>(this.transform, "SubViews/Credit"));

            using (var it = views.GetEnumerator())
            {
                while (it.MoveNext())
                {
                    it.Current.Value.Init();
                }
            }
        }
    }
    /// <summary>
    /// The top panel's extra assets are shown while this container is enabled and hidden when it is
    /// disabled.
    /// </summary>
    private void OnEnable()
    {
        ArchLogger.Debug("Enable Lab");

        Lobby_Panel<LobbyTopPanel>.inst.toggleShowExAssets(true);
    }
    private void OnDisable()
    {
        ArchLogger.Debug("DisableLab");

        Lobby_Panel<LobbyTopPanel>.inst.toggleShowExAssets(false);
    }
    public override void ShowCategory(int category)
    {
        Init();

        // A category with no matching view is ignored.
        if (views.ContainsKey((Page)category)) views[(Page)category].Show();
    }

    protected override void RequestData(Action<bool> callback)
    {
        Init();

        ArchAsync.Parallel(
            cb =>
            {
                // Reports success only when the product update returns a non-null result.
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct(result =>
                {
                    cb(result != null);
                });
            },
            cb =>
            {
                RequestDelegate.request<InvenApi.InvenResult>(
                    InvenApi.Inven(),
                (err, res) =>
                {
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        cb(false);
                        return;
                    }

                    // The local inventory is replaced wholesale by the server list.
                    Lobby.inst.inven.Replace(res.invenGoodsList);
                    cb(true);
                });
            },
        cb =>
        {
            RequestDelegate.request<NoticeApi.NoticeResult>(NoticeApi.notice(BlackSurvival.Model.NoticeType.GACHA, LocalizationDB.language),
            false,
            (err, res) =>
            {
                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    cb(false);
                    return;
                }

                // Stored on the lobby model for other views to read.
                Lobby.inst.lobby.GachaNotices = res.notices;
                cb(true);
            });
        }
        ).Excute(callback);
    }

    public enum Page
    {
        GACHA,
        MILEAGE, 
        CREDIT,
    }
}
