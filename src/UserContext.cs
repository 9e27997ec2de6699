/*
 * Wraps the current User for the lobby. Update and UpdateAsset change the user and then tell
 * LobbyEventManager, so that currency and user displays refresh. The flag and counter setters
 * change the user directly without any notification. IsEnoughCurrency compares the requested
 * amount with the matching balance.
 */
using System.Collections.Generic;
using BlackSurvival.Model;

public class UserContext
{
    private const int readyItemCount = 3;


    public UserContext(LobbyEventManager eventManager, User user)
    {
        this.eventManager = eventManager;
        this.user = user;
    }

    User user;
    public LobbyEventManager eventManager;

    public List<NavPresetGroup> PresetGroups { get; set; }

    /// <summary>
	/// App에서 유저의 데이터를 갱신해야 할때 호출하는 함수
	/// (로그인의 조건에 만족했거나, 레벨업, 게임 정보를 갱신해야 할때 )
	/// </summary>
	/// <param name="user">User.</param>
	public void Update(User user)
    {
        // A null user is ignored, so the previous user stays in place.
        if (user == null)
        {
            return;
        }
        this.user = user;
        //UI 갱신

        eventManager.UpdateUser();
        eventManager.UpdateCurrency(user);
    }

    public void UpdateAsset(UserAsset userAsset)
    {
        if (userAsset == null)
        {
            return;
        }

        user.updateAsset(userAsset);
        eventManager.UpdateCurrency(user);
    }

    /// <summary>
    /// Subtracts the given amount, so 100 gems minus 30 leaves 70. It does not check for going
    /// below zero. It then passes the user itself where a UserAsset is expected, which fires the
    /// currency event.
    /// </summary>
    public void UpdateGem(int gem)
    {
        user.gem = user.gem - gem;
        UpdateAsset(user);
    }

    /// <summary>
    /// No event is raised here, so views showing this value are not refreshed.
    /// </summary>
    public void UpdateActviceCharacterNumber(long activeCharacterNum)
    {
        user.activeCharacterNum = activeCharacterNum;
    }

    public void UpdateDailyMissions(bool isTodayWin, bool isTodayHighRank)
    {
        user.todayWin = isTodayWin;
        user.todayHighRank = isTodayHighRank;
    }
    /// <summary>
	/// 우편 아이콘으로 켜고 끄고
	/// </summary>
	/// <returns><c>true</c>, if post arrived was newed, <c>false</c> otherwise.</returns>
	public bool IsNewPostArrived()
    {
        return user.newPostArrived;
    }
    public void SetNewPostArrived(bool IsEnable)
    {
        user.newPostArrived = IsEnable;
    }
    public long GetActiveCharacterNum()
    {
        return user.activeCharacterNum;
    }
    public bool TermsAgree()
    {
        return user.termsAgree;
    }

    public string Nickname
    {
        get
        {
            return user.nickname;
        }
    }

    public User PlayUser
    {
        get
        {
            return user;
        }
    }

    /// <summary>
    /// True whenever the user is not in the carnivorous league.
    /// </summary>
    public bool IsHerbivoreLeague
    {
        get
        {
            return !user.IsCarnivorousLeague();
        }
    }

    /// <summary>
    /// Gem and gold are compared with the float amount as given. The other balances are compared
    /// after truncating the amount to int, so 2.9 asks for 2. A purchase method with no case, such
    /// as IAP, returns false.
    /// </summary>
    public bool IsEnoughCurrency(PurchaseMethod currencyType, float amount)
    {
        switch (currencyType)
        {
            case PurchaseMethod.GEM:
                if (user.gem >= amount) { return true; }
                break;
            case PurchaseMethod.GOLD:
                if (user.gold >= amount) { return true; }
                break;
            case PurchaseMethod.BEARPOINT:
                if (user.bearPoint >= (int)amount) { return true; }
                break;
            case PurchaseMethod.ACCESS_CODE:
                if (user.accessCode >= (int)amount) { return true; }
                break;
            case PurchaseMethod.MILEAGE:
                if (user.mileage >= (int)amount) { return true; }
                break;
            case PurchaseMethod.CREDIT:
                if (user.credit >= (int)amount) { return true; }
                break;
        }
        return false;
    }
}
