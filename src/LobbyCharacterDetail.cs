/*
 * Drives the character detail panel's buttons. It fills the skill icons and arrows, decides what
 * the entry button offers for the selected character, and shows the purchase, free-trial or class
 * panel according to purchase type. It also sends the purchase, revival, skin-change and promotion
 * requests. OnClickButton routes taps by optionText to one handler each. Two fields carry state
 * between handlers: entryFlag, which SetEntryButtonDetail writes and OnclickEntry reads, and
 * recoverProductStatus, which SetRecoverProductStatus or the Ads tap sets before OnClickRecover
 * and RecoverCharacter read it. Successful replies flow back through UpdatePurchasedCharacter,
 * UpdateRecoverCharacter or ChangeEnterCharacter, and each of these reloads the panel through
 * SetCharacterData.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

using BlackSurvival.Model;

public partial class LobbyCharacterDetail : Lobby_Panel<LobbyCharacterDetail>
{
    /// <summary>
    /// Selects the revival path taken by OnClickRecover, RecoverCharacter and SetEntryButtonDetail.
    /// None is the starting value and matches no case in those switches, so a revival tap does
    /// nothing until a status has been assigned.
    /// </summary>
    private enum RecoverProductStatus
    {
        None,
        Revival_Gold,
        Revival_Free,
        Revival_Free_Ad
    }

    /// <summary>
    /// All four serialized fields in this group are reassigned by InitButtons from children of
    /// classContainer, so whatever the inspector holds is replaced once _Awake has run.
    /// </summary>
    [SerializeField]
    private UILabel promotionDesc;
    [SerializeField]
    private UILabel confidencePercent;
    [SerializeField]
    private UILabel injectionCount;
    [SerializeField]
    private GameObject iconInjection;

    public GameObject skinInfomation;
    public GameObject ArrowLeft;
    public GameObject ArrowRight;
    public GameObject classContainer;
    public GameObject purchaseContainer;
    public GameObject freeTrialContainer;
    public GameObject recoverContainer;
    public GameObject freeTrialMark;
    /// <summary>
    /// Indexed by skill position in SetButtonInfomation, so slot i shows the icon of the class's
    /// i-th skill.
    /// </summary>
    public UISprite[] skillAbility;
    public UISprite spriteEntry;
    /// <summary>
    /// Tinted with the same parsed color as spriteEntry in SetEntryButtonDetail, so the two stay
    /// visually in step.
    /// </summary>
    ArchTweenButton spriteButton;

    BoxCollider2D colliderEntry;
    BoxCollider2D colliderPromotion;


    UISlider sliderSuccess;
    public UILabel labelEntry;
    UILabel labelGoldPrice;
    UILabel labelGemPrice;
    UILabel labelFreeTrialGoldPrice;
    UILabel labelFreeTrialGemPrice;
    UILabel labelPurchase;
    UITable gradeContainer;
    UISprite spritePromotion;
    /// <summary>
    /// Maps characterClass to the gem-purchase promotion for unowned or trial characters.
    /// InitCharacterList rebuilds it on every character load and uses it as the second sort key.
    /// </summary>
    Dictionary<int, Promotion> promotionInfo = new Dictionary<int, Promotion>();

    private RecoverProductStatus recoverProductStatus = RecoverProductStatus.None;

    /// <summary>
    /// Color strings in #RRGGBBAA form, parsed with ColorUtility.TryParseHtmlString wherever the
    /// entry, promotion and ads buttons are tinted.
    /// </summary>
    public const string blueColor = "#3CA3E6FF";
    public const string grayColor = "#949494FF";
    public const string greenColor = "#42BDA2FF";
    public const string orangeColor = "#F79444FF";
    public const string redColor = "#FF0000FF";

    /// <summary>
    /// Holds the untranslated key of the entry label last set by SetEntryButtonDetail. OnclickEntry
    /// switches on this raw key, so the literals in SetEntryButton and OnclickEntry must match
    /// character for character.
    /// </summary>
    string entryFlag;

    /// <summary>
    /// SetEntryButton hides this button each time it runs, and it is shown again only from the
    /// SetAdsButton reply callback.
    /// </summary>
    public GameObject adsButton;
    public UILabel labelAdsCount;

    /// <summary>
    /// Pool of voice situations that OnClickVoice draws from at random.
    /// </summary>
    static readonly SoundTotalSituation[] voiceGroup = new[]
    {
        SoundTotalSituation.ABILLITY,
        SoundTotalSituation.LOSE,
        SoundTotalSituation.MEET,
        SoundTotalSituation.SELECT,
        SoundTotalSituation.START,
        SoundTotalSituation.WIN
    };


    /// <summary>
    /// Resolves child widgets by hierarchy path; it runs from _Awake before any Set* method touches
    /// these labels. Transform.Find returns null for a wrong path, so the .gameObject access on the
    /// injection icon throws if the hierarchy changes.
    /// </summary>
    void InitButtons()
    {
        spriteButton = spriteEntry.GetComponent<ArchTweenButton>();
        colliderEntry = spriteEntry.GetComponent<BoxCollider2D>();
        labelPurchase = GameUtil.Bind<UILabel>(purchaseContainer.transform, "Label");
        labelGoldPrice = GameUtil.Bind<UILabel>(purchaseContainer.transform, "PurchaseGold/Label");
        labelGemPrice = GameUtil.Bind<UILabel>(purchaseContainer.transform, "PurchaseDiamond/Label");
        labelFreeTrialGoldPrice = GameUtil.Bind<UILabel>(freeTrialContainer.transform, "PurchaseGold/Label");
        labelFreeTrialGemPrice = GameUtil.Bind<UILabel>(freeTrialContainer.transform, "PurchaseDiamond/Label");

        sliderSuccess = GameUtil.Bind<UISlider>(classContainer.transform, "Slider");
        gradeContainer = GameUtil.Bind<UITable>(classContainer.transform, "StarContainer");
        promotionDesc = GameUtil.Bind<UILabel>(classContainer.transform, "Promotion/Desc");
        confidencePercent = GameUtil.Bind<UILabel>(classContainer.transform, "ConfidencePercent");
        spritePromotion = GameUtil.Bind<UISprite>(classContainer.transform, "Promotion");
        colliderPromotion = GameUtil.Bind<BoxCollider2D>(classContainer.transform, "Promotion");
        iconInjection = classContainer.transform.Find("Promotion/Icon").gameObject;
        injectionCount = GameUtil.Bind<UILabel>(classContainer.transform, "Promotion/Icon/Count");
    }


    /// <summary>
    /// Refreshes the parts of the panel that depend on the current selection: skill icons, arrow
    /// visibility, the entry button state and the purchase prompt. SetButton calls it after every
    /// data load.
    /// </summary>
    public void SetButtonInfomation()
    {
        var skillList = SelectedCharacterClassData.FindSkillData();
        // Skill i is drawn into skillAbility[i], so the array needs at least as many slots as the
        // selected class has skills.
        for(int i = 0; i < skillList.Count; ++i)
        {
            skillAbility[i].spriteName = skillList[i].GetIconSprite();
            skillList[i].GetDesc();
        }
        
        ApplyArrow();
        SetEntryButton(SelectedCharacterClass);

        // Builds the same prompt text that OnClickPurchaseGold and OnClickPurchaseGem put in their
        // confirmation popups, formatted from the default skin's name.
        labelPurchase.text = Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(을)를 구매하시겠습니까?", LocalizationDB.CharacterSkinName(SelectedCharacterClassData.defaultSkinCode)));
    }

    /// <summary>
    /// Single entry point for the panel's buttons, which tell themselves apart by optionText. Cases
    /// with no match are ignored.
    /// </summary>
    public void OnClickButton(ButtonProperty property)
    {
        switch (property.optionText)
        {
            case "SkillFirst":
            case "SkillSecond":
                ShowSkillTooltip(property.optionText);
                break;
            case "SkinInfomation":
                ShowSkinTooltip();
                break;
            case "Voice":
                OnClickVoice();
                break;
            case "ArrowLeft":
            case "ArrowRight":
                // optionNumber is the index step applied in OnClickArrow, so each arrow button
                // carries its own signed offset.
                OnClickArrow(property.optionNumber);
                break;
            case "BackPage":
                this.Hide();
                break;
            case "Diary":
                OnClickDiary();
                break;
            case "Ability":
                OnclickAbility();
                break;
            case "Entry":
                OnclickEntry();
                break;
            case "Ads":
                // The status is forced to the ad path before OnClickRecover runs. The next
                // SetEntryButton call restores the free or gold path through
                // SetRecoverProductStatus.
                recoverProductStatus = RecoverProductStatus.Revival_Free_Ad;
                OnClickRecover();
                break;
            case "PurchaseGold":
                OnClickPurchaseGold();
                break;
            case "PurchaseDiamond":
                OnClickPurchaseGem();
                break;
            case "Promotion":
                Promotion();
                break;
        }
    }

    /// <summary>
    /// Shows a gold purchase confirmation. The price text is read from labelGoldPrice as filled by
    /// SetPurchasePrice or SetTreTrialPurchasePrice. The product is looked up inside the callback,
    /// so the character selected when the player confirms is the one bought.
    /// </summary>
    void OnClickPurchaseGold()
    {
        var purchaseTitle = LocalizationDB.Dynamic("캐릭터");
        var skinName = LocalizationDB.CharacterSkinName(SelectedCharacterClassData.defaultSkinCode);
        var content = Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(을)를 구매하시겠습니까?", skinName));
        var atlasName = "Lobby_Shop_Characterpack_Icon";
        var atlastType = ImageAtlasType.PRODUCT;
        var price = labelGoldPrice.text;
        var callback = new EventDelegate.Callback(() =>
        {
            var product = GameDB.product.FindCharacter(SelectedCharacterClass, PurchaseMethod.GOLD);
            // The purchase result is passed to UpdatePurchasedCharacter, which makes the new
            // character active and reloads the panel.
            MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (result) => UpdatePurchasedCharacter(result), true);
        });

        PopUpControl.inst.PurcharseCustomSpritePopup(purchaseTitle, content, string.Empty, price, PurchaseMethod.GOLD, atlasName, atlastType, callback, 21);
    }

    void OnClickPurchaseGem()
    {
        var purchaseTitle = LocalizationDB.Dynamic("캐릭터");
        var skinName = LocalizationDB.CharacterSkinName(SelectedCharacterClassData.defaultSkinCode);
        var content = Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(을)를 구매하시겠습니까?", skinName));
        var atlasName = "Lobby_Shop_Characterpack_Icon";
        var atlastType = ImageAtlasType.PRODUCT;
        // When a promotion exists, this text includes the NGUI strikethrough markup built in
        // SetPurchasePrice, so the popup shows both the old and the sale price.
        var price = labelGemPrice.text;
        var callback = new EventDelegate.Callback(() =>
        {
            var product = GameDB.product.FindCharacter(SelectedCharacterClass, PurchaseMethod.GEM);
            MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(product, (result) => UpdatePurchasedCharacter(result), true);
        });

        PopUpControl.inst.PurcharseCustomSpritePopup(purchaseTitle, content, string.Empty, price, PurchaseMethod.GEM, atlasName, atlastType, callback, 21);
    }

    /// <summary>
    /// Acts on the path chosen earlier. Free and Gold send the same Recover request for the
    /// selected class and differ only in the popup OnClickRecover showed. The ad path only starts
    /// an ad, or blocks while a match search is running.
    /// </summary>
    public void RecoverCharacter()
    {
        switch (recoverProductStatus)
        {
            case RecoverProductStatus.Revival_Free:
            case RecoverProductStatus.Revival_Gold:
                var request = CharacterApi.Recover(SelectedCharacterClass);

                RequestDelegate.request<CharacterApi.RecoverResult>(request, (err, res) =>
                {
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        return;
                    }

                    UpdateRecoverCharacter(res.character);
                });
                break;
            case RecoverProductStatus.Revival_Free_Ad:
                // Playing an ad is refused while Lobby_WaitingMatch reports a match search in
                // progress; the blocking popup is shown instead.
                if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
                {
                    Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
                }
                else
                {
                    AdManager.inst.Play();
                }
                break;
        }
    }

    /// <summary>
    /// Applies a revived character. It makes the character active and the lobby's entered
    /// character, reloads all panel data, plays the recovery animation and refreshes the ad
    /// counter.
    /// </summary>
    void UpdateRecoverCharacter(Character character)
    {
        Lobby.inst.user.PlayUser.activeCharacterNum = character.characterNum;
        Lobby.inst.lobby.UpdateEnterCharacter(character);
        SetCharacterData(character.characterClass, true);

        Lobby_Panel<LobbyRecoverAni>.inst.StartRecoveryAni();
        SetAdsButton();
    }

    /// <summary>
    /// Sends the ad-view reward request for the selected class. On success it follows the same path
    /// as a paid or free revival through UpdateRecoverCharacter.
    /// </summary>
    public void RequestAdsRecovery()
    {
        var request = UserApi.AdView(SelectedCharacterClass);

        RequestDelegate.request<UserApi.AdViewResult>(request, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            UpdateRecoverCharacter(res.character);
            
        });
    }

    /// <summary>
    /// Applies a purchase. The provided character becomes the active and entered character, a sound
    /// and reward popup confirm it, and SetCharacterData reloads products, the character list and
    /// skins.
    /// </summary>
    void UpdatePurchasedCharacter(ProductApi.PurchaseResult result)
    {
        Lobby.inst.user.PlayUser.activeCharacterNum = result.provideResult.character.characterNum;
        Lobby.inst.lobby.UpdateEnterCharacter(result.provideResult.character);
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_READY);

        PopUpControl.inst.RewardPopup(
            LocalizationDB.Dynamic("알림"),
            LocalizationDB.Dynamic("캐릭터를 구매했습니다."),
            ProductConfig.GetAtlas(ProductName.CHARACTER_PACK),
            ProductConfig.GetSpriteName(ProductName.CHARACTER_PACK));

        SetCharacterData(result.provideResult.character.characterClass, true);
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to 5 and
    /// every entry of voiceGroup can be picked.
    /// </summary>
    void OnClickVoice()
    {
        var randomVoice = voiceGroup[UnityEngine.Random.Range(0, voiceGroup.Length)];
        SoundManager.Instance.GetVoice().PlaySoundVoice_Character(SelectedCharacterClass, randomVoice);
    }

    /// <summary>
    /// Moves the selection by optionNumber within CharacterList, clamped at both ends. If the
    /// selected class is not in the list, the selection is left unchanged, but the arrows, voice
    /// and skin reload still run.
    /// </summary>
    void OnClickArrow(int optionNumber)
    {
        for(int i = 0;  i < CharacterList.Count; ++i)
        {
            if(CharacterList[i].characterClass == SelectedCharacterClass)
            {
                // Example: with five characters and the selection at index 4, an offset of +1
                // gives 5, which the Min below clamps back to 4, so the selection stays put. An
                // offset of -1 at index 0 clamps to 0 in the same way.
                var index = Mathf.Max(0, i + optionNumber);
                index = Mathf.Min(index, CharacterList.Count - 1);
                SetSelectedCharacter(CharacterList[index].characterClass);
                break;
            }
        }

        ApplyArrow();

        // Plays after the selection changes, so the voice belongs to the newly selected character.
        SoundManager.Instance.GetVoice().PlaySoundVoice_Character(SelectedCharacterClass, SoundTotalSituation.SELECT);
        // 캐릭터에게 더 필요한 데이터: ID+Skin
        SetSelectedCharacter(SelectedCharacterClass);
        // Fetches the new class's skins. On success this reapplies the skin, stats, story, dead
        // flag and buttons, and it reuses the existing CharacterList and recovery times.
        SetDataRequestSkins(SelectedCharacterClass);
    }

    /// <summary>
    /// Shows both arrows, then hides the left one at the first list position and the right one at
    /// the last. A one-element list hides both.
    /// </summary>
    void ApplyArrow()
    {
        ArrowLeft.SetActive(true);
        ArrowRight.SetActive(true);

        for (int i = 0; i < CharacterList.Count; ++i)
        {
            if (CharacterList[i].characterClass == SelectedCharacterClass)
            {
                if (i <= 0)
                {
                    ArrowLeft.SetActive(false);
                }
                if (CharacterList.Count - 1 <= i)
                {
                    ArrowRight.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Opens the stat popup and fills it at the selected character's grade if the character appears
    /// in CharacterList, whatever its purchase type. Otherwise it uses ONE_STAR.
    /// </summary>
    void OnclickAbility()
    {
        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.CharacterStatView);

        // The match compares each entry's characterClass against the class data's characterNum.
        var isHaveCharacter = CharacterList.Exists(x => x.characterClass == SelectedCharacterClassData.characterNum);
        if (isHaveCharacter)
        {
            var haveCharData = CharacterList.Find(x => x.characterClass == SelectedCharacterClassData.characterNum);
            Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst(BigPopupCategory.CharacterStatView)
                                            .GetComponent<CharacterStatView>()
                                            .SetCharacterData(SelectedCharacterClassData, haveCharData.characterGrade);
        }
        else
        {
            Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst(BigPopupCategory.CharacterStatView)
                                            .GetComponent<CharacterStatView>()
                                            .SetCharacterData(SelectedCharacterClassData, CharacterGrade.ONE_STAR);
        }
    }

    /// <summary>
    /// Acts on the entry label key stored in entryFlag. Nothing happens while a match search is in
    /// progress.
    /// </summary>
    void OnclickEntry()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        // Keys not listed here, such as the in-use and unavailable states set by SetEntryButton,
        // fall to default and do nothing.
        switch (entryFlag)
        {
            case "출전하기":
            case "스킨 변경":
                ChangeSkin();
                break;
            case "부활":
                SetRecoverProductStatus();
                OnClickRecover();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Activates the skin currently chosen in the Skin view. On success it records it on the list
    /// entry, pushes that entry as the lobby's entered character, then saves the user and reloads
    /// through ChangeEnterCharacter.
    /// </summary>
    void ChangeSkin()
    {
        // Looked up before the request so the callback mutates the same list object that the rest
        // of the panel reads.
        var changeCharacter = CharacterList.Find(x => x.characterClass == SelectedCharacterClass);

        var request = CharacterApi.activate(Skin.ActiveCharacterSkinType);
        RequestDelegate.request<CharacterApi.ActivateResult>(request, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            changeCharacter.activeCharacterSkinType = Skin.ActiveCharacterSkinType;
            Lobby.inst.lobby.UpdateEnterCharacter(changeCharacter);
            ChangeEnterCharacter(changeCharacter);
            SetEntryButton(SelectedCharacterClass);
        });
    }

    /// <summary>
    /// Runs a user save and a skin fetch in parallel; each task reports success or failure through
    /// cb. The success handler reloads the panel for the character and confirms with an alert and
    /// sound.
    /// </summary>
    void ChangeEnterCharacter(Character character)
    {
        ArchAsync.Parallel(
            (cb) =>
            {
                // Sends the current PlayUser state as the modification body.
                var request = UserApi.modify(Lobby.inst.user.PlayUser.userNum, new UserModifyModel(Lobby.inst.user.PlayUser));

                RequestDelegate.request<UserApi.ModifyResult>(request, (err, res) =>
                {
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        cb(false);
                        return;
                    }

                    cb(true);
                });

            },
            (cb) =>
            {
                var request = CharacterApi.skins(SelectedCharacterClassData.characterNum);

                RequestDelegate.request<CharacterApi.SkinsResult>(request, (err, res) =>
                {
                    if (err != null)
                    {
                        ArchLogger.Error(err.message);
                        cb(false);
                        return;
                    }

                    cb(true);
                });
            }).OnSuccess(() =>
            {
                SetCharacterData(character.characterClass, true);
                PopUpControl.inst.Alert(LocalizationDB.Dynamic("스킨 변경 및 출전 캐릭 변경 성공"));
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_READY);
            }).Excute();
    }

    /// <summary>
    /// Shows the confirmation popup for the current revival path. Confirming calls
    /// RecoverCharacter, which reads recoverProductStatus again, so the status must not change
    /// between the popup and the confirm tap.
    /// </summary>
    public void OnClickRecover()
    {
        switch (recoverProductStatus)
        {
            case RecoverProductStatus.Revival_Free:
                // The free path passes an empty count string to the popup.
                string maxGoldCount = string.Empty;
                PopUpControl.inst.CustomImagePopup(
                    ButtonCountType.ONE,
                    PopupTitleType.NOTITLE,
                    LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Recovery_PopUp, "Title"),
                    LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Recovery_PopUp, "DeadGold"),
                    maxGoldCount,
                    ImageAtlasType.PRODUCT,
                    "Common_Icon_Ars48",
                    "확인",
                    "취소",
                     new EventDelegate.Callback(() => RecoverCharacter()),
                    null);
                break;
            case RecoverProductStatus.Revival_Gold:
                PopUpControl.inst.PurcharseCustomSpritePopup(
                    LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Recovery_PopUp, "Title"),
                    LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Recovery_PopUp, "DeadGold"),
                    string.Empty,
                    GameDB.product.FindCharacterRecover().price,
                    PurchaseMethod.GOLD,
                    "Common_Icon_Ars48",
                    ImageAtlasType.PRODUCT,
                    new EventDelegate.Callback(() => RecoverCharacter()),
                    21);
                break;
            case RecoverProductStatus.Revival_Free_Ad:
                string adCount = string.Empty;
                // When the remaining ad count is at or above the maximum, only the count is shown.
                // Otherwise a second line gives the time until the next recharge. Example: with a
                // maximum of 10 and 10 remaining there is one line; with 3 remaining the recharge
                // time is appended.
                if (Lobby.inst.user.PlayUser.maxAdViewCount <= Lobby.inst.user.PlayUser.GetRemainAdViewCount())
                {
                    // The [FFFFFF]…[-] pair is NGUI color markup that renders the wrapped text in
                    // white.
                    adCount = string.Format("[FFFFFF]{0}[-]", LocalizationDB.StringFormat("광고를 시청합니다.\\n남은 지원 횟수 : {0}회", Lobby.inst.user.PlayUser.GetRemainAdViewCount()));
                }
                else
                {
                    adCount = string.Format("[FFFFFF]{0}\n{1}[-]", LocalizationDB.StringFormat("광고를 시청합니다.\\n남은 지원 횟수 : {0}회", Lobby.inst.user.PlayUser.GetRemainAdViewCount())
                                                                , GetCharRechargeAdTimeTextPerSecond(Lobby.inst.user.PlayUser.AdRechargeTime()));
                }

                PopUpControl.inst.CustomImagePopup(
                    ButtonCountType.ONE,
                    PopupTitleType.NOTITLE,
                    LocalizationControl.GetTextData(eTextPath_01.Lobby_RUI, eTextPath_02.Recovery_PopUp, "Title"),
                    adCount,
                    string.Empty,
                    ImageAtlasType.PRODUCT,
                    "Common_Icon_Ars48",
                    "확인",
                    "취소",
                    new EventDelegate.Callback(() => RecoverCharacter()),
                    null
                    );
                break;
        }

    }

    /// <summary>
    /// Formats the time left until expirationTime in its largest whole unit, rounding days, hours
    /// and minutes up by one. Example: 1 day 3 hours passes 2 to the day key, and 30 minutes 10
    /// seconds passes 31 to the minute key. Below one minute the seconds component is used and
    /// clamped at 0, so an expired time shows 0.
    /// </summary>
    string GetBoosterItemRemainTime(DateTime expirationTime)
    {
        TimeSpan remainTime = expirationTime - DateTime.Now;
        string remainTimeText = string.Empty;
        if(remainTime >= TimeSpan.FromDays(1))
        {
            remainTimeText = LocalizationDB.StringFormat("몇일뒤", remainTime.Days + 1);
        }
        else if(remainTime >= TimeSpan.FromHours(1))
        {
            remainTimeText = LocalizationDB.StringFormat("몇시간뒤", remainTime.Hours + 1);
        }
        else if(remainTime >= TimeSpan.FromMinutes(1))
        {
            remainTimeText = LocalizationDB.StringFormat("몇분뒤", remainTime.Minutes + 1);
        }
        else
        {
            int remainSeconds = remainTime.Seconds;
            if (remainTime.Seconds < 0)
            {
                remainSeconds = 0;
            }
            remainTimeText = LocalizationDB.StringFormat("몇초뒤", remainSeconds);
        }
       
        return remainTimeText;
    }

    /// <summary>
    /// Formats a recharge span without rounding, using TimeSpan components. Example: 1 hour 5
    /// minutes passes 1 and 5 to the hour key. A span under one minute, including a negative one,
    /// falls to the seconds branch and passes the Seconds component as is.
    /// </summary>
    public string GetCharRechargeAdTimeTextPerSecond(TimeSpan remainTime)
    {
        string remainTimeText = string.Empty;
        if (remainTime >= TimeSpan.FromHours(1))
        {
            remainTimeText = LocalizationDB.StringFormat("몇시간뒤충전", remainTime.Hours, remainTime.Minutes);
        }
        else if (remainTime >= TimeSpan.FromMinutes(1))
        {
            remainTimeText = LocalizationDB.StringFormat("몇분뒤충전", remainTime.Minutes);
        }
        else
        {
            remainTimeText = LocalizationDB.StringFormat("몇초뒤충전", remainTime.Seconds);
        }

        return remainTimeText;
    }

    /// <summary>
    /// Decides the entry button's label, color and clickability for a class. It sets the revival
    /// path and class container first, because SetEntryButtonDetail reads recoverProductStatus when
    /// the character is dead.
    /// </summary>
    public void SetEntryButton(int selectedCharacterClass)
    {
        SetRecoverProductStatus();
        SetClassContainer();
        // Hidden here on every refresh; only the dead branch below turns it back on, through
        // SetAdsButton.
        adsButton.SetActive(false);

        var skin = CharacterList.Find(x => x.characterClass == selectedCharacterClass);

        // A non-default active skin fills the skin tooltip, and the isSkin flag then makes
        // SetEntryButtonDetail show its trigger.
        var isSkin = !GameDB.character.IsDefaultSkin(skin.activeCharacterSkinType);
        if(isSkin)
        {
            SetSkinToolTip(skin.activeCharacterSkinType);
        }

        // Trial characters can enter even though IsHaveCharacter counts only FREE and PURCHASED as
        // owned.
        if (IsHaveCharacter(SelectedCharacterClass) || skin.characterPurchaseType == CharacterPurchaseType.TRIAL)
        {
            // The dead check comes before the already-entered check, so a dead entered character
            // shows the revival option rather than the in-use state.
            if (GetEnterCharacterStatus(selectedCharacterClass) == CharacterStatus.DEAD)
            {

                SetEntryButtonDetail("부활", greenColor, true, true, isSkin);
                SetAdsButton();
            }
            else if (selectedCharacterClass == Lobby.inst.lobby.EnterCharacter.characterClass)
            {
                SetEntryButtonDetail("출전중", grayColor, false, false, isSkin);
            }
            else
            {
                SetEntryButtonDetail("출전하기", blueColor, true, false, isSkin);
            }
        }
        else
        {
            SetEntryButtonDetail("출전불가", grayColor, false, false, isSkin);
        }
    }

    /// <summary>
    /// Saves the user and uses the reply to refresh the local user before reading the ad counters.
    /// The button is then shown only outside the herbivore league and only without a REVIVE
    /// membership.
    /// </summary>
    void SetAdsButton()
    {
        var request = UserApi.modify(Lobby.inst.user.PlayUser.userNum, new UserModifyModel(Lobby.inst.user.PlayUser));
        RequestDelegate.request<UserApi.ModifyResult>(request, (err, res) =>
        {
            if (err != null)
            {
                ArchLogger.Error(err.message);
                return;
            }

            Lobby.inst.user.Update(res.user);

            if (!Lobby.inst.user.IsHerbivoreLeague)
            {
                // A REVIVE membership already makes revival free in SetRecoverProductStatus, so
                // the ad button is hidden for membership holders.
                var recoveryEnable = Lobby.inst.inven.HasMembership(MembershipType.REVIVE) ? false : true;
                // 부활 광고 가능 유무
                adsButton.SetActive(recoveryEnable);

                bool bEnabledAD;
                Color spriteColor;
                // With views remaining, the label shows the count over 10, the button is tinted
                // green and its collider is enabled.
                if (0 < Lobby.inst.user.PlayUser.GetRemainAdViewCount())
                {
                    labelAdsCount.text = string.Format("{0} / 10", Lobby.inst.user.PlayUser.GetRemainAdViewCount());
                    adsButton.GetComponent<UISprite>().GrayScale(true);
                    ColorUtility.TryParseHtmlString(greenColor, out spriteColor);
                    bEnabledAD = true;
                }
                else
                {
                    TimeSpan remainTime = Lobby.inst.user.PlayUser.AdRechargeTime();
                    string rechargeTimeText = string.Empty;
                    // Example: 1 day 5 hours left uses the day and hour format; 2 hours 30 minutes
                    // uses hours and minutes; zero or negative time shows the 무기한 key.
                    if (remainTime.Days > 0)
                    {
                        rechargeTimeText = LocalizationDB.StringFormat("{0}일 {1}시간 남음", remainTime.Days, remainTime.Hours);
                    }
                    else if (remainTime.TotalMilliseconds > 0)
                    {
                        rechargeTimeText = LocalizationDB.StringFormat("{0}시간 {1}분 남음", remainTime.Hours, remainTime.Minutes);
                    }
                    else
                    {
                        rechargeTimeText = LocalizationDB.Dynamic("무기한");
                    }

                    labelAdsCount.text = rechargeTimeText;
                    ColorUtility.TryParseHtmlString(grayColor, out spriteColor);
                    bEnabledAD = false;
                }

                // The collider controls whether the button can be tapped, and the color signals
                // that state.
                adsButton.GetComponent<BoxCollider2D>().enabled = bEnabledAD;
                adsButton.GetComponent<UISprite>().color = spriteColor;
                
            }
            else
            {
                adsButton.SetActive(false);
            }
        });
    }

    /// <summary>
    /// Revival is free in the herbivore league or with a REVIVE membership, and costs gold
    /// otherwise. The ad path is never chosen here.
    /// </summary>
    void SetRecoverProductStatus()
    {
        if (LeagueExtension.IsHerbivoreLeague(Lobby.inst.user.PlayUser.league) || Lobby.inst.inven.HasMembership(MembershipType.REVIVE))
        {
            recoverProductStatus = RecoverProductStatus.Revival_Free;
        }
        else
        {
            recoverProductStatus = RecoverProductStatus.Revival_Gold;
        }
    }

    public void SetActiveSkinTooltip(bool value)
    {
        skinInfomation.SetActive(value);
    }

    /// <summary>
    /// Shows one of three containers by purchase type. FREE and PURCHASED show grade, progress and
    /// promotion; TRIAL shows trial prices and the trial mark; NONE shows purchase prices. Any
    /// other value leaves the containers as they were.
    /// </summary>
    void SetClassContainer()
    {
        var character = CharacterList.Find(x => x.characterClass == SelectedCharacterClass);
        // 구매 상태에 따른 처리
        switch(character.characterPurchaseType)
        {
            case CharacterPurchaseType.FREE:
            case CharacterPurchaseType.PURCHASED:
                purchaseContainer.SetActive(false);
                classContainer.SetActive(true);
                freeTrialContainer.SetActive(false);
                freeTrialMark.SetActive(false);

                SetSuccessPercent();
                SetGrade();
                SetPromotionButton();
                break;
            case CharacterPurchaseType.TRIAL:
                purchaseContainer.SetActive(false);
                classContainer.SetActive(false);
                freeTrialContainer.SetActive(true);
                freeTrialMark.SetActive(true);

                SetTreTrialPurchasePrice();
                break;
            case CharacterPurchaseType.NONE:
                purchaseContainer.SetActive(true);
                classContainer.SetActive(false);
                freeTrialContainer.SetActive(false);
                freeTrialMark.SetActive(false);

                SetPurchasePrice();
                break;
        }
    }

    /// <summary>
    /// Shows adaptation progress toward the next grade as a percentage and on the slider.
    /// </summary>
    void SetSuccessPercent()
    {
        var character = CharacterList.Find(x => x.characterClass == SelectedCharacterClass);
        float ratio = 100f;
        StringBuilder percent = new StringBuilder();
        var data = GameDB.character.GetCharacterGradeData(character.characterGrade);

        // Guards division by zero; a maxExp of 0 or less leaves ratio at 100f.
        if (data.maxExp > 0)
        {
            ratio = (float)character.enhanceExp / (float)data.maxExp;
        }

        percent.Append(LocalizationDB.Dynamic("적응도"));
        percent.Append(" : ");

        // Percentages strictly between 0 and 1 are shown with one decimal so small progress does
        // not read as 0. Example: 3 of 500 exp gives 0.6, printed as 0.6; 250 of 500 gives 50,
        // printed as the integer 50.
        if(0f < ratio * 100f && ratio * 100f < 1f)
        {
            percent.Append((ratio * 100f).ToString("N1"));
        }
        else
        {
            percent.Append((int)(ratio * 100f));
        }

        percent.Append("%");
        confidencePercent.text = percent.ToString();

        // The percentage is hidden at FIVE_STAR.
        confidencePercent.enabled = character.characterGrade == CharacterGrade.FIVE_STAR ? false : true;
        // Mathf.Lerp clamps its t argument to 0–1, so the bar fills at most to 0.95. Example:
        // ratio 0.5 gives 0.475.
        sliderSuccess.value = Mathf.Lerp(0f, 0.95f, ratio);
    }

    /// <summary>
    /// Activates the first N star children, where N is the grade's integer value; for example, a
    /// value of 3 shows children 0 to 2. Reposition then re-lays out the table so hidden stars
    /// leave no gaps.
    /// </summary>
    void SetGrade()
    {
        var character = CharacterList.Find(x => x.characterClass == SelectedCharacterClass);
        int grade = (int)character.characterGrade;

        for (int i = 0; i < gradeContainer.transform.childCount; ++i)
        {
            if (i < grade)
                (gradeContainer.transform.GetChild(i)).gameObject.SetActive(true);
            else
                (gradeContainer.transform.GetChild(i)).gameObject.SetActive(false);
        }

        gradeContainer.Reposition();
    }

    /// <summary>
    /// Sets the promotion button for the selected character. While the panel is open this also runs
    /// on every inventory update, which keeps the ticket count current.
    /// </summary>
    void SetPromotionButton()
    {
        // Hidden first so each early return below leaves the injection icon off.
        iconInjection.SetActive(false);

        var character = CharacterList.Find(x => x.characterClass == SelectedCharacterClass);
        if (character == null)
        {
            ArchLogger.Error("[LobbyCharaterDetailButtons.SetPromotionButton] selectedCharacter is null");
            return;
        }

        if (character.characterGrade == CharacterGrade.FIVE_STAR)
        {
            promotionDesc.text = LocalizationDB.Dynamic("진급완료");
            SetActivePromotionButton(grayColor, false);
            return;
        }

        if (GetEnterCharacterStatus(SelectedCharacterClass) == CharacterStatus.DEAD)
        {
            promotionDesc.text = LocalizationDB.Dynamic("사망");
            SetActivePromotionButton(grayColor, false);
            return;
        }

        CharacterGradeData gradeData = GameDB.character.GetCharacterGradeData(character.characterGrade);
        // This is the same exp test Promotion uses to choose between enhancing directly and
        // opening the injection popup, so the label and the action agree only while both tests
        // stay identical.
        bool isUseGoldProduct = character.enhanceExp >= gradeData.maxExp;

        SetActivePromotionButton(blueColor, true);

        if (isUseGoldProduct)
        {
            promotionDesc.text = LocalizationDB.Dynamic("진급");
        }
        else
        {
            // Counts the player's CHARACTER_EXP_25 tickets. No inventory entry shows as 0.
            InvenGoods currCount = Lobby.inst.inven.GetInvenGoods(GoodsType.TICKET, TicketType.CHARACTER_EXP_25.ToString());

            int count = 0;
            if (currCount != null)
                count = currCount.amount;   // m개
            promotionDesc.text = string.Empty;
            injectionCount.text = LocalizationDB.StringFormat("{0}개", count);

            iconInjection.SetActive(true);
        }
    }


    /// <summary>
    /// Tints the promotion sprite and enables or disables its collider. If the color string fails
    /// to parse, the out value is used as the API returns it.
    /// </summary>
    void SetActivePromotionButton(string color, bool value)
    {
        Color promotionColor;
        ColorUtility.TryParseHtmlString(color, out promotionColor);
        spritePromotion.color = promotionColor;
        colliderPromotion.enabled = value;
    }

    /// <summary>
    /// Fills the purchase container's gold and gem price labels. A gem promotion turns the gem
    /// label into the NGUI strikethrough old price followed by the sale price. Example: price 500
    /// with a sale price of 400 shows [s]500[/s] 400.
    /// </summary>
    void SetPurchasePrice()
    {
        var goldPrice = GameDB.product.FindCharacter(SelectedCharacterClass, PurchaseMethod.GOLD).price.ToString();

        var gemProduct = GameDB.product.FindCharacter(SelectedCharacterClass, PurchaseMethod.GEM);
        var gemPrice = gemProduct.price.ToString();
        var gemProductId = GameDB.product.FindCharacter(SelectedCharacterClass, PurchaseMethod.GEM).productId;

        var isExistPromotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsExistPromotion(gemProductId);
        if (isExistPromotion)
        {
            var promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(gemProductId);
            gemPrice = string.Format("[s]{0}[/s] {1}", gemProduct.price, promotion.getSalePrice(gemProduct).ToString());
        }

        labelGoldPrice.text = goldPrice;
        labelGemPrice.text = gemPrice;
    }

    /// <summary>
    /// Same prices as SetPurchasePrice, but written to both the trial and the regular labels,
    /// because the purchase popups read their price from labelGoldPrice and labelGemPrice.
    /// </summary>
    void SetTreTrialPurchasePrice()
    {
        var goldPrice = GameDB.product.FindCharacter(SelectedCharacterClass, PurchaseMethod.GOLD).price.ToString();

        var gemProduct = GameDB.product.FindCharacter(SelectedCharacterClass, PurchaseMethod.GEM);
        var gemPrice = gemProduct.price.ToString();
        var gemProductId = GameDB.product.FindCharacter(SelectedCharacterClass, PurchaseMethod.GEM).productId;

        var isExistPromotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.IsExistPromotion(gemProductId);
        if (isExistPromotion)
        {
            var promotion = MonoBehaviourInstance<Lobby_Product_Manager>.inst.GetPromotion(gemProductId);
            gemPrice = string.Format("[s]{0}[/s] {1}", gemProduct.price, promotion.getSalePrice(gemProduct).ToString());
        }

        labelFreeTrialGoldPrice.text = labelGoldPrice.text = goldPrice;
        labelFreeTrialGemPrice.text = labelGemPrice.text = gemPrice;
    }

    // 출전중, 출전하기
    public void SetEntryButtonDetail(string text, string color, bool buttonEnabled, bool isDead, bool isSkin)
    {
        // Stores the key before translation so OnclickEntry can match the literal regardless of
        // language.
        entryFlag = text;
        labelEntry.text = LocalizationDB.Dynamic(text);

        Color entryColor;
        // Parses the caller's color; the gold revival case below overrides it with orange.
        ColorUtility.TryParseHtmlString(color, out entryColor);
        colliderEntry.enabled = buttonEnabled;

        if (isDead)
        {
            // For a dead character, the revival container shows either the free label with the
            // ampoule icon (keeping the caller's color) or the recover product's gold price with
            // the gold icon (tinted orange).
            switch(recoverProductStatus)
            {
                case RecoverProductStatus.Revival_Free:
                    SetRecoverDetail(LocalizationDB.Dynamic("무료"), "Common_Icon_Ampoule");
                    break;
                case RecoverProductStatus.Revival_Gold:
                    SetRecoverDetail(GameDB.product.FindCharacterRecover().price.ToString(), "Common_Icon_Gold");
                    ColorUtility.TryParseHtmlString(orangeColor, out entryColor);
                    break;
            }
        }

        spriteEntry.color = entryColor;
        spriteButton.color = entryColor;
        // When dead, the text label is hidden and the revival container takes its place on the
        // button.
        labelEntry.enabled = isDead ? false : true;
        recoverContainer.SetActive(isDead);
        SetActiveSkinTooltip(isSkin);
    }

    /// <summary>
    /// Looks up the price label and icon by path on each call, so those child names must exist
    /// under recoverContainer.
    /// </summary>
    void SetRecoverDetail(string price, string spriteName)
    {
        recoverContainer.transform.Find("LabelPrice").GetComponent<UILabel>().text = price;
        recoverContainer.transform.Find("LabelPrice/SpritePrice").GetComponent<UISprite>().spriteName = spriteName;
    }
    void OnClickDiary()
    {
        Lobby_Panel<BigPopupControl>.inst.open(BigPopupCategory.StoryView);
    }

    /// <summary>
    /// Promotes the selected character. With full exp it sends Enhance under a loading overlay and
    /// plays the promotion animation. Otherwise it opens the injection popup. It is refused while a
    /// match search is in progress.
    /// </summary>
    void Promotion()
    {
        if (Lobby_Panel<Lobby_WaitingMatch>.Instance.IsWaiting())
        {
            Lobby_Panel<Lobby_WaitingMatch>.Instance.ShowBlockingPopUp();
            return;
        }

        var selectedCharacter = CharacterList.Find(x => x.characterClass == SelectedCharacterClass);
        CharacterGradeData gradeData = GameDB.character.GetCharacterGradeData(selectedCharacter.characterGrade);
        bool isUseGoldProduct = selectedCharacter.enhanceExp >= gradeData.maxExp;

        if (isUseGoldProduct)
        {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
            var request = CharacterApi.Enhance(selectedCharacter.characterClass);

            RequestDelegate.request<CharacterApi.EnhanceResult>(request, (err, res) =>
            {
                // The overlay is removed before the error check, so it clears on failure as well
                // as on success.
                MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    return;
                }

                // selectedCharacter was captured before the request, so its grade is the grade
                // before promotion, while res.character carries the new grade.
                Lobby_Panel<LobbyPromotionAni>.inst.SetAni(true, res.character, res.character.characterGrade, selectedCharacter.characterGrade);
            });
        }
        else
        {
            Lobby_Panel<LobbyPromotionPopup>.Instance.OpenInjectionPopUp(selectedCharacter);
        }
    }
}
