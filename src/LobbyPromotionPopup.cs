/*
 * Popup where the player picks how many experience injections to give a character, previews the
 * result on two sliders, and sends the enhance request. OnOpen resets the chosen count and reads
 * how many injection tickets are owned. The plus and minus handlers change the count, with
 * IsInjectable gating increases, and each change refreshes the count label, sliders and confirm
 * button in that order. A count above the owned tickets is priced in gold and previewed in the top
 * currency panel, which OnClose restores. Confirming calls the enhance API and switches to a
 * result view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using Valvador;
using DG.Tweening;

public class LobbyPromotionPopup : Lobby_Panel<LobbyPromotionPopup>
{
    private UILabel subTitle;

    private Transform tooltipObject;
    private Transform injectionView;

    private ButtonProperty confirmProperty;

    private UILabel sliderDesc;
    private UILabel maxExpDesc;
    private UISlider uiSliderCurrent;
    private UISlider uiSliderAfter;
    private BoxCollider2D colliderConfirm;

    private Character selectedCharacter;

    public UISprite buttonConfirm;
    public UILabel expInjectionCount;
    public UILabel buttonDesc;
    public GameObject goldIcon;
    public GameObject tooltipPopup;
    public UIEventListener buttonPlus;
    public UIEventListener buttonMinus;

    /// <summary>
    /// Confirm button tints, blue when usable and gray when disabled, parsed as HTML color strings
    /// by SetButtonActive.
    /// </summary>
    public const string blueColor = "#3CA3E6FF";
    public const string grayColor = "#BABABAFF";

    /// <summary>
    /// Hold-to-repeat timing: speed drops by pressAccel before each repeat and the wait is speed
    /// squared, so the first waits are 0.39² ≈ 0.152 s, then 0.38² ≈ 0.144 s.
    /// </summary>
    private const float pressSpeed = 0.4f;
    private const float pressAccel = 0.01f;
    
    /// <summary>
    /// Experience added per injection, also used as the overshoot margin in IsInjectable and as the
    /// step in SetExpSlider.
    /// </summary>
    private int ampleExp = 25;

    /// <summary>
    /// When the chosen count is above the owned ticket count, the difference is the number of
    /// injections that must be bought with gold.
    /// </summary>
    private int selectedInjectionCount = 0;
    private int maxInvenItemCount = 0;
    /// <summary>
    /// Shared by both press coroutines: it is set on press and cleared on release, and clearing it
    /// ends the running repeat loop.
    /// </summary>
    private bool isPress = false;
    private Coroutine pressCoroutine = null;

    public GameObject basicObeject;
    public GameObject resultObject;
    public UILabel resultObjectDesc;
    public UILabel preExp;
    public UILabel enhanceExp;



    /// <summary>
    /// colliderConfirm is taken from the public buttonConfirm, so that field must be assigned
    /// before Awake.
    /// </summary>
    protected override void _Awake()
    {
        SetOption(Options.Closable);

        subTitle = GameUtil.Bind<UILabel>(transform, "Basic/SubTitle"); 
        injectionView = GameUtil.Bind<Transform>(transform, "Basic/Injection");
        confirmProperty = GameUtil.Bind<ButtonProperty>(transform, "Basic/Btn_Popup_Confirm");

        // 자동 강화 세팅
        sliderDesc = GameUtil.Bind<UILabel>(injectionView.transform, "ExpContainer/DetailExpLabel");
        maxExpDesc = GameUtil.Bind<UILabel>(injectionView.transform, "ExpContainer/MaxExpLabel");
        uiSliderCurrent = GameUtil.Bind<UISlider>(injectionView.transform, "ExpContainer/MinAbilitySlider");
        uiSliderAfter = GameUtil.Bind<UISlider>(injectionView.transform, "ExpContainer/MaxAbilitySlider");
        colliderConfirm = buttonConfirm.GetComponent<BoxCollider2D>();

        buttonPlus.onPress = OnPressPlus;
        buttonMinus.onPress = OnPressMinus;
    }
    /// <summary>
    /// Stores the character that the sliders, the price checks and the enhance request read, before
    /// the panel opens.
    /// </summary>
    public void OpenInjectionPopUp(Character selectedCharacter)
    {
        this.selectedCharacter = selectedCharacter;

        open();
    }

    protected override void OnOpen()
    {
        // maxInvenItemCount has to be filled in before SetUseButton below, because that method
        // compares the chosen count against it.
        selectedInjectionCount = 0;
        maxInvenItemCount = 0;
        subTitle.text = string.Empty;

        // 투약 주사기 개수
        InvenGoods ic = Lobby.inst.inven.GetInvenGoods(GoodsType.TICKET, TicketType.CHARACTER_EXP_25.ToString());
        // With no ticket entry the owned count stays 0, so any selected injection is priced in
        // gold.
        if (ic != null)
        {
            maxInvenItemCount = ic.amount;
            SetBoostCount(selectedInjectionCount);
        }
        else
        {
            SetBoostCount(selectedInjectionCount);
        }

        // 투여하기 세팅
        SetExpSlider(selectedCharacter, selectedInjectionCount);
        SetUseButton(selectedInjectionCount);
        tooltipPopup.SetActive(false);
        basicObeject.SetActive(true);
        resultObject.SetActive(false);
    }

    /// <summary>
    /// Puts the real gold amount back into the top panel, undoing the reduced preview that
    /// SetUseButton may have shown.
    /// </summary>
    protected override void OnClose()
    {
        if(Lobby_Panel<LobbyTopPanel>.inst != null)
        { 
            Lobby_Panel<LobbyTopPanel>.inst.UpdateCurrency(Lobby.inst.user.PlayUser);
        }
    }

    private void SetBoostCount(int current)
    {
        expInjectionCount.text = string.Format("{0}", current);
    }

    /// <summary>
    /// The current slider shows enhanceExp over the grade's maxExp, capped at 1. The after slider
    /// adds ampleExp per injection, clamped to maxExp. Example: 60 of 100 with 2 injections gives
    /// 110, clamped to 100, for a ratio of 1.
    /// </summary>
    private void SetExpSlider(Character selectedCharacter, int injectionCount)
    {
        CharacterGradeData charGradeData = GameDB.character.GetCharacterGradeData(selectedCharacter.characterGrade);

        // 최초 상승치
        int currentExp = selectedCharacter.enhanceExp;
        int currentMaxExp = charGradeData.maxExp;
        float currentExpRatio = (float)currentExp / (float)currentMaxExp;
        if (currentExpRatio > 1)
        {
            currentExpRatio = 1;
        }
        uiSliderCurrent.value = currentExpRatio;

        // 최종 상승치
        int expectedExp = ampleExp * injectionCount + currentExp;
        if (expectedExp >= currentMaxExp - ampleExp)
        {
            if (expectedExp > currentMaxExp)
            {
                expectedExp = currentMaxExp;
            }
        }
        float expectedExpRatio = (float)expectedExp /(float)currentMaxExp;
        if(expectedExpRatio > 1)
        {
            expectedExpRatio = 1;
        }
        uiSliderAfter.value = expectedExpRatio;

        // 최종 상승치 %
        float finalExpRatio = (((float)expectedExp / (float)currentMaxExp) * 100.0f);
        // Percentages strictly between 0 and 1 show one decimal (3 of 1000 shows 0.3%). All other
        // values are truncated to an integer (250 of 1000 shows 25%).
        if (0 < finalExpRatio && finalExpRatio < 1)
        {
            sliderDesc.text = string.Format("{0} / {1} ({2}%)", expectedExp, currentMaxExp, finalExpRatio.ToString("N1"));
        }
        else
        {
            sliderDesc.text = string.Format("{0} / {1} ({2}%)", expectedExp, currentMaxExp, (int)finalExpRatio);
        }

        // 최대치
        maxExpDesc.text = string.Format("Max. {0}", currentMaxExp);
    }

    /// <summary>
    /// Toggles the tooltip. Closing uses a FadeControl fade when the tooltip has one and otherwise
    /// hides it at once.
    /// </summary>
    public void OnClickTooltip()
    {
        if (!tooltipPopup.activeSelf)
        {
            tooltipPopup.SetActive(true);
        }
        else
        {
            if (tooltipPopup.GetComponent<FadeControl>())
            {
                tooltipPopup.GetComponent<FadeControl>().FadeOut();
            }
            else
            {
                tooltipPopup.SetActive(false);
            }
        }
    }
    public void OnClickUseInjection()
    {
        // With nothing selected the popup just closes and sends no request.
        if (selectedInjectionCount <= 0)
        {
            ArchLogger.DebugHighlight(string.Format("[LobbyPromotionPopUp.RequestExp] selectedBoostCount  = {0}", selectedInjectionCount));
            close();
            return;
        }

        CharacterGradeData charGradeData = GameDB.character.GetCharacterGradeData(selectedCharacter.characterGrade);
        // Captured before the request so the result view can show the values before and after.
        int preExp = selectedCharacter.enhanceExp;

        // 로딩 On
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);

        // 강화
        var request = CharacterApi.Enhance(selectedCharacter.characterClass, selectedInjectionCount);
        RequestDelegate.request<CharacterApi.EnhanceResult>(request, (err, res) =>
        {
            // 로딩 Off
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff();

            // 오류
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }
            

            // 캐릭터 적절도 갱신하여 Detail 창 갱신하기
            Lobby_Panel<LobbyCharacterDetail>.inst.UpdateSelectedCharacter(res.character);
            Lobby.inst.inven.Update(res.invenGoods);

            //LobbyCharacterView에서 표시되는 EnterCharacter 개체 정보도 갱신필요
            if (res.character.characterClass == Lobby.inst.lobby.EnterCharacter.characterClass)
            {
                Lobby.inst.lobby.UpdateEnterCharacter(res.character);
            }

            basicObeject.SetActive(false);
            resultObject.SetActive(true);
            resultObjectDesc.text = LocalizationDB.Dynamic("적응도를 얻었습니다.");
            this.preExp.text = preExp.ToString();    
            this.enhanceExp.text = res.character.enhanceExp.ToString();
            return;
        });
    }

    /// <summary>
    /// Returns false in three cases: the injection product is missing; buying the shortfall would
    /// cost more gold than the player has, in which case a popup first offers to close this one and
    /// open the shop; or the total experience would pass maxExp + ampleExp - 1.
    /// </summary>
    public bool IsInjectable(Character selectedCharacter, int injectionCount)
    {
        Product product = GameDB.product.FindType(GoodsType.INSTANT, InstantType.CHARACTER_EXP_25.ToString());
        if (product == null)
        {
            return false;
        }

        // 주사기 부족 구매 필요
        int totalInvenInjectionCount = injectionCount - maxInvenItemCount;
        if (totalInvenInjectionCount > 0)
        {
            int totalPrice = (int)product.price * totalInvenInjectionCount;
            if (Lobby.inst.user.PlayUser.gold < totalPrice)
            {
                PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT
                                                  , LocalizationDB.Dynamic("알림"), LocalizationDB.Dynamic("금화부족")
                                                  , "구매하기", "취소"
                                                  , delegate
            {
                OnClickClose();

                //페이지 이동
                Singleton<LobbyPanelManager>.inst.closeAllPopupPanel();
                Lobby_Panel<Lobby_MainMenu>.inst.ShowContainer(ContainerTab.Shop, 1);
            } 
                                                  , null);

                return false;
            }
        }

        CharacterGradeData charGradeData = GameDB.character.GetCharacterGradeData(selectedCharacter.characterGrade);
        int maxExp = charGradeData.maxExp;
        int currExp = selectedCharacter.enhanceExp + ampleExp * injectionCount;

        // One injection may overshoot the max by less than ampleExp. Example: maxExp 100 and
        // enhanceExp 60: 2 injections give 110, which is at most 124 and allowed, while 3 give 135
        // and are refused.
        int overExpRange = maxExp + ampleExp - 1;

        if (currExp <= overExpRange)
        {
            return true;
        }

        return false;
    }

    
    public void OnClickPlus()
    {
        if (IsInjectable(selectedCharacter, (selectedInjectionCount + 1)) == false)
        {
            // DOComplete finishes any shake still running before a new one starts, so repeated
            // refusals don't overlap.
            expInjectionCount.transform.DOComplete();
            expInjectionCount.transform.DOShakePosition(0.5f, 3);
        }
        else
        {
            selectedInjectionCount++;
            SetBoostCount(selectedInjectionCount);
            SetExpSlider(selectedCharacter, selectedInjectionCount);
            SetUseButton(selectedInjectionCount);
        }
    }

    /// <summary>
    /// Each press or release stops the previous repeat coroutine and starts a new one. On release
    /// isPress is already false, so the new coroutine exits at once. On press the first increment
    /// happens immediately.
    /// </summary>
    private void OnPressPlus(GameObject go, bool press)
    {
        isPress = press;
        if (pressCoroutine != null)
        {
            StopCoroutine(pressCoroutine);
        }
        pressCoroutine = StartCoroutine(PressPlus());
    }

    private IEnumerator PressPlus()
    {
        float speed = pressSpeed;
        while (isPress)
        {
            speed -= pressAccel;
            OnClickPlus();
            yield return new WaitForSeconds(speed * speed);
        }
    }

    public void OnClickMinus()
    {
        // The count never goes below zero; trying to do so shakes the label instead.
        if (selectedInjectionCount - 1 < 0)
        {
            expInjectionCount.transform.DOComplete();
            expInjectionCount.transform.DOShakePosition(0.5f, 3);
        }
        else
        {
            selectedInjectionCount--;
            SetBoostCount(selectedInjectionCount);
            SetExpSlider(selectedCharacter, selectedInjectionCount);
            SetUseButton(selectedInjectionCount);
        }

    }

    private void OnPressMinus(GameObject go, bool press)
    {
        isPress = press;
        if (pressCoroutine != null)
        {
            StopCoroutine(pressCoroutine);
        }
        pressCoroutine = StartCoroutine(PressMinus());
    }

    private IEnumerator PressMinus()
    {
        float speed = pressSpeed;
        while (isPress)
        {
            speed -= pressAccel;
            OnClickMinus();
            yield return new WaitForSeconds(speed * speed);
        }
    }

    /// <summary>
    /// Refreshes the confirm button for count. If the count is above the owned tickets, the button
    /// shows the gold price, the top panel previews gold minus that price through a temporary
    /// UserAsset, and the button stays enabled. Otherwise the real currency is shown again, the
    /// button shows the use text, and it is enabled only when count is above 0.
    /// </summary>
    public void SetUseButton(int count)
    {
        bool isPayInjection = false;
        int totalInvenInjectionCount = count - maxInvenItemCount;
        if (totalInvenInjectionCount > 0)
        {
            isPayInjection = true;
        }

        // 투여하기로
        colliderConfirm.enabled = true;

        // 구매 필요
        if (isPayInjection)
        {
            Product product = GameDB.product.FindType(GoodsType.INSTANT, InstantType.CHARACTER_EXP_25.ToString());
            // Example: 3 selected with 1 owned at a price of 100 costs 2 × 100 = 200 gold.
            int totalPrice = (int)product.price * totalInvenInjectionCount;

            //gold 표시
            UserAsset userAsset = new UserAsset();
            userAsset.updateAsset(Lobby.inst.user.PlayUser);
            userAsset.gold = Lobby.inst.user.PlayUser.gold - totalPrice;

            Lobby_Panel<LobbyTopPanel>.inst.UpdateCurrency(userAsset);
            buttonDesc.text = totalPrice.ToString();
            goldIcon.SetActive(true);
            SetButtonActive(true);
        }
        // 주사기만
        else
        {
            Lobby_Panel<LobbyTopPanel>.inst.UpdateCurrency(Lobby.inst.user.PlayUser);
            buttonDesc.text = LocalizationDB.Dynamic("투여하기");
            goldIcon.SetActive(false);
            bool result = (0 < count) ? true : false;
            SetButtonActive(result);
        }
    }
    /// <summary>
    /// Tints the confirm sprite and toggles its collider, so the gray state also blocks clicks.
    /// </summary>
    private void SetButtonActive(bool isActiveState)
    {
        Color color;
        if (isActiveState)
        {
            ColorUtility.TryParseHtmlString(blueColor, out color);
        }
        else
        {
            ColorUtility.TryParseHtmlString(grayColor, out color);
        }

        buttonConfirm.color = color;
        colliderConfirm.enabled = isActiveState;
    }

    public void OnClickClose()
    {
        // Starts a FadeControl fade while the panel is active, then closes it in either case.
        if (this.gameObject.activeSelf)
        {
            this.GetComponent<FadeControl>().FadeOut();
        }
        close();
    }
}
