/*
 * Fills and animates a side panel that describes the targeted monster or player: name, level,
 * weapon mastery, a health bar, wound statuses and six item slots. SetupMonster and SetupEnemy
 * fill the labels and the nested ItemBox. PlaytDamageEffect animates a health drop with a red
 * trailing bar. AppearUI and DisappearUI slide the panel in and out with DOTween, guarded by
 * isAppearedUI_EnemyInfo. SetupEnemyHealthProgress sets the green fill and also hides the red bar,
 * so the damage coroutine must show the red bar after calling it.
 */
using UnityEngine;
using BlackSurvival.Model;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;

public class Ingame_EnemyInfo : Ingame_Panel<Ingame_EnemyInfo>
{
	private Transform InfoUI;
	
	// EnemyInfoBG
	private Transform transEnemyInfoBG;
	private UILabel lbEnemyName;
	private UILabel lbEnemyLevel;
	private UILabel lbEnemyFamiliarity;
	private UILabel lbEnemyMasteryRank;
	private UISprite sprHealthGreenBar;
	private UISprite sprHealthRedBar;
	private ItemBox itemBox;
	private EnemyStatusGrid statusGrid;
	private UISprite statusGridBg;

	public GameObject prefabStatus;

	protected override void _Awake()
	{
		InfoUI = transform;
		transEnemyInfoBG = InfoUI.Find("Spr_MainBG");
		
		lbEnemyName = transEnemyInfoBG.Find("Obj_EnemyInfo_Status/Obj_Name/Label_Name").GetComponent<UILabel>();
		lbEnemyLevel = transEnemyInfoBG.Find("Obj_EnemyInfo_Status/Obj_Level/Label_Level").GetComponent<UILabel>();
		lbEnemyFamiliarity = transEnemyInfoBG.Find("Obj_EnemyInfo_Status/Obj_Familiarity/Label_Type").GetComponent<UILabel>();
		lbEnemyMasteryRank = transEnemyInfoBG.Find("Obj_EnemyInfo_Status/Obj_Familiarity/Label_MasteryRank").GetComponent<UILabel>();
		sprHealthGreenBar = transEnemyInfoBG.Find("Obj_EnemyInfo_Status/Obj_Health/HealthResult").GetComponent<UISprite>();
		sprHealthRedBar = transEnemyInfoBG.Find("Obj_EnemyInfo_Status/Obj_Health/Health").GetComponent<UISprite>();
		statusGrid = GameUtil.Bind<EnemyStatusGrid>(transEnemyInfoBG, "StatusGrid");
		statusGridBg = GameUtil.Bind<UISprite>(transEnemyInfoBG, "StatusGridBg");
		// The status grid receives its entry prefab before any SetStatus call.
		statusGrid.Init(prefabStatus);

		itemBox = new ItemBox(transEnemyInfoBG.Find("Obj_ItemBox").transform);
	}

    public void SetupMonster(MonsterInfomation monsterInfo)
    {
        // If the class is not found, the labels keep their previous values, but the item box is
        // still rebuilt below.
        MonsterClassData monsterData = GameDB.monster.FindClass(monsterInfo.monsterClass);
        if (monsterData != null)
        {
            SetupEnemyNickName(monsterData.GetName());
            SetupEnemyHealth(monsterInfo.health, monsterInfo.maxHealth);
	        SetupEnemyWounds(null);
            // Level and mastery text are fixed per class. Classes without a case keep whatever was
            // shown before.
            switch (monsterInfo.monsterClass)
            {
                case (int)MonsterClass.CROW_MALE:
                case (int)MonsterClass.CROW_FEMALE:
                    SetupEnemyLevel("2");
                    SetupEnemyFamiliarity("부리", "E");
                    break;
                case (int)MonsterClass.DOG:
                    SetupEnemyLevel("2");
                    SetupEnemyFamiliarity("이빨", "D");
                    break;
                case (int)MonsterClass.WOLF_MANIFEST:
                case (int)MonsterClass.WOLF:
                    SetupEnemyLevel("4");
                    SetupEnemyFamiliarity("이빨", "C");
                    break;
                case (int)MonsterClass.BEAR_MANIFEST:
                    SetupEnemyLevel("6");
                    SetupEnemyFamiliarity("주먹", "B");
                    break;
                case (int)MonsterClass.TIGER_MANIFEST:
                    SetupEnemyLevel("10");
                    SetupEnemyFamiliarity("발톱", "A");
                    break;
                case (int)MonsterClass.ZOMBIE:
                    SetupEnemyLevel("15");
                    SetupEnemyFamiliarity("찌르기", "A+");
                    break;
                case (int)MonsterClass.ENFORCER:
                    SetupEnemyLevel("18");
                    SetupEnemyFamiliarity("총", "S");
                    break;
            }
        }

        // Fixed drops fill slots from 0 in order, followed by one random-drop marker per random
        // count. Example: 2 fixed drops and 3 random drops give icons in slots 0 and 1 and markers
        // in slots 2 to 4. Anything past slot 5 is ignored by SetItem.
        itemBox.Reset();
        int dropItemCount = 0;

		if(monsterInfo.dropItemInfo.monsterDropItems != null)
		{
	        for(int i=0; i<monsterInfo.dropItemInfo.monsterDropItems.Count; i++)
			{
	            itemBox.AddItem(monsterInfo.dropItemInfo.monsterDropItems[i].item);
			}
		}
		
        while(dropItemCount < monsterInfo.dropItemInfo.monsterRandomDropCount)
        {
            dropItemCount++;
            itemBox.AddItem(0);
        }
    }
	
	public void SetupEnemy(EnemyInfomation _Enemy)
	{
		SetupEnemyNickName(_Enemy.userNickname);
		SetupEnemyHealth(_Enemy.health, _Enemy.maxHealth);
		SetupEnemyFamiliarity((WeaponType)_Enemy.weaponType, _Enemy.familiarity);
        SetupEnemyLevel(_Enemy.FieldCharacterLevel.ToString());
		SetupEnemyWounds(_Enemy.woundedTypes);

		// Resets every slot and shows the background sprites at half alpha, so slots without
		// equipment keep that background.
		itemBox.SetDefaultItemIcon();
		if(_Enemy.equipments != null)
		{
			List<FieldItem> equipItem = _Enemy.equipments.GetAllItems();
			// Each equipped item lands in a slot chosen by its type, not by its place in the list.
			for(int i = 0; i < equipItem.Count; ++i)
			{
				SetEnemyEquipment(equipItem[i]);
			}
		}
	}
	
	public void PlaytDamageEffect(float sigHealth, float maxhealth, float damage , float delay = 0f)
	{
        // The bar first shows the pre-damage health, capped at the maximum. Example: 30 health
        // after 20 damage with a maximum of 100 shows 50 first.
        SetupEnemyHealth(Mathf.Min(maxhealth, sigHealth + damage), maxhealth);
        StartCoroutine(DamageEffect(sigHealth , maxhealth, damage, delay));
	}

    IEnumerator DamageEffect(float health, float maxhealth, float damage, float delay = 0f)
    {
        // Both fills use the same 0.1 to 1 mapping as the green bar. Example: 50/100 gives 0.55
        // and 30/100 gives 0.37. Health of zero or less keeps currentHpAmount at 0, so the red bar
        // drains fully.
        float beforeHpAmount = Mathf.Lerp(0.1f, 1f, (health + damage) / maxhealth);
        float currentHpAmount = 0f;
        
        if (health > 0f) {
            currentHpAmount = Mathf.Lerp(0.1f, 1f, health / maxhealth);
        }
        
        yield return new WaitForSeconds(delay);

        // This call sets the red bar's alpha to 0, so the red fill and alpha are set after it.
        SetupEnemyHealth(health, maxhealth);
        sprHealthRedBar.fillAmount = beforeHpAmount;
        
        sprHealthRedBar.alpha = 1;

        float duration = 1f;

        while (duration > 0f)
        {   
            // duration runs from 1 toward 0, so the red fill starts at the pre-damage amount and
            // shrinks to the new amount over about one second.
            sprHealthRedBar.fillAmount = Mathf.Lerp(currentHpAmount, beforeHpAmount, duration);
            duration -= Time.deltaTime; // 더블하거나 하는경우를 대비해 precision값으로 곱해주지 마세요
            yield return null;
        }

    }

	private void SetupEnemyNickName(string _Nick)
	{
		lbEnemyName.text = _Nick;
	}

    private void SetupEnemyLevel(string _Level)
    {
        lbEnemyLevel.text = _Level;
    }

    private void SetupEnemyFamiliarity(string _AttackType, string rank)
    {
        lbEnemyFamiliarity.text = LocalizationDB.Dynamic(_AttackType);
        lbEnemyMasteryRank.text = rank;
    }

	private void SetupEnemyHealthProgress(float health, float maxhealth)
	{
        // Any positive health fills at least 0.1 of the bar; only zero or less empties it.
        if (health <= 0f)
        {
            sprHealthGreenBar.fillAmount = 0;
        }
        else
        {
		    sprHealthGreenBar.fillAmount = Mathf.Lerp(0.1f, 1f, health / maxhealth);
        }
		sprHealthGreenBar.alpha = 1;
		sprHealthRedBar.alpha = 0;
	}
	
	private void SetupEnemyHealth(float health, float maxhealth)
	{
		SetupEnemyHealthProgress(health, maxhealth);
	}

	private void SetupEnemyFamiliarity(WeaponType weaponType, float familiarity)
	{
		lbEnemyFamiliarity.text = weaponType.GetName();
		// The rank shown comes from the mastery table lookup for this weapon type and familiarity
		// value.
		CharacterMasteryRankData masteryRankData = GameDB.battle.GetMasteryRankDataByWeaponType(weaponType, familiarity);
		lbEnemyMasteryRank.text = masteryRankData.grade.GetName();
	}

	private void SetupEnemyWounds(List<WoundType> wounds)
	{
		// When there are no wounds, the grid background is hidden and the grid is cleared.
		if(wounds == null || wounds.Count <= 0)
		{
			statusGridBg.alpha = 0;
			statusGrid.Reset();
			return;
		}
		
		statusGridBg.alpha = 0.625f;
		List<EnemyStatus> statusList = new List<EnemyStatus>();
		for(int i = 0; i < wounds.Count; ++i)
		{
			// Each wound becomes a Wound status whose value is the integer value of its WoundType.
			statusList.Add(new EnemyStatus()
			               {
				statusType = EnemyStatusType.Wound,
				value  = (int)wounds[i]
			});
		}
		statusGrid.SetStatus(statusList);
	}
	
	private void SetEnemyEquipment(FieldItem _Item)
	{
		SetEnemyEquipment(_Item.ItemData.itemType, _Item.item);
	}
	
	private void SetEnemyEquipment(ItemType type, int _Item)
	{
		// Slots follow a fixed layout: weapon 0, head 1, chest 2, arm 3, leg 4, trinket 5. Other
		// item types are not shown.
		switch(type)
		{
			case ItemType.WEAPON:
				itemBox.SetItem(0, _Item);
				break;

			case ItemType.HEAD_PROTECTOR:
				itemBox.SetItem(1, _Item);
				break;

			case ItemType.CHEST_PROTECTOR:
				itemBox.SetItem(2, _Item);
				break;

			case ItemType.ARM_PROTECTOR:
				itemBox.SetItem(3, _Item);
				break;

			case ItemType.LEG_PROTECTOR:
				itemBox.SetItem(4, _Item);
				break;

			case ItemType.TRINKET:
				itemBox.SetItem(5, _Item);
				break;
		}
	}

	/// <summary>
	/// Stops AppearUI from replaying its placement and tween while the panel is already shown;
	/// DisappearUI clears it.
	/// </summary>
	bool isAppearedUI_EnemyInfo = false;

	public void AppearUI()
	{
		if(isAppearedUI_EnemyInfo) return;
		// A hidden panel is made fully visible before it slides in.
		if(uiPanel.alpha == 0) SetUIAlpha(1);

		isAppearedUI_EnemyInfo = true;
			
		// Positions are reset before the tween so each appearance starts from the same place.
		transEnemyInfoBG.localPosition = GlobalConfig.posV2_EnemyInfo_BG;
		InfoUI.transform.localPosition = GlobalConfig.posV2_Init;

		AppearInfoBG();
	}

	void SetUIAlpha(int alpha)
	{
		uiPanel.alpha = alpha;
	}

    void AppearInfoBG()
    {
		// Slides only the background to x = 270 over 0.1 seconds.
		transEnemyInfoBG.DOLocalMoveX(270, 0.1f);
    }

	public void DisappearUI()
	{
		isAppearedUI_EnemyInfo = false;

		// The whole panel slides to x = 810 over 0.3 seconds, and the slots are cleared only once
		// the tween completes.
		InfoUI.DOLocalMoveX(810, 0.3f).OnComplete(()=> {
            for (int i = 0; i < 6; i++)
            {
                // SetItem with code 0 also shows each slot's random marker and advances count; the
                // next SetupMonster or SetupEnemy resets both.
                itemBox.SetItem(i ,0);
            }
		});
	}

    #region ItemBox
    private class ItemBox
    {
        /// <summary>
        /// The next slot that AddItem writes to. Every SetItem call advances it, whatever index was
        /// passed.
        /// </summary>
        int count = 0;
        UITexture[] itemTextureList = new UITexture[6];
        UISprite[] itemSpriteList = new UISprite[6];
        UISprite[] randomSpriteList = new UISprite[6];
        UILabel[] itemNameList = new UILabel[6];
		
        public ItemBox(Transform boxRoot)
        {
            for (int i = 0; i < 6; i++)
            {
                itemTextureList[i] = GameUtil.Bind<UITexture>(boxRoot, string.Format("Itembox_{0}/Texture", i.ToString().PadLeft(2, '0')));
                itemSpriteList[i] = GameUtil.Bind<UISprite>(boxRoot, string.Format("Itembox_{0}/Sprite", i.ToString().PadLeft(2, '0')));
                randomSpriteList[i] = GameUtil.Bind<UISprite>(boxRoot, string.Format("Itembox_{0}/Spr_Rand", i.ToString().PadLeft(2, '0')));
                itemNameList[i] = GameUtil.Bind<UILabel>(boxRoot, string.Format("Itembox_{0}/Label", i.ToString().PadLeft(2, '0')));

                // Japanese names get tighter letter spacing and a font size of 14.
                if(LocalizationDB.language == SupportLanguage.Japanese)
                {
                    itemNameList[i].spacingX = -2;
                    itemNameList[i].fontSize = 14;
                }
            }
        }

        public int Count
        {
            get
            {
                return count;
            }
        }

        public void SetItem(int index, int itemCode)
        {
            // Indices past the sixth slot are ignored and do not advance count.
            if(index >= itemTextureList.Length)
            {
                return;
            }

            // A nonzero code shows its icon and colored name. Code 0 clears the icon and shows the
            // random marker instead.
            if (itemCode != 0)
            {
                itemTextureList[index].mainTexture = GameDB.item.GetIconTexture(itemCode);
                itemNameList[index].text = StringUtil.GetAddedFirstNewLine(GameDB.item.Find(itemCode).GetDicItemColorName(), 14);
            }
            else
            {
                itemTextureList[index].mainTexture = null;
                randomSpriteList[index].alpha = 1;
            }
            // The background sprite is hidden once a slot holds something.
            itemSpriteList[index].alpha = 0;
            count++;
        }

        public void AddItem(int itemCode)
        {
            SetItem(count, itemCode);
        }

        /// <summary>
        /// Restores all six slots to empty with nothing showing, and restarts AddItem at slot 0.
        /// </summary>
        public void Reset()
        {
            count = 0;
            for (int i = 0; i < 6; i++)
            {
                itemTextureList[i].gameObject.SetActive(true);
                itemTextureList[i].mainTexture = null;
                itemSpriteList[i].alpha = 0;
                randomSpriteList[i].alpha = 0;
                itemNameList[i].text = string.Empty;
            }
        }

        public void SetDefaultItemIcon()
        {
            Reset();
            for (int i = 0; i < 6; i++)
            {
                itemSpriteList[i].alpha = 0.5f;
            }
        }
    }

    #endregion ItemBox
}
