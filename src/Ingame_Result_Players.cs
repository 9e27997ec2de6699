/*
 * Fills a ten-row end-of-match result panel from FieldCharacterStatus records. When the panel
 * wakes, Ingame_Result_Players builds one PlayStatusDetail per row, and each row caches its
 * labels, sprites and equipment slots by fixed child paths. UpdatePlayerStatus sorts the incoming
 * statuses by rank, pushes one into each row in order, and hides rows with no data. Nicknames
 * reported through UserLeft are stored and re-applied as a gray name on every update, because
 * SetupInfo restores the original color. The detail button switches all rows between the summary
 * view and a stat and equipment view.
 */
using System.Collections.Generic;
using System.Linq;
using BlackSurvival.Model;
using System;
using UnityEngine;

public struct PlayStatusDetail
{
    public string nickname;

    Transform Parent;
    UISprite RankIcon;
    UISprite SeasonRewardIcon;
    UILabel RankLabel;
    UITexture CharProfile;
    UILabel NickName;
    UILabel Description;
    UILabel Level;
    UILabel TopFaimilarityType;
    UILabel TopFaimilarity;
    UILabel UserKill;
    UILabel UserDamage;
    UILabel MonsterKill;
    UILabel MonsterDamage;
    GameObject ingIcon;

    UILabel atk;
    UILabel dfn;

    GameObject detailObj;
    ResultDetailItem[] equipments;
    Color nickNameColor;

    /// <summary>
    /// Resolves every widget by a hard-coded path under the row transform; if a child is missing,
    /// Find returns null and the chained GetComponent call throws, so the prefab hierarchy must
    /// match these paths exactly.
    /// </summary>
    public PlayStatusDetail(Transform _Target)
    {
        nickname = string.Empty;

        Parent = _Target;
        RankIcon = Parent.Find("RankIcon").GetComponent<UISprite>();
        SeasonRewardIcon = Parent.Find("Spr_SeasonReward").GetComponent<UISprite>();
        RankLabel = Parent.Find("Label_RankText").GetComponent<UILabel>();
        CharProfile = Parent.Find("Pic").GetComponent<UITexture>();
        NickName = Parent.Find("Label_NickName").GetComponent<UILabel>();
        // Captures the label's starting color so SetupInfo can undo the gray that OnUserLeft
        // applies.
        nickNameColor = NickName.color;
        Description = Parent.Find("Label_Description").GetComponent<UILabel>();
        Level = Parent.Find("Label_Level/Label_Value").GetComponent<UILabel>();
        TopFaimilarityType = Parent.Find("Label_Skill").GetComponent<UILabel>();
        TopFaimilarity = Parent.Find("Label_Skill/Label_Value").GetComponent<UILabel>();
        UserKill = Parent.Find("Label_UserKill/Label_KillCount").GetComponent<UILabel>();
        UserDamage = Parent.Find("Label_UserKill/Label_Damage").GetComponent<UILabel>();
        MonsterKill = Parent.Find("Label_MobKill/Label_KillCount").GetComponent<UILabel>();
        MonsterDamage = Parent.Find("Label_MobKill/Label_Damage").GetComponent<UILabel>();
        ingIcon = Parent.Find("InPlay").gameObject;

        detailObj = Parent.Find("Detail").gameObject;
        atk = detailObj.transform.Bind<UILabel>("Stat/Atk/Label");
        dfn = detailObj.transform.Bind<UILabel>("Stat/Dfn/Label");

        // Six equipment slots, named "EquipList/Item (0)" through "Item (5)", so any slot number
        // produced by GetEquipSlotNumber must fall in 0..5.
        equipments = new ResultDetailItem[6];
        for (int i = 0; i < 6; i++)
        {
            equipments[i] = detailObj.transform.Bind<ResultDetailItem>(string.Format("EquipList/Item ({0})", i));
            equipments[i].Init();
        }
    }

    void Init()
    {
        CharProfile.mainTexture = null;
        CharProfile.mainTexture = GameDB.character.GetProfileSprite(0);
        SetupRank(0);
        SetSeasonReward(0);
        NickName.text = string.Empty;
        Level.text = "??";
        TopFaimilarityType.text = "???";
        TopFaimilarity.text = "??";
        UserKill.text = "??";
        UserDamage.text = "( Damage : ??? )";
        MonsterKill.text = "??";
        MonsterDamage.text = "( Damage : ??? )";
        ingIcon.SetActive(false);

        SetupDeadReason(null);
    }

    public void OnUserLeft()
    {
        this.NickName.color = Color.gray;
    }

    public void SetupInfo(FieldCharacterStatus _Data)
    {
        CharProfile.mainTexture = null;
        CharProfile.mainTexture = GameDB.character.GetProfileSprite(_Data.activeCharacterSkinType);

        this.SetupRank(_Data.showRank);
        this.SetSeasonReward(_Data.leagueBorder);
        this.nickname = _Data.userNickname;
        NickName.text = _Data.userNickname;
        NickName.color = nickNameColor;
        // The level is cast to int, so any fractional part is dropped before display.
        Level.text = ((int)_Data.fieldCharacterLevel).ToString();
        TopFaimilarityType.text = _Data.bestFamiliarityWeaponType.GetName();
        TopFaimilarity.text = GameDB.battle.GetMasteryRankDataByWeaponType(_Data.bestFamiliarityWeaponType, _Data.bestFamiliarity).grade.GetName();

        UserKill.text = _Data.characterKillCount.ToString();
        // Damage totals are also cast to int before formatting, so fractional damage is not shown.
        UserDamage.text = LocalizationDB.StringFormat("( Damage : {0} )", (int)_Data.totalDamageToCharacter);

        MonsterKill.text = _Data.monsterKillCount.ToString();
        MonsterDamage.text = LocalizationDB.StringFormat("( Damage : {0} )", (int)_Data.totalDamageToMonster);

        SetupDeadReason(_Data);

        atk.text = _Data.offence.ToString();
        dfn.text = _Data.defence.ToString();

        // Every slot is reset first so that items from the previously shown player are not left
        // behind; the early return below leaves all six slots empty.
        for (int i = 0; i < equipments.Length; i++)
            equipments[i].Init();

        if (_Data.equipments == null || _Data.equipments.equips == null || _Data.equipments.equips.Count <= 0)
            return;

        foreach (var type in _Data.equipments.equips.Keys)
        {
            // Dictionary keys are cast to ItemType; a weapon shows its offence bonus and every
            // other slot shows its defence bonus.
            ItemType t = (ItemType)type;
            float add = 0;
            if (t == ItemType.WEAPON)
                add = _Data.equipments.equips[type].offenceAdd;
            else
                add = _Data.equipments.equips[type].defenceAdd;

            equipments[t.GetEquipSlotNumber()].Set(_Data.equipments.equips[type].ItemData, add);
        }
    }

    /// <summary>
    /// Toggles this row's detail block: on if it was off, off if it was on.
    /// </summary>
    public void SetActiveDetail()
    {
        if (detailObj.activeSelf)
        {
            detailObj.SetActive(false);
            return;
        }

        detailObj.SetActive(true);
    }

    public void DisableDetail()
    {
        if (detailObj.activeSelf)
            detailObj.SetActive(false);
    }

    public Transform GetParent()
    {
        return Parent;
    }

    /// <summary>
    /// Zero hides the reward icon; any other value picks a sprite by number, so 3 selects
    /// "Ingame_Result_Icon_Season_3".
    /// </summary>
    void SetSeasonReward(int leagueBorder)
    {
        if (leagueBorder == 0)
        {
            this.SeasonRewardIcon.gameObject.SetActive(false);
        }
        else
        {
            this.SeasonRewardIcon.gameObject.SetActive(true);
            this.SeasonRewardIcon.spriteName = string.Format("Ingame_Result_Icon_Season_{0}", leagueBorder);
        }
    }


    /// <summary>
    /// Ranks 1 to 3 get their own sprite and an empty label, and ranks 4 to 11 share one sprite
    /// with the number in the label. Any other value, for example 0, hides the icon and shows the
    /// in-play marker instead. The icon is re-enabled first because the default case may have
    /// hidden it on an earlier call.
    /// </summary>
    private void SetupRank(int _Rank)
    {
        if (!RankIcon.gameObject.activeSelf)
        {
            RankIcon.gameObject.SetActive(true);
        }
        switch (_Rank)
        {
            case 1:
                RankLabel.text = string.Empty;
                RankIcon.spriteName = "Ingame_Result_Icon_1st";
                RankIcon.transform.localPosition = GlobalConfig.posV3_Result_Rank_Custom;
                ingIcon.SetActive(false);
                break;
            case 2:
                RankLabel.text = string.Empty;
                RankIcon.spriteName = "Ingame_Result_Icon_2nd";
                RankIcon.transform.localPosition = GlobalConfig.posV3_Result_Rank_Custom;
                ingIcon.SetActive(false);
                break;
            case 3:
                RankLabel.text = string.Empty;
                RankIcon.spriteName = "Ingame_Result_Icon_3nd";
                RankIcon.transform.localPosition = GlobalConfig.posV3_Result_Rank_Custom;
                ingIcon.SetActive(false);
                break;
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
                RankLabel.text = _Rank.ToString();
                RankIcon.spriteName = "Ingame_Result_Icon_4nd";
                RankIcon.transform.localPosition = GlobalConfig.posV3_Result_Rank_Custom;
                ingIcon.SetActive(false);
                break;
            default:
                RankLabel.text = string.Empty;
                RankIcon.gameObject.SetActive(false);
                ingIcon.SetActive(true);
                break;
        }
        // Resizes the icon to the native size of whichever sprite was just assigned.
        RankIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Decides the row's status text from rank and death data. Rank 1 shows the winner key no
    /// matter what the death data says, a missing death result means the player is still in the
    /// match, and otherwise the game-over message is built with the player's nickname. This checks
    /// rank, while the icon uses showRank.
    /// </summary>
    private void SetupDeadReason(FieldCharacterStatus _Data)
    {
        if (_Data.rank == 1)
        {
            Description.text = LocalizationDB.Dynamic("우승");
            return;
        }
        if (_Data.deadReasonResult == null)
        {
            Description.text = LocalizationDB.Dynamic("게임중");
        }
        else
        {
            Description.text = _Data.deadReasonResult.GetDeadReasonString(DeadReasonResult.MsgType.GameOverMessage, _Data.userNickname);
        }
    }
}

public class Ingame_Result_Players : Ingame_Panel<Ingame_Result_Players>
{
    PlayStatusDetail[] players;

    public int FieldCharacterCount { get; set; }

    List<string> leftUserNicknames = new List<string>();

    public GameObject tooltip;
    public UILabel detailButton;
    bool isWeaponePanel;

    protected override void _Awake()
    {
        leftUserNicknames = new List<string>();
        // Rows are found as "Result_01" through "Result_10" through the {0:00} format, and row i
        // is stored at index i-1.
        players = new PlayStatusDetail[10];
        for (int i = 1; i < 11; i++)
        {
            players[i - 1] = new PlayStatusDetail(transform.Find(string.Format("Panel_Rank/Grid/Result_{0:00}", i)));
        }
    }

    public void UpdatePlayerStatus(List<FieldCharacterStatus> fieldCharacters)
    {
        // Sorts ascending by rank, so the lowest rank value fills the top row; OrderBy is stable,
        // so tied ranks keep their incoming order.
        fieldCharacters = fieldCharacters.OrderBy(x => x.rank).ToList();
        this.FieldCharacterCount = fieldCharacters.Count;
        // Always walks exactly ten rows; statuses beyond the tenth are not shown, and rows past
        // the list's end are hidden.
        for (int i = 0; i < 10; i++)
        {
            // status is a copy of the struct. Its widget fields point to the same components, so
            // calls on it update the visible row. The nickname it records stays in this copy,
            // which is why the left-user check below reads it right after SetupInfo.
            PlayStatusDetail status;
            try
            { status = players[i]; }
            catch (Exception ex)
            {
                ArchLogger.Exception(ex);
                continue;
            }

            if (i >= fieldCharacters.Count)
            {
                status.GetParent().gameObject.SetActive(false);
                continue;
            }

            FieldCharacterStatus data = fieldCharacters[i];
            if (data == null)
            {
                status.GetParent().gameObject.SetActive(false);
                continue;
            }

            status.GetParent().gameObject.SetActive(true);
            status.SetupInfo(data);
            if (this.leftUserNicknames.Contains(status.nickname))
            {
                status.OnUserLeft();
            }
        }
    }

    /// <summary>
    /// Records a departed player without duplicates; the gray name appears on the next
    /// UpdatePlayerStatus, not immediately.
    /// </summary>
    public void UserLeft(string nickname)
    {
        if (!this.leftUserNicknames.Contains(nickname))
        {
            this.leftUserNicknames.Add(nickname);
        }
    }

    public void OnClickDetail()
    {
        isWeaponePanel = !isWeaponePanel;
        SetActive(isWeaponePanel);
    }

    /// <summary>
    /// Sets the button caption to the key for the other mode and hides the tooltip. Turning details
    /// on goes through each row's toggle, which only works because the rows are off beforehand, as
    /// the previous off call or OnOpen leaves them.
    /// </summary>
    void SetActive(bool isActvieOn)
    {
        string text = isActvieOn ? "결과조회" : "장비조회";
        detailButton.text = LocalizationDB.Dynamic(text);
        tooltip.SetActive(false);

        for (int i = 0; i < players.Length; i++)
        {
            if (isActvieOn)
            {
                players[i].SetActiveDetail();
            }
            else
            {
                players[i].DisableDetail();
            }
        }
    }

    /// <summary>
    /// Each opening starts in summary mode with every row's detail block off.
    /// </summary>
    protected override void OnOpen()
    {
        isWeaponePanel = false;
        SetActive(isWeaponePanel);
        if (tooltip.activeSelf)
            tooltip.SetActive(false);
    }

    public void OnClickLeft()
    {
        if (tooltip.activeSelf)
            tooltip.SetActive(false);
        close();
    }

    public void OnClickClose()
    {
        if (tooltip.activeSelf)
            tooltip.SetActive(false);
        close();
    }
}
