/*
 * Holds the character detail panel's selection state, its open and close lifecycle, and its data
 * loading. SetCharacterData refreshes products and then runs SetDataRequestAll, which fetches the
 * character list and skins in parallel. When both fetches succeed, it rebuilds recovery times,
 * stats, story, skin, dead flag and buttons. The lighter SetDataRequestCharacters and
 * SetDataRequestSkins reload one side each. Both rely on the selection and on whatever the other
 * side last loaded.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using BlackSurvival.Model;

public partial class LobbyCharacterDetail : Lobby_Panel<LobbyCharacterDetail>
{
    /// <summary>
    /// Localization keys built from a skin code padded to five digits. Example: code 123 gives
    /// Concept/Skin_Name/00123 and skinDesc_00123.
    /// </summary>
    private const string SKIN_NAME_LOCALIZE_KEY = "Concept/Skin_Name/{0:00000}";
    private const string SKIN_DESC_LOCALIZE_KEY = "skinDesc_{0:00000}";

    GameObject deadFlag;
    public LobbyCharacterDetailTooltip skinTooltip;
    public CharacterDetailSkillTooltip skillTooltip;

    private LobbyCharacterDetailStat Stat { get; set; }
    public LobbyCharacterDetailSkin Skin { get; set; }
    /// <summary>
    /// Replaced wholesale by InitCharacterList on every character fetch, so references held
    /// elsewhere can point to an older list.
    /// </summary>
    public List<Character> CharacterList { get; set; }
    public List<CharacterSkin> SkinList { get; set; }
    public int SelectedCharacterClass { get; set; }
    public CharacterClassData SelectedCharacterClassData { get; set; }


    /// <summary>
    /// Binds the Stat and Skin child views and the dead flag, then resolves the button widgets.
    /// Every later Set* call depends on this having run.
    /// </summary>
    protected override void _Awake()
    {
        SetOption(Options.Closable);
        Stat = GameUtil.Bind<LobbyCharacterDetailStat>(transform, "Stat");
        Skin = GameUtil.Bind<LobbyCharacterDetailSkin>(transform, "Skin");
        deadFlag = transform.Find("DeadFlag").gameObject;

        InitButtons();

    }

    /// <summary>
    /// Subscribes SetPromotionButton to inventory updates. OnClose removes the same handler, so
    /// opens and closes must stay paired to avoid a duplicate subscription.
    /// </summary>
    protected override void OnOpen()
    {
        if (MonoBehaviourInstance<BackKeyControl>.inst != null)
        {
            MonoBehaviourInstance<BackKeyControl>.inst.SetReturnAction(this.Hide);
        }

        if (Lobby.inst != null)
        {
            Lobby.inst.eventManager.OnUpdateInven += SetPromotionButton;
        }
    }

    protected override void OnClose()
    {
        if (MonoBehaviourInstance<BackKeyControl>.inst != null)
        {
            MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
        }

        if (Lobby.inst != null)
        {
            Lobby.inst.eventManager.OnUpdateInven -= SetPromotionButton;
        }
    }

    /// <summary>
    /// Returns to the main menu and clears the skin view and name before closing, so the next open
    /// starts without the previous character's display.
    /// </summary>
    public void Hide()
    {
        Singleton<LobbyPanelManager>.inst.openPanel(Lobby_MainMenu.inst);
        Lobby_Panel<Lobby_MainMenu>.inst.ShowBackContainer();
        Skin.Reset();
        Stat.SetCharacterName(string.Empty);
        close();
    }

    /// <summary>
    /// Sets both the class number and its data. A missing class is logged, but the number is still
    /// stored and the data is left null.
    /// </summary>
    public void SetSelectedCharacter(int selectedCharacterClass)
    {
        SelectedCharacterClass = selectedCharacterClass;
        SelectedCharacterClassData = GameDB.character.Find(selectedCharacterClass);

        if (SelectedCharacterClassData == null)
        {
            ArchLogger.Error("[LobbyCharacterDetail.SetSelectedCharacter] SelectedCharacterClassData is null");
        }
    }

    /// <summary>
    /// Full reload for a class. Products are refreshed first so that InitCharacterList, run inside
    /// SetDataRequestAll, reads current promotions when it sorts. The optional callback runs after
    /// the reload has been started.
    /// </summary>
    public void SetCharacterData(int selectedCharacterClass, bool isOwnSkin = true, Action callback = null)
    {
        SetSelectedCharacter(selectedCharacterClass);

        MonoBehaviourInstance<Lobby_Product_Manager>.inst.UpdateAllProduct((result) => {
            SetDataRequestAll(selectedCharacterClass, isOwnSkin);

            if (null != callback)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// 최초: 캐릭터 리스트, 스킬 리스트, 캐릭터 스킨
    /// </summary>
    void SetDataRequestAll(int selectedCharacterClass, bool isOwnSkin)
    {
        // Both fetches run in parallel and each reports through cb; the panel is rebuilt in the
        // success handler.
        ArchAsync.Parallel(
        (cb) =>
        {
            var request = CharacterApi.characters();

            RequestDelegate.request<CharacterApi.CharactersResult>(request, (err, res) =>
            {
                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    cb(false);
                    return;
                }

                InitCharacterList(res.characters);
                cb(true);
            });
        },
        (cb) =>
        {
            var data = GameDB.character.Find(selectedCharacterClass);
            var request = CharacterApi.skins(data.characterNum);
            RequestDelegate.request<CharacterApi.SkinsResult>(request, (err, res) =>
            {
                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    cb(false);
                    return;
                }

                // Skins are sorted ascending by skin type when there is more than one.
                if (null == SkinList)
                {
                    SkinList = new List<CharacterSkin>();
                }
                SkinList.Clear();

                SkinList = res.skins;
                if (1 < SkinList.Count)
                {
                    SkinList.Sort((x, y) => x.characterSkinType.CompareTo(y.characterSkinType));
                }
                cb(true);
            });
        }
        ).OnSuccess(() =>
        {   
            SetStat(selectedCharacterClass);
            SetCharacterStory(selectedCharacterClass);
            // Recovery times must be rebuilt before SetDeadFlag and SetButton, because both read
            // the dead status from the dictionary this fills.
            SetRecoveringTimeForCharacters();
            
            var character = CharacterList.Find(x => x.characterClass == selectedCharacterClass);
            var characterClassData = GameDB.character.Find(selectedCharacterClass);

            SetActiveCharacterSkinType(characterClassData, character);

            // When the caller passes false, the fetched list entry is pushed as the lobby's
            // entered character.
            if(!isOwnSkin)
                Lobby.inst.lobby.UpdateEnterCharacter(character);

            SetDeadFlag(selectedCharacterClass);
            // The background switches only after the buttons are set.
            SetButton(() => LobbyBackground.inst.SetBackround(LobbyBackground.BGType.CHARACTER_SELECT));
        }).Excute();
    }

    /// <summary>
    /// 부분 : 캐릭터 리스트
    /// </summary>
    public void SetDataRequestCharacters(int selectedCharacterClass)
    {
        // Reloads only the character list. The skin and its Live2D state are not reapplied, but
        // recovery times, stats, story, dead flag and buttons are.
        ArchAsync.Parallel(
        (cb) =>
        {
            var request = CharacterApi.characters();

            RequestDelegate.request<CharacterApi.CharactersResult>(request, (err, res) =>
            {
                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    cb(false);
                    return;
                }

                InitCharacterList(res.characters);
                cb(true);
            });
        }
        ).OnSuccess(() =>
        {
            var characterClassData = GameDB.character.Find(selectedCharacterClass);
            SetStat(selectedCharacterClass);
            SetCharacterStory(selectedCharacterClass);
            SetRecoveringTimeForCharacters();
            SetDeadFlag(selectedCharacterClass);
            SetButton(() => LobbyBackground.inst.SetBackround(LobbyBackground.BGType.CHARACTER_SELECT));
        })
        .Excute();
    }

    /// <summary>
    /// 부분 : 캐릭터 스킨
    /// </summary>
    public void SetDataRequestSkins(int selectedCharacterClass)
    {
        // Reloads only skins. It applies them to the entry in the existing CharacterList and reads
        // the recovery times from the last full or character load.
        ArchAsync.Parallel(
        (cb) =>
        {
            var data = GameDB.character.Find(selectedCharacterClass);
            var request = CharacterApi.skins(data.characterNum);
            RequestDelegate.request<CharacterApi.SkinsResult>(request, (err, res) =>
            {
                if (err != null)
                {
                    ArchLogger.Error(err.message);
                    cb(false);
                    return;
                }

                if (null == SkinList)
                {
                    SkinList = new List<CharacterSkin>();
                }
                SkinList.Clear();

                SkinList = res.skins;
                if (1 < SkinList.Count)
                {
                    SkinList.Sort((x, y) => x.characterSkinType.CompareTo(y.characterSkinType));
                }
                cb(true);
            });
        }
        ).OnSuccess(() =>
        {
            var character = CharacterList.Find(x => x.characterClass == selectedCharacterClass);
            var characterClassData = GameDB.character.Find(selectedCharacterClass);

            SetActiveCharacterSkinType(characterClassData, character);
            SetStat(selectedCharacterClass);
            SetCharacterStory(selectedCharacterClass);
            SetDeadFlag(selectedCharacterClass);
            SetButton(() => LobbyBackground.inst.SetBackround(LobbyBackground.BGType.CHARACTER_SELECT));
        }).Excute();
    }

    /// <summary>
    /// Swaps a changed character into the list by class and refreshes stats and buttons. The
    /// selection itself is left unchanged. Nothing is refreshed when no list has been loaded yet.
    /// </summary>
    public void UpdateSelectedCharacter(Character updateCharacter)
    {
        var isExist = null != CharacterList && CharacterList.Exists(x => x.characterClass == updateCharacter.characterClass);
        if(true == isExist)
        {
            var characterIndex = CharacterList.FindIndex(x => x.characterClass == updateCharacter.characterClass);
            
            if(-1 != characterIndex)
            {
                CharacterList[characterIndex] = updateCharacter;
            }
        }

        if (null == CharacterList)
        {
            return;
        }

        SetStat(updateCharacter.characterClass);
        SetButton();
    }

    #region 스탯
    /// <summary>
    /// Owned characters show stats at their own grade; characters that are not owned show FIVE_STAR
    /// stats.
    /// </summary>
    private void SetStat(int selectedCharacterClass)
    {
        if (IsHaveCharacter(selectedCharacterClass))
        {
            var character = CharacterList.Find(x => x.characterClass == selectedCharacterClass);
            Stat.SetStat(SelectedCharacterClassData, character.characterGrade);
        }
        else
        {
            Stat.SetStat(SelectedCharacterClassData, CharacterGrade.FIVE_STAR);
        }
    }
    #endregion

    #region 기타
    /// <summary>
    /// Runs the button refresh, then the optional follow-up.
    /// </summary>
    private void SetButton(Action callback = null)
    {
        SetButtonInfomation();

        if(null != callback)
        {
            callback();
        }
    }
    #endregion

    #region 스토리
    /// <summary>
    /// Updates the story popup only if BigPopupControl and its story view exist, passing whether
    /// the class is owned.
    /// </summary>
    void SetCharacterStory(int selectedCharacterClass)
    {
        if (null == Lobby_Panel<BigPopupControl>.inst)
        {
            return;
        }

        var lobbyStoryView = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyStoryView>();
        if (null != lobbyStoryView)
        {
            lobbyStoryView.SetCharacterStory(selectedCharacterClass, IsHaveCharacter(selectedCharacterClass));
        }
    }
    #endregion

    #region 스킬
    /// <summary>
    /// Hides the skin tooltip first so only one tooltip shows at a time. The second skill opens
    /// only when the class has exactly two skills. The number passed to Show is the 1-based skill
    /// position.
    /// </summary>
    public void ShowSkillTooltip(string optionText)
    {
        skinTooltip.SetActive(false);

        var skillDataList = GameDB.character.FindSkillData(SelectedCharacterClass);
        if (null == skillDataList || 0 == skillDataList.Count)
        {
            ArchLogger.Warning("Character SkillList is Empty!!");
            return;
        }

        if (optionText.Equals("SkillFirst"))
        {
            skillTooltip.Show(skillDataList[0], 1);
        }
        else if (2 == skillDataList.Count && optionText.Equals("SkillSecond"))
        {
            skillTooltip.Show(skillDataList[1], 2);
        }
    }
    #endregion

    #region 스킨
    /// <summary>
    /// 스킨 적용하기 (Live2D 포함)
    /// </summary>
    public void SetActiveCharacterSkinType(CharacterClassData characterClassData, Character character)
    {
        // No list entry shows the default skin as NORMAL. The default skin never uses Live2D. Any
        // other skin uses Live2D according to SkinList and the character's own status.
        if (null == character)
        {
            Skin.SetActiveCharacterSkinType(characterClassData.defaultSkinCode, false, CharacterStatus.NORMAL);
        }
        else
        {
            if (characterClassData.defaultSkinCode == character.activeCharacterSkinType)
            {
                Skin.SetActiveCharacterSkinType(characterClassData.defaultSkinCode, false, character.characterStatus);
            }
            else
            {
                Skin.SetActiveCharacterSkinType(character.activeCharacterSkinType, ActiveLive2D(character), character.characterStatus);
            }
        }
    }
    #endregion

    #region Skin tooltip
    /// <summary>
    /// Closes the skill tooltip and toggles the skin tooltip.
    /// </summary>
    public void ShowSkinTooltip()
    {
        skillTooltip.SetActive(false);
        skinTooltip.SetActive(!skinTooltip.ActiveSelf());
    }

    /// <summary>
    /// Fills the tooltip from the two padded keys above, for example skinDesc_00123 for code 123.
    /// </summary>
    public void SetSkinToolTip(int skinCode)
    {
        skinTooltip.SetTooltip(LocalizationDB.Dynamic(string.Format(SKIN_NAME_LOCALIZE_KEY, skinCode)),
                               LocalizationDB.Dynamic(string.Format(SKIN_DESC_LOCALIZE_KEY, skinCode)));
    }

    /// <summary>
    /// Returns false when skins are not loaded or the active skin is not among them; otherwise it
    /// returns the skin's activeLive2D flag.
    /// </summary>
    bool ActiveLive2D(Character character)
    {
        if (null == SkinList)
        {
            return false;
        }

        var isExistSkin = SkinList.Exists(data => data.characterSkinType == character.activeCharacterSkinType);
        if(false == isExistSkin)
        {
            return false;
        }

        var skinData = SkinList.Find(data => data.characterSkinType == character.activeCharacterSkinType);
        return skinData.activeLive2D;
    }
    #endregion

    #region 캐릭터 사망
    /// <summary>
    /// For owned or free characters, shows the dead mark and grays the skin while the recovery time
    /// lies ahead, and starts a countdown that marks the character normal when it ends. Other
    /// characters get neither mark nor gray.
    /// </summary>
    private void SetDeadFlag(int selectedCharacterClass)
    {
        if(null == MonoBehaviourInstance<Lobby_Product_Manager>.inst)
        {
            return;
        }

        var character = CharacterList.Find(x => x.characterClass == selectedCharacterClass);

        if (IsHaveCharacter(SelectedCharacterClass) || character.characterPurchaseType == CharacterPurchaseType.FREE)
        {
            var isDead = GetEnterCharacterStatus(selectedCharacterClass) == CharacterStatus.DEAD ? true : false;
            deadFlag.SetActive(isDead);
            Skin.SetGrayScale(isDead);

            if(isDead)
            {
                var newSeconds = GetToNormalAtTheTime(selectedCharacterClass) - DateTime.Now;
                // The countdown runs three seconds beyond the remaining time, truncated to whole
                // seconds. Example: 120.7 seconds left starts a 123-second countdown.
                deadFlag.GetComponent<CharacterDeadMark>().StartDeadMark((long)(newSeconds.TotalSeconds + 3), () =>
                {
                    isDead = false;
                    // When the countdown ends, the list entry is set to normal and made active
                    // locally first. The user is then saved, and only a successful reply refreshes
                    // the buttons and clears the mark and gray.
                    character.characterStatus = CharacterStatus.NORMAL;
                    character.toNormalRemainSeconds = 0;
                    Lobby.inst.user.PlayUser.activeCharacterNum = character.characterNum;
                    var request = UserApi.modify(Lobby.inst.user.PlayUser.userNum, new UserModifyModel(Lobby.inst.user.PlayUser));
                    RequestDelegate.request<UserApi.ModifyResult>(request, (err, res) =>
                    {
                        if (err != null)
                        {
                            ArchLogger.Error(err.message);
                            return;
                        }

                        Lobby.inst.user.Update(res.user);
                        SetButton();
                        deadFlag.SetActive(false);
                        Skin.SetGrayScale(false);
                    });
                });
            }
        }
        else
        {
            deadFlag.SetActive(false);
            Skin.SetGrayScale(false);
        }
    }
    #endregion
}
