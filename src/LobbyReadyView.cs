/*
 * Hosts the match-ready popup and coordinates its potential-skill, supply, booster-item and
 * summary panels. RequestData loads the user's potential skills from the server and only then
 * initializes the panels. OnOpen sets the mode buttons and title and builds the summary. Start and
 * create-room clicks first store the supply and booster selections in the lobby, then make sure
 * the chosen potential skill is active on the server before handing off to the button controller.
 */
using UnityEngine;
using System;
using Valvador.Http;
using BlackSurvival.Model;

public class LobbyReadyView : BigPopUpView {
    public LobbyReadyViewButton buttons;
    public UILabel titleDesc;

    public LobbyReadySupply supply;
    public LobbyReadyItem item;
    public LobbyReadyPotential potential;

    public LobbyReadySummary summary;
    public LobbyGameModeTooltip tooltip;

    public GameObject iconNormalDifficultyTooltip;
    public GameObject observerCheck;


    private void Awake()
    {
    }

    protected override void OnOpen()
    {
        buttons.SetButton(Lobby.inst.lobby.PlayMode);
        titleDesc.text = PlayModeExtension.GetName(Lobby.inst.lobby.PlayMode);
        // The difficulty tooltip icon is shown only in normal mode.
        iconNormalDifficultyTooltip.SetActive(Lobby.inst.lobby.PlayMode == PlayMode.NORMAL);
        UpdateDesc();
    }

    public override void RequestData(Action<bool> responsedCallback)
    {
        HttpRequest request = UserApi.potentialSkillList(Lobby.inst.user.PlayUser.userNum);
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
        RequestDelegate.request<UserApi.PotentialSkillListResult>(request, (err, res) =>
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);
            // On error the loading overlay is already off, the message is logged, and false is
            // reported with no panel initialized.
            if (err != null)
            {
                ArchLogger.Error(err.message);
                responsedCallback(false);
                return;
            }
            potential.Init(res.list);
            // The supply and item panels receive this view so their changes can call UpdateDesc.
            supply.Init(this.GetComponent<LobbyReadyView>());
            item.Init(this.GetComponent<LobbyReadyView>());
            summary.Init();
            responsedCallback(true);
        });
    }

    protected override void OnClose()
    {
        // 모드 설명창이 열려있다면, 닫아준다.
        if (tooltip.gameObject.activeSelf)
        {
            tooltip.gameObject.SetActive(false);
        }

        // Close resets every panel, including the supply panel's gem reversal.
        Close();        
    }

    public void UpdateDesc()
    {
        summary.SetDesc(supply.supplyList, item.boosterList);
    }

    /// <summary>
    /// Runs callback only once the selected potential skill is active. This is immediate if no
    /// skill is selected or it is already active, otherwise after the server confirms the change.
    /// On a failed request or a differing returned skill, an error popup appears and callback never
    /// runs, so the start or create-room action stops.
    /// </summary>
    void ChangeActivatedPotentialSkill(Action callback = null)
    {
        SkillData selectedSkillData = potential.getSelectedSkillData();
        if (selectedSkillData == null)
        {
            if (callback != null)
                callback();
            return;
        }

        if (selectedSkillData.id != Lobby.inst.user.PlayUser.activatedPotentialSkillId)
        {
            HttpRequest request = UserApi.changePotentialSkill(Lobby.inst.user.PlayUser.userNum, selectedSkillData.skillId);
            RequestDelegate.request<UserApi.ChangePotentialSkillResult>(request, (err, res) =>
            {
                if (err != null || res.activatedPotentialSkillId != selectedSkillData.skillId)
                {
                    PopUpControl.inst.Error( LocalizationDB.Dynamic("알림"),LocalizationDB.Dynamic("사용할 수 없는 잠재력"), null);
                    return;
                }

                // Stores the server's value so a later call with the same selection skips the
                // request.
                Lobby.inst.user.PlayUser.activatedPotentialSkillId = res.activatedPotentialSkillId;
                if (callback != null)
                    callback();
            });
        }
        else
        {
            if (callback != null)
                callback();
        }
    }

    public void OnclickCreateRoom()
    {
        // Selections are written to the lobby before the potential-skill check, so they are in
        // place when the button controller acts.
        supply.UpdateSupply();
        item.UpdateBooster();

        ChangeActivatedPotentialSkill(() => buttons.OnClickCreateRoom());
    }

    public void OnClickStart(ButtonProperty btnProperty)
    {
        supply.UpdateSupply();
        item.UpdateBooster();

        ChangeActivatedPotentialSkill(() => buttons.OnClickStart(btnProperty));        
    }

    public void OnCliclTileTooltip()
    {
        if (tooltip.gameObject.activeSelf)
        {
            tooltip.gameObject.SetActive(false);
            return;
        }

        tooltip.gameObject.SetActive(true);

        bool isTrial = (Lobby.inst.lobby.EnterCharacter.characterPurchaseType == CharacterPurchaseType.TRIAL) ? true : false;
        tooltip.SetSummary(Lobby.inst.lobby.PlayMode, Lobby.inst.user.PlayUser.league, isTrial);
    }

    public void OnClickObserverMode()
    {
        // Only toggles the observer check mark; nothing else is read or changed here.
        bool checkActive = (observerCheck.activeSelf) ? false : true;
        observerCheck.SetActive(checkActive);
    }

    public void Close()
    {
        supply.Clear();
        item.Clear();
        potential.Clear();
        summary.Clear();
    }

}
