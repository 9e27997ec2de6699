/*
 * Central hub for lobby events: each public method raises the matching event and does nothing when
 * there are no subscribers. LobbyContext and lobby views call the raise methods. MonoBehaviours
 * subscribe on awake or enable and unsubscribe on destroy or disable. Handlers run synchronously
 * on the caller, in the order they subscribed.
 */
using System.Collections.Generic;
using BlackSurvival.Model;

public class LobbyEventManager
{
    public delegate void UpdateHandler();
    public event UpdateHandler OnUpdateEnterCharacter;
    public event UpdateHandler OnUpdateUser;
    public event UpdateHandler OnInitUser;
    public event UpdateHandler OnQuestCheck;

    public delegate void UpdateCurrencyHandler(UserAsset userAsset);
    public event UpdateCurrencyHandler OnUpdateCurrency;

    public delegate void UpdateMatchingStatusHandler(bool isMatching);
    public event UpdateMatchingStatusHandler OnUpdateMatchingStatus;

    public delegate void UpdateNewFAQHandler(int notiCount);
    public event UpdateNewFAQHandler OnUpdateNewFAQ;

    public delegate void UpdateInvenHandler();
    public event UpdateInvenHandler OnUpdateInven;

    public delegate void UpdateMiniLeagueHandler(MiniLeague league);
    public event UpdateMiniLeagueHandler OnUpdateMiniLeague;

    public delegate void UpdateInitPopupHandler();
    public event UpdateInvenHandler OnUpdateInitPopup;

    public delegate void UpdateBonusEventHandler(List<BonusRewardEvent> events);
    public event UpdateBonusEventHandler OnUpdateBonusEvents;

    public void UpdateCurrency(UserAsset userAsset)
    {
        // An event with no subscribers is null, and invoking it would throw
        // NullReferenceException, so every raise method checks first.
        if (OnUpdateCurrency != null)
        {
            OnUpdateCurrency(userAsset);
        }
    }

    public void UpdateUser()
    {
        if (OnUpdateUser != null)
        {
            OnUpdateUser();
        }
    }

    public void InitUser()
    {
        if (OnInitUser != null)
        {
            OnInitUser();
        }
    }

    public void UpdateEnterCharacter()
    {
        if (OnUpdateEnterCharacter != null)
        {
            OnUpdateEnterCharacter();
        }
    }

    public void QuestCheck()
    {
        if (OnQuestCheck != null)
        {
            OnQuestCheck();
        }
    }

    public void UpdateMactingStatus(bool isMatcing)
    {
        if (OnUpdateMatchingStatus != null)
        {
            // Passes the new matching flag through unchanged; LobbyContext raises it on every
            // IsMatcing assignment.
            OnUpdateMatchingStatus(isMatcing);
        }
    }

    public void UpdateNewFAQ(int notiCount)
    {
        if (OnUpdateNewFAQ != null)
        {
            OnUpdateNewFAQ(notiCount);
        }
    }

    public void UpdateInven()
    {
        if (OnUpdateInven != null)
        {
            OnUpdateInven();
        }
    }

    public void UpdateMiniLeague(MiniLeague league)
    {
        if (OnUpdateMiniLeague != null)
        {
            // Handlers receive the league object as passed, with no copy made here.
            OnUpdateMiniLeague(league);
        }
    }

    public void UpdateInitPopup()
    {
        if (OnUpdateInitPopup != null)
        {
            OnUpdateInitPopup();
        }
    }

    public void UpdateBonusEvents(List<BonusRewardEvent> events)
    {
        if (OnUpdateBonusEvents != null)
        {
            // The list given here is the one LobbyBonusEventView sorts in place.
            OnUpdateBonusEvents(events);
        }
    }
}
