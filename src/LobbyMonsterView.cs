/*
 * Shows one monster's details in a popup. The caller picks the monster with SelectDetailMonster
 * before opening, and OnOpen then calls update. update fills the stats, texts and image, plays the
 * monster's meet voice, and tints 22 map sprites by the fields where the monster appears. Left and
 * right buttons step the monster class with wraparound and redraw. Two overlay panels, a
 * description panel and a bag panel, toggle so that opening one hides the other, and the bag panel
 * also swaps the bag icon.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class LobbyMonsterView : BigPopUpView
{
    GameObject picFrame;

    UILabel monsterDesc;
    UILabel confirmedItemDesc;
    UILabel randomItemDesc;
    UILabel monsterPlace;
    UILabel monsterName;

    UILabel labelAttack;
    UILabel labelDefence;
    UILabel labelMaxHP;

    UITexture monsterImg;

    GameObject map;
    UISprite[] mapSprite;
    public UISprite bagIcon;

    private MonsterClassData mobData;

    GameObject fade_desc;
    GameObject bagFade_desc;

    private const string bagDefaultName = "Icon_Bag_None";
    private const string bagSelectName = "Icon_Bag_Select";

    int monsterCount;

    /// <summary>
    /// mapSprite[i - 1] holds the sprite for field type i, found by that type's MapCode.
    /// SetupMapColor relies on this index mapping.
    /// </summary>
    public void Awake()
    {
        map = transform.Find("Obj_Map_List").gameObject;

        labelAttack = GameUtil.Bind<UILabel>(transform, "Stat_Atk/Label");
        labelDefence = GameUtil.Bind<UILabel>(transform, "Stat_Dfc/Label");
        labelMaxHP = GameUtil.Bind<UILabel>(transform, "Stat_Hp/Label");

        monsterPlace = GameUtil.Bind<UILabel>(transform, "Place_Title/Label");

        picFrame = transform.Find("UIPart_PicFrame").gameObject;

        monsterDesc = GameUtil.Bind<UILabel>(picFrame.transform, "Bg_PicFrame/Fade/Label");
        confirmedItemDesc = GameUtil.Bind<UILabel>(picFrame.transform, "Bg_PicFrame/BagFade/ConfirmedItem");
        randomItemDesc = GameUtil.Bind<UILabel>(picFrame.transform, "Bg_PicFrame/BagFade/RandomItem");
        fade_desc = picFrame.transform.Find("Bg_PicFrame/Fade").gameObject;
        bagFade_desc = picFrame.transform.Find("Bg_PicFrame/BagFade").gameObject;
        monsterName = GameUtil.Bind<UILabel>(picFrame.transform, "Label_Name");
        monsterImg = GameUtil.Bind<UITexture>(picFrame.transform, "Mob_Img");

        mapSprite = new UISprite[22];
        //Field타입 22개(1~22)
        for (int i = 1; i < 23; i++)
        {
            FieldTypeData fieldTypes = GameDB.fieldType.Find(i);
            mapSprite[i - 1] = map.transform.Find(string.Format("Spr_Map_{0}", fieldTypes.MapCode)).GetComponent<UISprite>();
        }

        // The cycling range is 1 to monsterCount, one less than the entries FindAll returns. For
        // example, 10 entries give classes 1 to 9. A null result gives 0.
        monsterCount = GameDB.monster.FindAll() == null ? 0 : GameDB.monster.FindAll().Count - 1;
    }

    /// <summary>
    /// No data is fetched, so success is reported at once.
    /// </summary>
    public override void RequestData(Action<bool> responsedCallback)
    {
        responsedCallback(true);
    }

    protected override void OnOpen()
    {        
        update();
    }

    /// <summary>
    /// mobData must already be set. Both overlays are closed first so a newly shown monster starts
    /// with no panel open.
    /// </summary>
    public void update()
    {
        //Bg_PicFrame Close
        OnCloseFade();

        OnCloseBagFade();

        MonsterData mobEntity = GameDB.monster.Find(mobData.monsterClass);

        SoundManager.Instance.GetVoice().PlaySoundVoice_Monster(mobData.monsterClass, SoundTotalSituation.MEET);

        monsterImg.mainTexture = mobData.GetFullTexture();        
        monsterName.text = mobData.GetName();                     //Label_Name Localization

        monsterDesc.text = mobData.GetDesc();                     //Localization 상세 설명

        confirmedItemDesc.text = SetConfirmedItemDesc(mobData.monsterClass);

        randomItemDesc.text = SetRandomItemDesc(mobData.monsterClass);
        
        // The icon is reset here as well, because OnCloseBagFade resets it only when the bag panel
        // was open.
        bagIcon.spriteName = bagDefaultName;       
        
        String placeDesc = mobEntity.monsterPlaceDesc;

        // Class 8 shows its place text as is. Every other class wraps it in the localized format.
        if (mobData.monsterClass != 8)
        {
            placeDesc = string.Format(LocalizationDB.Dynamic("중에 한 곳에서 출현"), placeDesc);
        }

        monsterPlace.text = placeDesc;

        labelAttack.text = mobData.attack.ToString();
        labelDefence.text = mobData.defence.ToString();
        labelMaxHP.text = mobData.health.ToString();

        List<FieldType> PlaceList = new List<FieldType>();
        for (int i = 0; i < mobEntity.appearFieldTypes.Count; i++)
        {
            PlaceList.Add(mobEntity.appearFieldTypes[i]);
        }

        SetupMapColor(PlaceList);
    }

    /// <summary>
    /// Fixed drop ids are de-duplicated, keeping first-seen order, then joined with ", ". For
    /// example, ids [3, 5, 3] give "name3, name5".
    /// </summary>
    string SetConfirmedItemDesc(int monsterClass)
    {
        MonsterData mobEntitiy = GameDB.monster.Find(monsterClass);

        List<int> itemList = new List<int>();

        foreach (int d in mobEntitiy.fixedDropItem)
        {
            if (!itemList.Contains(d))
            {
                itemList.Add(d);
            }
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        for (int i = 0; i < itemList.Count; ++i)
        {
            if (0 < i)
            {
                stringBuilder.Append(", ");
            }
            stringBuilder.Append(LocalizationDB.ItemName(itemList[i]));
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// Each class has a hard-coded list of random drop kinds. Any class outside 1 to 9 gives an
    /// empty string.
    /// </summary>
    string SetRandomItemDesc(int monsterClass)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

        switch (monsterClass)
        {
            case 1:
                stringBuilder.Append(LocalizationDB.Dynamic("무기 랜덤 1종"));
                stringBuilder.Append(", ");
                stringBuilder.Append(LocalizationDB.Dynamic("음식 랜덤 1종"));
                break;
            case 6:
                stringBuilder.Append(LocalizationDB.Dynamic("방어구 랜덤 1종"));
                stringBuilder.Append(", ");
                stringBuilder.Append(LocalizationDB.Dynamic("음식 랜덤 1종"));
                break;
            case 3:
                stringBuilder.Append(LocalizationDB.Dynamic("무기 랜덤 1종"));
                break;
            case 4:
                stringBuilder.Append(LocalizationDB.Dynamic("방어구 랜덤 1종"));
                stringBuilder.Append(", ");
                stringBuilder.Append(LocalizationDB.Dynamic("음식 랜덤 1종"));
                break;
            case 7:
            case 8:
            case 9:
                stringBuilder.Append(LocalizationDB.Dynamic("무기 랜덤 1종"));
                stringBuilder.Append(", ");
                stringBuilder.Append(LocalizationDB.Dynamic("방어구 랜덤 1종"));
                stringBuilder.Append(", ");
                stringBuilder.Append(LocalizationDB.Dynamic("음식 랜덤 1종"));
                break;
            case 2:
                stringBuilder.Append(LocalizationDB.Dynamic("방어구 랜덤 1종"));
                stringBuilder.Append(", ");
                stringBuilder.Append(LocalizationDB.Dynamic("음식 랜덤 1종"));
                break;
            case 5:
                stringBuilder.Append(LocalizationDB.Dynamic("무기 랜덤 1종"));
                stringBuilder.Append(", ");
                stringBuilder.Append(LocalizationDB.Dynamic("음식 랜덤 1종"));
                break;
        }

        return stringBuilder.ToString();
    }

    /// <summary>
    /// This only stores the data and draws nothing. update runs when the popup opens.
    /// </summary>
    public void SelectDetailMonster(int monsterClass)
    {
        mobData = GameDB.monster.FindClass(monsterClass);
    }

    /// <summary>
    /// Past the last class the view wraps to 1. For example, with monsterCount 9, class 9 becomes
    /// 10, which is out of range, so it becomes 1.
    /// </summary>
    public void OnClickRightMonster()
    {
        int eMonsterClass = mobData.monsterClass;

        eMonsterClass = eMonsterClass + 1;

        if (eMonsterClass > monsterCount)
        {
            eMonsterClass = 1;   
        }

        changeMonster(eMonsterClass);
    }
    /// <summary>
    /// Below 1 the view wraps to the last class. For example, class 1 becomes 0, which becomes
    /// monsterCount.
    /// </summary>
    public void OnClickLeftMonster()
    {
        int eMonsterClass = mobData.monsterClass;

        eMonsterClass = eMonsterClass - 1;

        if (eMonsterClass < 1)
        {
            eMonsterClass = monsterCount;
        }

        changeMonster(eMonsterClass);
    }

    private void changeMonster(int eMonsterClass)
    {
        OnCloseFade();

        OnCloseBagFade();

        mobData = GameDB.monster.FindClass(eMonsterClass);

        update();
    }

    /// <summary>
    /// A field type in the list turns its sprite white and clears grayscale. Every other type is
    /// grayed. The int-to-FieldType cast assumes the enum values 1 to 22 match the sprite indices
    /// set up in Awake.
    /// </summary>
    private void SetupMapColor(List<FieldType> _PlaceList)
    {
        for (int i = 1; i < 23; i++)
        {
            if (_PlaceList.Contains((FieldType)i))
            {
                mapSprite[i - 1].color = Color.white;
                mapSprite[i - 1].GrayScale(false);
            }
            else 
            {
                mapSprite[i - 1].color = Color.gray;
                mapSprite[i - 1].GrayScale(true);
            }
        }
    }

    public void OnCloseFade()
    {
        if (fade_desc.activeSelf == true)
            fade_desc.SetActive(false);
    }

    /// <summary>
    /// This toggles the description panel. Opening it hides the bag panel directly.
    /// </summary>
    public void OnFade()
    {
        if (fade_desc.activeSelf == false)
        {
            fade_desc.SetActive(true);

            bagFade_desc.SetActive(false);
        }
        else
        {
            OnCloseFade();
        }
    }

    public void OnCloseBagFade()
    {
        if (bagFade_desc.activeSelf == true)
        {
            bagFade_desc.SetActive(false);

            bagIcon.spriteName = bagDefaultName; 
        }
    }

    /// <summary>
    /// This toggles the bag panel. Opening it hides the description panel and shows the selected
    /// bag icon, and closing it restores the default icon.
    /// </summary>
    public void OnBagFade()
    {
        if (bagFade_desc.activeSelf == false)
        {
            bagFade_desc.SetActive(true);

            fade_desc.SetActive(false);

            bagIcon.spriteName = bagSelectName;
        }
        else
        {
            OnCloseBagFade();
        }
    }
}
