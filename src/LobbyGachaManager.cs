/*
 * Runs the season roulette panel. OpenGachaPanel picks the 1-pull or 11-pull product and opens or
 * reopens the panel, and OnOpen arms the lock so that completing it triggers the purchase. The
 * purchase response feeds its result list to both the product queue animation and the result view,
 * and the queue calls ShowResult when playback ends. Closing the panel refreshes the inventory and
 * the product list in parallel, then switches back to the lobby music once both finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using BlackSurvival.Resource;
using Valvador.Http;
using UnityEngine;

public class LobbyGachaManager : Lobby_Panel<LobbyGachaManager>
{
    public enum GachaType
    {
        NONE,
        ONCE,
        ELEVEN
    }

    /// <summary>
    /// Stays NONE until OpenGachaPanel succeeds; OnOpen uses this to refuse an open that has no
    /// chosen product.
    /// </summary>
    private GachaType gachaType;

    private Product gachaProduct;

    private const string START_GATCHA = "gacha_ok";
    private const string START_GATCHA_Gold = "gacha_ok_gold";
    private const string BLUE_GATCHA = "gacha_blue";
    private const string PURPLE_GATCHA = "gacha_blue";
    private const string GOLD_GATCHA = "gacha_blue";

    private const float GACHA_START_DELAY = 1f;

    private GachaOpenLock openLock;
    private GachaProductQueue gachaQueue;
    private GachaResult gachaResult;
    private Animator animator;

    private static System.Random rand = new System.Random();

    private ArchTweenButton skipButton;

    protected override void _Awake()
    {
        SetOption(Lobby_Panel<LobbyGachaManager>.Options.Closable);
        openLock = GameUtil.Bind<GachaOpenLock>(transform, "GachaRoot/MainContent/Open_Lock");
        gachaQueue = GameUtil.Bind<GachaProductQueue>(transform, "GachaRoot/MainContent/Product");
        gachaResult = GameUtil.Bind<GachaResult>(transform, "GachaRoot/MainContent/Result");
        animator = GetComponent<Animator>();
        skipButton = GameUtil.Bind<ArchTweenButton>(transform, "GachaRoot/SkipBtn");
    }

    public void OpenGachaPanel(GachaType gachaType)
    {
        gachaProduct = null;
        switch (gachaType) {
            case GachaType.ONCE:
                // The two modes differ only in the pull count passed to the roulette product
                // lookup. NONE leaves the product null, so the panel is not opened.
                gachaProduct = GameDB.product.FindRoulett(RouletteType.SEASON_ROULETTE.ToString(), 1);
                break;
            case GachaType.ELEVEN:
                gachaProduct = GameDB.product.FindRoulett(RouletteType.SEASON_ROULETTE.ToString(), 11);
                break;
        }

        if (gachaProduct == null) {
            ArchLogger.Error("gachaProduct is null");
            return;
        }

        this.gachaType = gachaType;

        // An already open panel is closed first so that OnOpen runs again and re-arms the lock for
        // the new product.
        if (isOpened) {
            close();
        }

        open();
    }

    protected override void OnOpen()
    {
        if(gachaType == GachaType.NONE)
        {
            close();
            return;
        }

        openLock.Ready();
        openLock.onComplete = PurchaseGacha;
        animator.Play("Gacha_Reset");

        SoundManager.Instance.GetFx().PlaySoundBGM(SoundBGMType.Gacha);
    }

    private void PurchaseGacha()
    {
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
        MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(gachaProduct, (res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
            if (res == null || res.provideResult == null)
            {
                ArchLogger.Error("No gacha purchase result");
                return;
            }

			// The finish callback is set before playback starts so that the queue can report when
			// it completes.
			gachaQueue.onGachaFinished = ShowResult;
			gachaQueue.Clear();
			gachaQueue.PlayGacha(res.provideResult.results);
			gachaResult.SetResult(res.provideResult.results);

            // The gold variant is possible only when at least one result has grade SS or S.
            bool GoldFlag = res.provideResult.results.Exists((x) =>{ return x.rouletteGoods.rouletteGoodsGrade.grade == "SS" || x.rouletteGoods.rouletteGoodsGrade.grade == "S"; });
			StartCoroutine(StartGacha(GACHA_START_DELAY,GoldFlag));

        }, true);
    }
   

    private IEnumerator StartGacha(float delay = 0f,bool goldFlag = false)
    {
        yield return new WaitForSeconds(delay);
        if(goldFlag)
        {
            // Next(0, 10) yields 0 to 9, so rolls of 3 to 9 pick the gold trigger: 7 chances in 10
            // on a gold-eligible pull.
            int roll = rand.Next(0, 10);

           if(roll > 2)
            {
				animator.SetTrigger(START_GATCHA_Gold);
            }
            else
            {
				animator.SetTrigger(START_GATCHA);
            }

		}
        else
        {
			animator.SetTrigger(START_GATCHA);
		}
    }

    public void ShowResult()
    {
        animator.Play("Gacha_Result");
        skipButton.gameObject.SetActive(false);
        gachaResult.ShowResult();
    }

    protected override void OnClose()
    {
        var req = InvenApi.Inven();

        ArchAsync.Parallel(
            (cb) =>
            {
                RequestDelegate.request<InvenApi.InvenResult>(req, (err, res) =>
                {
                    MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        cb(false);
                        return;
                    }

                    // On success the whole inventory is rebuilt from the server list, and Replace
                    // adds the default goods back.
                    Lobby.inst.inven.Replace(res.invenGoodsList);
                    cb(true);
                });
            },
            (cb) =>
            {
                MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct((res) => { cb(res != null); });
            }
        ).Excute((isSuccess) =>
        {
            // The lobby music resumes even when a refresh failed, because this callback ignores
            // isSuccess.
            SoundManager.Instance.GetFx().PlaySoundBGM(SoundBGMType.Lobby);
        });
    }
}
