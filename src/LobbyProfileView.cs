/*
 * A lobby pop-up that shows the player's profile: nickname, researcher level with experience
 * progress and next-level reward, games played and won, and the portrait of the most-played
 * character. RequestData fetches the play counts and the owned characters in parallel, and Init
 * fills the labels from those results and from the lobby's user data only after both requests
 * succeed. While the view is enabled it listens for user updates to refresh the nickname, and
 * OnClose hides the tooltips and removes that listener.
 */
using BlackSurvival.Model;
using Valvador;
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyProfileView : BigPopUpView
{
    public UILabel nickName;

    public UILabel level;
    public UILabel reward;

    public UILabel totalPlayCount;
    public UILabel totalWinCount;

    public UILabel currentExp;
    public UILabel remainExp;

    public UILabel mostCharacterName;
    public UILabel mostPlayedCharacterCount;

    public UILabel noneMostCharacter;
    public UITexture mostCharacter;
    public UISprite rightLevelIcon;
    public UISprite leftLevelIcon;
    public UISprite rewardIcon;

    public UISlider silderExp;

    public GameObject tooltipLevel;
    public GameObject tooltipTotalPlayCount;
    public GameObject tooltipTotalWinCount;

    /// <summary>
    /// Maps a tooltip button's optionText to the object that button toggles, so the keys must match
    /// the buttons' optionText exactly.
    /// </summary>
    private Dictionary<string, GameObject> tooltips = new Dictionary<string, GameObject>();
    private CharacterPlayCount characterPlayCount;
    private NicknameChange nicknameChange;
    private List<Character> characterList;

    private void Awake()
    {
        tooltips.Add("Level", tooltipLevel);
        tooltips.Add("BattleCount", tooltipTotalPlayCount);
        tooltips.Add("WinCount", tooltipTotalWinCount);
    }

    private void Init()
    {
        if (Lobby.inst == null)
        {
            ArchLogger.Error("[LobbyProfileView.Init] lobby inst is null");
            return;
        }

        nicknameChange = new NicknameChange(this);

        nickName.text = Lobby.inst.user.Nickname;
        
        // The level is derived from total researcher experience, and the experience shown is only
        // what was gained within that level, e.g. a total of 1250 at a level starting at 1000
        // shows 250.
        int levelValue = GameDB.researcherLevel.GetLevel(Lobby.inst.user.PlayUser.researcherExp);
        ResearcherLevelData currentLevelData = GameDB.researcherLevel.GetLevelData(levelValue);

        int currentExpValue = Lobby.inst.user.PlayUser.researcherExp - currentLevelData.minExp;

        level.text = levelValue.ToString();
        currentExp.text = currentExpValue.ToString();

        ResearcherLevelData nextLevelData = GameDB.researcherLevel.GetNextLevelData(levelValue);
        
        // Clamped so the label never goes negative when the total already reaches the next level's
        // minimum.
        int remainExpValue = Mathf.Max(0, nextLevelData.minExp - Lobby.inst.user.PlayUser.researcherExp);

        remainExp.text = remainExpValue.ToString();
        reward.text = nextLevelData.rewardGoods.amount.ToString();
        // Gained over gained plus remaining is the progress across the level's span, e.g. 250
        // gained and 750 remaining gives 0.25.
        silderExp.value = (float)currentExpValue / (float)(remainExpValue + currentExpValue);
        
        // At the level just below maxLevel, these lines overwrite the values set above: both
        // experience labels read zero, the bar is full, and the reward icon is hidden with
        // localized text in place of the amount.
        if (levelValue == GameDB.researcherLevel.maxLevel - 1)
        {
            remainExp.text = currentExp.text = "0";
            silderExp.value = 1.0f;
            rewardIcon.enabled = false;
            reward.text = LocalizationDB.Dynamic("없음");
        }

        rightLevelIcon.spriteName = GameDB.researcherLevel.GetLevelIconName(levelValue);
        leftLevelIcon.spriteName = GameDB.researcherLevel.GetLevelIconName(levelValue);

        // Both fields are set only by the RequestData callbacks, which run before Init is called.
        if (characterPlayCount != null && characterList != null)
        {
            totalPlayCount.text = characterPlayCount.totalPlayCount.ToString();
            totalWinCount.text = characterPlayCount.winCount.ToString();

            mostPlayedCharacterCount.text = LocalizationDB.StringFormat("{0}회",characterPlayCount.mostPlayedCharacterCount);

            // A count above zero means the player has played some character, so the portrait is
            // shown instead of the placeholder label.
            bool isOnePlay = characterPlayCount.mostPlayedCharacterCount > 0 ? true : false;

            noneMostCharacter.enabled = !isOnePlay;
            // Cleared first so a previous portrait does not stay visible if the lookup below
            // returns early.
            mostCharacter.mainTexture = null;

            if (isOnePlay)
            {
                var characterData = GameDB.character.Find((int)characterPlayCount.mostPlayedCharacter);
                if (characterData == null)
                {
                    ArchLogger.Error("[LobbyProfileView.Init] characterData is null");
                    return;
                }

                mostCharacterName.text = characterData.Name;

                // The owned character of that class supplies its active skin, and the data's
                // default skin is used if the player has no such character in the list.
                var character = characterList.Find(
                    x => x.characterClass == characterData.characterNum);

                var characterSkintexture = character == null ?
                    characterData.DefaultSkin :
                    GameDB.character.GetSkinTexture(character.activeCharacterSkinType);

                mostCharacter.mainTexture = characterSkintexture;
            }
            else
            {
                mostCharacterName.text = string.Empty;
            }
        }

    }

    private void OnEnable()
    {
        // Paired with the removal in OnClose; without that removal, each enable would add another
        // handler.
        Lobby.inst.eventManager.OnUpdateUser += UpdateNickName;
    }

    protected override void OnOpen()
    {
        
    }

    public override void RequestData(Action<bool> responsedCallback)
    {
        // Once play counts are stored, reopening the view skips both requests.
        if (characterPlayCount != null)
        {
            return;
        }

        // Each branch reports through its own cb, and OnSuccess runs Init. On error, a branch also
        // calls responsedCallback(false) directly before cb(false).
        ArchAsync.Parallel(
            cb =>
            {
                var request = UserApi.characterPlayCount();
                RequestDelegate.request(request,
                    (RequestDelegateError err, UserApi.CharacterPlayCountResult res) =>
                    {
                        if (err != null)
                        {
                            ArchLogger.Error(err.message);
                            responsedCallback(false);
                            cb(false);
                            return;
                        }

                        // Stored before cb, so Init can read it, and it makes the check at the top
                        // of RequestData skip later requests.
                        characterPlayCount = res.characterPlayCount;
                        cb(true);
                    });
            },
            cb =>
            {
                var request = CharacterApi.characters();
                RequestDelegate.request(request,
                    (RequestDelegateError err, CharacterApi.CharactersResult res) =>
                    {
                        if (err != null)
                        {
                            ArchLogger.Error(err.message);
                            responsedCallback(false);
                            cb(false);
                            return;
                        }

                        characterList = res.characters;
                        cb(true);
                    });
            })
        .OnSuccess(
            () => { Init(); }
        )
        .Excute(responsedCallback);

    }

    private void UpdateNickName()
    {
        nickName.text = Lobby.inst.user.Nickname;
    }

    protected override void OnClose()
    {
        tooltipLevel.SetActive(false);
        tooltipTotalPlayCount.SetActive(false);
        tooltipTotalWinCount.SetActive(false);

        Lobby.inst.eventManager.OnUpdateUser -= UpdateNickName;
    }


    public void OnClickToolTip(ButtonProperty property)
    {
        if (tooltips.ContainsKey(property.optionText))
        {
            // Flips the mapped tooltip's visibility, and optionText values that are not in the map
            // are ignored.
            tooltips[property.optionText].SetActive(!tooltips[property.optionText].activeSelf);
        }
    }

    public void OnClickNickName()
    {
        // nicknameChange is created in Init, so this handler depends on Init having run.
        nicknameChange.OnClickShowNickNamePopUp();
    }
}
