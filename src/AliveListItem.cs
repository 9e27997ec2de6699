/*
 * Fills one row of the rival list from an EnemyInfomation record: name, level, profile, kill
 * count, quoted motto or last words, six equipment icons, time and place of the last encounter, a
 * mute toggle and a potential icon. SetInfo resets colors, writes every label, then restyles the
 * row, graying it for dead rivals. Equipment icons are cached per slot by item code, so unchanged
 * gear is not reloaded, and UnloadAllAssets drops both the textures and the codes. UpdateTime can
 * be called later to refresh the encounter label from the stored time.
 */
using System;
using System.Text;
using BlackSurvival.Model;
using UnityEngine;

public class AliveListItem : MonoBehaviour
{
    #region UI_Object

    UISprite BackGround_Line_01;
    UISprite BackGround_Line_02;
    UISprite BackGround_Line_03;
    UITexture Img;
    UISprite Img_BG;
    UILabel KillCount;
    UILabel UserComment;
    UILabel UserLevel;
    UILabel UserName;
    UILabel lbLastTime;
    GameObject NotYet;

    #endregion

    /// <summary>
    /// Item code shown in each of the six slots; 0 means empty.
    /// </summary>
    int[] ItemCode;
    int TempItem;
    UITexture[] ItemList;
    GameObject[] ObjItem;
    string ShowMap;
    /// <summary>
    /// Set by SetInfo to the last encounter moment; UpdateTime reads it, and null selects the no-place text.
    /// </summary>
    DateTime? MeetTime;

    string szComment;
    string szDeadWord;

    StringBuilder szStringBuilder;

    UISprite muteButton;
    UISprite muteIcon;

    UISprite potentialIcon;

    void Awake()
    {
        BackGround_Line_01 = GameUtil.Bind<UISprite>(transform, "Spr_TopBG_01");
        BackGround_Line_02 = GameUtil.Bind<UISprite>(transform, "Spr_TopBG_02");
        BackGround_Line_03 = GameUtil.Bind<UISprite>(transform, "Spr_TopBG_03");
        Img = GameUtil.Bind<UITexture>(transform, "Spr_CharProfile");
        Img_BG = GameUtil.Bind<UISprite>(transform, "Spr_CharProfileBG");
        KillCount = GameUtil.Bind<UILabel>(transform, "Label_KillCount");
        UserComment = GameUtil.Bind<UILabel>(transform, "Label_Comment");
        UserLevel = GameUtil.Bind<UILabel>(transform, "Label_Level");
        UserName = GameUtil.Bind<UILabel>(transform, "Label_Name");
        lbLastTime = GameUtil.Bind<UILabel>(transform, "Label_Time");
        muteIcon = GameUtil.Bind<UISprite>(transform, "Mute_Icon");
        muteButton = GameUtil.Bind<UISprite>(muteIcon.transform, "Mute_Button");

        potentialIcon = GameUtil.Bind<UISprite>(transform, "PotentialIcon");

        // The profile texture is drawn with a grayscale shader material.
        Img.material = new Material(Shader.Find("Unlit/Transparent Colored (Gray)"));
        NotYet = transform.Find("NotYet").gameObject;
        szComment = string.Empty;
        szDeadWord = string.Empty;
        ShowMap = string.Empty;
        MeetTime = null;

        ItemCode = new int[6];
        ObjItem = new GameObject[6];
        ItemList = new UITexture[6];
        for (int i = 0; i < 6; i++)
        {
            string szTemp;

            // Slot names run from Item_01 to Item_06.
            szTemp = string.Format("Item_{0:00}", (i + 1));
            ObjItem[i] = transform.Find(szTemp).gameObject;
            // Clicks on each slot are sent to the alive list panel, so that panel must exist
            // before this Awake runs.
            ObjItem[i].GetComponent<UIButtonMessage>().target = Ingame_Panel<Ingame_AliveList>.inst.gameObject;

            szTemp = string.Format("{0}/Tx_Icon", szTemp);
            ItemList[i] = GameUtil.Bind<UITexture>(transform, szTemp);
            ItemList[i].mainTexture = null;
            ItemCode[i] = 0;
        }
        TempItem = 0;

        szStringBuilder = new StringBuilder();
    }

    public GameObject GetParent()
    {
        return gameObject;
    }

    public void initInfo()
    {
        Img.mainTexture = null;
        // Resets the profile to the type-0 picture and all text to the default color before new
        // data is applied.
        Img.mainTexture = GameDB.character.GetProfileSprite(0);

        UserName.color = GlobalConfig.color32_AliveList_Init;
        UserLevel.color = GlobalConfig.color32_AliveList_Init;
        UserComment.color = GlobalConfig.color32_AliveList_Init;
        KillCount.color = GlobalConfig.color32_AliveList_Init;
        lbLastTime.color = GlobalConfig.color32_AliveList_Init;
    }

    public void SetInfo(EnemyInfomation pInfo)
    {
        if (pInfo == null)
        {
            return;
        }

        initInfo();

        SetName(pInfo.userNickname);
        SetLevel(pInfo.FieldCharacterLevel);
        SetAliveImg(pInfo.activeCharacterSkinType);

        FieldTypeData pMyFieldTypeData;
        // The encounter place is the Name of the field type with this key; empty for a rival not met yet.
        pMyFieldTypeData = GameDB.fieldType.Find(pInfo.lastEncounteredFieldType);
        ShowMap = GameDB.fieldType.GetFieldName(pInfo.lastEncounteredFieldType);
        SetLabelMeetInfo(pInfo.GetLastTime(), ShowMap);
        // Both strings must be set before SetAliveList, which quotes one of them into the comment
        // label.
        szComment = pInfo.userWatchword;
        szDeadWord = pInfo.userLastword;

        // For dead rivals this also clears the encounter text written above.
        SetAliveList(pInfo.Dead);
        SetLabelKillNum(pInfo.characterKillCount);
        SetEquipInfo(pInfo.equipments);

        MeetTime = DateTime.Now.AddSeconds(-pInfo.GetLastTime());

        SetMuteButton(pInfo.mute);

        potentialIcon.spriteName = pInfo.GetPotentialSprite();

        // An empty potential sprite falls back to a fixed skill icon.
        if (potentialIcon.spriteName == string.Empty)
        {
            potentialIcon.spriteName = "SkillIcon_6001";
        }
    }

    public void SetMuteButton(bool isEnabled)
    {
        // True grays the button, turns it 180 degrees and shows the chat-off icon; false restores
        // it and shows the chat-on icon.
        muteButton.GrayScale(isEnabled);

        if (isEnabled)
        {
            muteButton.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
            muteIcon.spriteName = "Ingame_Chat_Icon_Off";
        }
        else
        {
            muteButton.transform.rotation = Quaternion.identity;
            muteIcon.spriteName = "Ingame_Chat_Icon_On";
        }
    }

    public string GetNickName()
    {
        return UserName.text;
    }

    public void UnloadAllAssets()
    {
        // The codes are cleared as well because ChangeItemTexture skips a slot whose code is
        // unchanged; without the reset, a later SetInfo with the same gear would leave that icon
        // blank.
        if (Img != null)
        {
            Img.mainTexture = null;
        }

        if (ItemList == null)
        {
            return;
        }

        for (int i = 0; i < 6; i++)
        {
            if (ItemList[i] != null)
            {
                ItemList[i].mainTexture = null;
                ItemCode[i] = 0;
            }
        }
    }

    public void UpdateTime()
    {
        // No stored time passes an empty place, which selects the no-place text.
        if (MeetTime.HasValue == false)
        {
            SetLabelMeetInfo(0, string.Empty);
        }
        else
        {
            TimeSpan? pSpan = (DateTime.Now - MeetTime);
            ArchLogger.Debug(string.Format("Span :: {0}", pSpan.Value.Seconds));
            // Passes the whole seconds since the last encounter, together with the place
            // saved then.
            SetLabelMeetInfo((int)pSpan.Value.TotalSeconds, ShowMap);
        }
    }

    /// <summary>
    /// Dead rivals get muted colors, gray backgrounds and potential icon, hidden equipment and mute
    /// icon, no encounter text and their last words. Living rivals get the default look, visible
    /// equipment and mute icon, and their motto. NotYet is hidden here only for the dead; otherwise
    /// SetEquipInfo decides it.
    /// </summary>
    public void SetAliveList(bool _Dead)
    {
        if (_Dead)
        {
            NotYet.SetActive(false);
            UserName.color = GlobalConfig.color32_AliveList_1;
            UserLevel.color = GlobalConfig.color32_AliveList_1;
            UserComment.color = GlobalConfig.color32_AliveList_1;
            KillCount.color = GlobalConfig.color32_AliveList_1;
            lbLastTime.color = GlobalConfig.color32_AliveList_1;

            Img.color = GlobalConfig.color32_AliveList_1;
            Img_BG.color = GlobalConfig.color32_AliveList_2;

            BackGround_Line_01.color = Color.gray;
            BackGround_Line_02.color = Color.gray;
            BackGround_Line_03.color = Color.gray;
            for (int i = 0; i < 6; i++) ObjItem[i].SetActive(false);

            lbLastTime.text = string.Empty;
            SetLabelComment(true);

            muteIcon.gameObject.SetActive(false);

            potentialIcon.color = Color.gray;
            // The potential icon's first child is tinted along with it.
            potentialIcon.transform.GetChild(0).GetComponent<UISprite>().color = Color.gray;
        }
        else
        {
            UserName.color = GlobalConfig.color32_AliveList_Init;
            UserLevel.color = GlobalConfig.color32_AliveList_Init;
            UserComment.color = GlobalConfig.color32_AliveList_Init;
            KillCount.color = GlobalConfig.color32_AliveList_Init;
            lbLastTime.color = GlobalConfig.color32_AliveList_Init;

            Img.color = Color.white;
            Img_BG.color = GlobalConfig.color32_AliveList_Init;

            BackGround_Line_01.color = Color.white;
            BackGround_Line_02.color = Color.white;
            BackGround_Line_03.color = Color.white;
            for (int i = 0; i < 6; i++) ObjItem[i].SetActive(true);

            SetLabelComment(false);

            muteIcon.gameObject.SetActive(true);

            potentialIcon.color = Color.white;
            potentialIcon.transform.GetChild(0).GetComponent<UISprite>().color = Color.white;
        }
    }

    public void SetEquipInfo(Equipments _Info)
    {
        //투명유저
        if (_Info == null)
        {
            // Marks the row as having no equipment data and clears all six slots.
            NotYet.SetActive(true);
            for (int i = 0; i < 6; i++)
            {
                ItemList[i].mainTexture = null;
                ItemCode[i] = 0;
            }

            return;
        }

        NotYet.SetActive(false);

        // Slots are fixed: 0 weapon, 1 head, 2 chest, 3 arm, 4 leg, 5 trinket; a missing piece
        // passes code 0, which clears its icon.
        if (_Info.GetEquipItem(ItemType.WEAPON) != null)
        {
            TempItem = _Info.GetEquipItem(ItemType.WEAPON).item;
            ChangeItemTexture(0, TempItem);
        }
        else
        {
            ChangeItemTexture(0, 0);
        }

        if (_Info.GetEquipItem(ItemType.HEAD_PROTECTOR) != null)
        {
            TempItem = _Info.GetEquipItem(ItemType.HEAD_PROTECTOR).item;
            ChangeItemTexture(1, TempItem);
        }
        else
        {
            ChangeItemTexture(1, 0);
        }

        if (_Info.GetEquipItem(ItemType.CHEST_PROTECTOR) != null)
        {
            TempItem = _Info.GetEquipItem(ItemType.CHEST_PROTECTOR).item;
            ChangeItemTexture(2, TempItem);
        }
        else
        {
            ChangeItemTexture(2, 0);
        }

        if (_Info.GetEquipItem(ItemType.ARM_PROTECTOR) != null)
        {
            TempItem = _Info.GetEquipItem(ItemType.ARM_PROTECTOR).item;
            ChangeItemTexture(3, TempItem);
        }
        else
        {
            ChangeItemTexture(3, 0);
        }

        if (_Info.GetEquipItem(ItemType.LEG_PROTECTOR) != null)
        {
            TempItem = _Info.GetEquipItem(ItemType.LEG_PROTECTOR).item;
            ChangeItemTexture(4, TempItem);
        }
        else
        {
            ChangeItemTexture(4, 0);
        }

        if (_Info.GetEquipItem(ItemType.TRINKET) != null)
        {
            TempItem = _Info.GetEquipItem(ItemType.TRINKET).item;
            ChangeItemTexture(5, TempItem);
        }
        else
        {
            ChangeItemTexture(5, 0);
        }
    }

    void ChangeItemTexture(int _Select, int _Item)
    {
        // Loads only on change: repeating the same code does nothing, a new nonzero code fetches
        // its icon, and 0 clears the texture.
        if (ItemCode[_Select] != _Item)
        {
            ItemCode[_Select] = _Item;
            if (ItemCode[_Select] != 0)
            {
                ItemList[_Select].mainTexture = GameDB.item.GetIconTexture(ItemCode[_Select]);
            }
            else
            {
                ItemList[_Select].mainTexture = null;
            }
        }
    }

    public int GetItemCode(int _Select)
    {
        // Valid slots are 0 to 5.
        return ItemCode[_Select];
    }

    #region Label 세팅

    public void SetName(string _NickName)
    {
        UserName.text = _NickName;
    }

    public void SetLevel(string level)
    {
        UserLevel.text = string.Format("Lv. {0}", level);
    }

    public void SetLevel(int level)
    {
        // Levels below 1 show "Lv. ?"; a level of 7 shows "Lv. 7".
        if (level < 1)
        {
            SetLevel("?");
            return;
        }
        SetLevel(level.ToString());
    }

    public void SetLabelComment(bool flagDead = false)
    {
        // The builder is reused, so clearing it keeps the previous comment out.
        if (szStringBuilder.Length > 0)
        {
            szStringBuilder.Remove(0, szStringBuilder.Length);
        }

        // The chosen word is wrapped in double quotes, so an empty one shows just a pair of
        // quotes.
        if (flagDead)
        {
            szStringBuilder.Append('"');
            szStringBuilder.Append(szDeadWord);
            szStringBuilder.Append('"');
            UserComment.text = szStringBuilder.ToString();
        }
        else
        {
            szStringBuilder.Append('"');
            szStringBuilder.Append(szComment);
            szStringBuilder.Append('"');
            UserComment.text = szStringBuilder.ToString();
        }
    }

    public void SetLabelKillNum(string pLabel)
    {
        // Null or empty text shows a kill count of 0.
        if (string.IsNullOrEmpty(pLabel))
        {
            KillCount.text = "Kill: 0";
        }
        else
        {
            KillCount.text = string.Format("Kill: {0}", pLabel);
        }
    }

    public void SetLabelKillNum(int pLabel)
    {
        SetLabelKillNum(pLabel.ToString());
    }

    public void SetLabelMeetInfo(int _Time, string pLabel)
    {
        // A null, empty or literal "null" place selects the first localized key.
        if (pLabel == null || pLabel == "null" || pLabel == string.Empty)
        {
            lbLastTime.text = LocalizationDB.Dynamic("만난적없음");
        }
        else
        {
            // Values under 60 use the first format, which fills only the place; larger values are
            // divided by 60 with integer division, so 150 gives 2 in the second format.
            if (_Time < 60)
            {
                lbLastTime.text = LocalizationDB.StringFormat("조금전 [{1}]", _Time, pLabel);
            }
            else
            {
                lbLastTime.text = LocalizationDB.StringFormat("{0}분전 [{1}]", _Time / 60, pLabel);
            }
        }
    }

    #endregion

    #region Texture 세팅

    public void SetAliveImg(int _Type)
    {
        // Clears the texture before assigning the profile for this skin type.
        Img.mainTexture = null;
        Img.mainTexture = GameDB.character.GetProfileSprite(_Type);
    }

    #endregion
}
