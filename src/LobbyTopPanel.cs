/*
 * Top lobby bar with two currency tables, a default one and an extended one, only one visible at a
 * time. While enabled it listens to lobby events to replay the currency animations and grey out
 * listed sprites during matchmaking, and routes currency button clicks to shop tabs or the
 * roulette popup. _Awake binds both tables under "Table" and "TableEx" before OnStart initialises
 * them from the play user.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using BlackSurvival;
using BlackSurvival.Model;

public class LobbyTopPanel : Lobby_Panel<LobbyTopPanel>
{
    private Lobby_Currency_Animation currencies;
    private Lobby_Currency_AnimationEx currenciesEx;

    private UIWidget currenciesWidget;
    private UIWidget currenciesWidgetEx;

    /// <summary>
    /// Sprites greyed out while matching; the list may be left unassigned.
    /// </summary>
    public List<UISprite> matchingGrayImgs;

    const string GOLD = "Gold";
    const string GEM = "Gem";
    const string BP = "BP";
    const string ACCESS_CODE = "AccessCode";
    const string CREDIT = "Credit";
    const string MILEAGE = "Mileage";
    
    protected override void _Awake()
    {
        SetOption(Options.Static);
        currencies = GameUtil.Bind<Lobby_Currency_Animation>(this.transform, "Table");
        currenciesEx = GameUtil.Bind<Lobby_Currency_AnimationEx>(this.transform, "TableEx");

        currenciesWidget = currencies.GetComponent<UIWidget>();
        currenciesWidgetEx = currenciesEx.GetComponent<UIWidget>();
    }
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps one handler per enable; without the
    /// removal a re-enabled panel would get each event twice.
    /// </summary>
    void OnEnable()
    {
        if(Lobby.inst!=null)
        { 
            Lobby.inst.eventManager.OnUpdateMatchingStatus += UpdateMatchingStatus;
            Lobby.inst.eventManager.OnUpdateCurrency += UpdateCurrency;
        }
    }

    void OnDisable()
    {
        if (Lobby.inst != null)
        {
            Lobby.inst.eventManager.OnUpdateMatchingStatus -= UpdateMatchingStatus;
            Lobby.inst.eventManager.OnUpdateCurrency -= UpdateCurrency;
        }
    }

    public void toggleShowExAssets(bool enable)
    {
        // Both tables start transparent so whichever becomes active fades in from 0 to 1 over 0.3
        // s instead of appearing at once.
        this.currenciesWidget.alpha = 0f;
        this.currenciesWidgetEx.alpha = 0f;

        currenciesWidget.gameObject.SetActive(!enable);
        currenciesWidgetEx.gameObject.SetActive(enable);

        UIWidget target = enable ? currenciesWidgetEx : currenciesWidget;

        DG.Tweening.DOTween.To(
            () => target.alpha, x => target.alpha = x, 1f, 0.3f);
    }

    protected override void OnStart()
    {
        if (Lobby.inst != null)
        {
            currencies.Init(Lobby.inst.user.PlayUser);
            currenciesEx.Init(Lobby.inst.user.PlayUser);
        }
    }

    public void UpdateCurrency(UserAsset userAsset)
    {
        // Both tables get the update, the hidden one too, so toggling shows current amounts.
        currencies.Play(userAsset);
        currenciesEx.Play(userAsset);
    }

    void UpdateMatchingStatus(bool isMatching)
    {
        if (matchingGrayImgs != null)
        {
            foreach (UISprite m in matchingGrayImgs)
            {
                m.GrayScale(isMatching);
            }
        }
    }

	public void OnClick(ButtonProperty buttonProperty)
    {

        // While waiting for a match, every currency button only shows the blocking popup.
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        // Matched on the button's optionText; CREDIT, MILEAGE and any other text fall to default
        // and open nothing.
        switch (buttonProperty.optionText)
        {
            case ACCESS_CODE:
                // Popup panels are closed before switching to the shop tab; BP instead opens the
                // roulette over whatever is open.
                Singleton<LobbyPanelManager>.inst.closeAllPopupPanel();
			    Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer( ContainerTab.Shop, 2);
                break;

            case GOLD:
            case GEM:
                Singleton<LobbyPanelManager>.inst.closeAllPopupPanel();
                Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 1);
                break;

            case BP:
                Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.ROULETTE);
                break;

		    default:
                break;
		}


        // Runs for every click that passed the matching check, default included, so an open
        // character detail panel is hidden even when nothing else opens.
        if (Lobby_Panel<LobbyCharacterDetail>.inst.IsOpened())
        {
            Lobby_Panel<LobbyCharacterDetail>.inst.Hide();
        }



	}
}
