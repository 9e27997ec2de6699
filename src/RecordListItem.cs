/*
 * Fills one row of a battle record list from a BattleHistory: a summary part that is always
 * filled, and a detail part that is filled lazily and shown while the row's tab button is pushed.
 * Init binds every child widget and tooltip; LoadData then sets the expanded state, calls
 * LoadSummary and, when expanded, LoadDetail, and rewires the tab's select and deselect handlers.
 * The isInitDetail flag is cleared by LoadSummary and set by LoadDetail, so the detail is built at
 * most once per loaded record. SetDepth gives the row's textures consecutive draw depths, and
 * IsShowing reports whether the row overlaps the clipping panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

public class RecordListItem : MonoBehaviour
{
    /// <summary>
    /// Base texture depth; SetDepth adds 20 per depth level on top of it.
    /// </summary>
    private const int INITIAL_DEPTH = 100;
    private const int INVENTORY_NUM = 6;
    private const int EQUIP_NUM = 6;

    private UIPanel uiPanel;
    private Transform detail;
    private Transform summary;

    private ArchLeagueTabButton tabButton;

    /// <summary>
    /// All textures of the row in one fixed order, filled once by Init and renumbered by SetDepth.
    /// </summary>
    private List<UITexture> textureList = new List<UITexture>(); 

    private BattleHistory battleHistory;

    /// <summary>
    /// True once LoadDetail has filled the detail widgets for the current record; LoadSummary
    /// clears it so the next record gets a fresh detail.
    /// </summary>
    private bool isInitDetail;

    private UITexture characterTex;
    private UISprite potentialSprite;

    private Transform detailEquipContainer;
    private Transform detailInventoryContainer;
    private Transform summaryEquipContainer;

    private UITexture[] summaryEquip;
    private UITexture[] detailEquip;
    private UITexture[] detailInventory;

    private UILabel gameTypeLabel;
    private UISprite gameTypeSprite;
    private UILabel liveTime;
    private UILabel gameStartTime;
    private UILabel rank;

    private Transform detailInfo;
    private UILabel gamePerson;
    private UILabel killerName;
    private UILabel playerKill;
    private UILabel monsterKill;
    private UILabel playDamage;
    private UILabel monsterDamage;
    private UILabel level;
    private UILabel attack;
    private UILabel defence;
    private UILabel familiarity;

    /// <summary>
    /// Tooltips on the parent widget of each slot texture, index-aligned with the matching texture
    /// arrays.
    /// </summary>
    private ArchTooltip[] summaryEquipTooltip = new ArchTooltip[EQUIP_NUM];
    private ArchTooltip[] detailEquipTooltip = new ArchTooltip[EQUIP_NUM];
    private ArchTooltip[] detailInvenTooltip = new ArchTooltip[INVENTORY_NUM];

    /// <summary>
    /// Game type sprite colors, chosen by gameMode in LoadSummary.
    /// </summary>
    private static readonly Color RANK_COLOR = new Color(216f / 255f, 30f / 255f, 38f / 255f);
    private static readonly Color NORMAL_COLOR = new Color(243f / 255f, 143f / 255f, 91f / 255f);
    private static readonly Color SINGLE_COLOR = new Color(30f / 255f, 142f / 255f, 217f / 255f);
    private static readonly Color PRIVATE_COLOR = new Color(145f / 255f, 145f / 255f, 145f / 255f);
    private static readonly Color SCENARIO_COLOR = new Color(118f / 255f, 83f / 255f, 121f / 255f);

    /// <summary>
    /// Rank label text colors; LoadSummary uses the first for rank 1 and the fourth for every other
    /// rank.
    /// </summary>
    private static readonly Color RANK_LABEL_1_COLOR = new Color(232f / 255f, 223f / 255f, 164f / 255f);
    private static readonly Color RANK_LABEL_2_COLOR = new Color(255f / 255f, 232f / 255f, 251f / 255f);
    private static readonly Color RANK_LABEL_3_COLOR = new Color(236f / 255f, 160f / 255f, 136f / 255f);
    private static readonly Color RANK_LABEL_4_COLOR = new Color(255f / 255f, 255f / 255f, 255f / 255f);

    /// <summary>
    /// Bottom gradient colors paired with the rank label colors above.
    /// </summary>
    private static readonly Color RANK_LABEL_1_GRA_COLOR = new Color(165f / 255f, 98f / 255f, 27f / 255f);
    private static readonly Color RANK_LABEL_2_GRA_COLOR = new Color(84f / 255f, 88f / 255f, 107f / 255f);
    private static readonly Color RANK_LABEL_3_GRA_COLOR = new Color(160f / 255f, 82f / 255f, 73f / 255f);
    private static readonly Color RANK_LABEL_4_GRA_COLOR = new Color(129f / 255f, 134f / 255f, 145f / 255f);

    /// <summary>
    /// Returns true when the row's vertical span overlaps the panel's clipped area. The top is the
    /// row's world y. The bottom is a point built from localPosition.y minus the full widget height
    /// (twice the extents), then transformed to world space. NGUI lists worldCorners as
    /// bottom-left, top-left, top-right, bottom-right, so the test is top above the panel bottom
    /// and bottom below the panel top.
    /// </summary>
    public bool IsShowing()
    {
        Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(transform);
        Vector2 v = new Vector2(0f, transform.localPosition.y - (bound.extents.y * 2f));
        Vector2 posV = transform.TransformPoint(v);
        
        float dis = transform.position.y;
        float cal = posV.y;
        
        return uiPanel.worldCorners[0].y < dis && uiPanel.worldCorners[1].y > cal;
    }

    /// <summary>
    /// Binds widgets by child path under the tab button's Detail and Summary nodes. The null and
    /// count checks keep a repeated call from rebuilding the arrays or adding textures to
    /// textureList twice.
    /// </summary>
    public void Init()
    {
        uiPanel = NGUITools.FindInParents<UIPanel>(transform);
        tabButton = GetComponentInChildren<ArchLeagueTabButton>();
        detail = GameUtil.Bind<Transform>(tabButton.transform, "Detail");
        summary = GameUtil.Bind<Transform>(tabButton.transform, "Summary");

        characterTex = GameUtil.Bind<UITexture>(summary, "Character");
        potentialSprite = GameUtil.Bind<UISprite>(summary, "Character/Potential");

        gameTypeLabel = GameUtil.Bind<UILabel>(summary, "GameTime/GameType/Label");
        gameTypeSprite = GameUtil.Bind<UISprite>(summary, "GameTime/GameType");

        liveTime = GameUtil.Bind<UILabel>(summary, "GameTime/LiveTime");
        gameStartTime = GameUtil.Bind<UILabel>(summary, "GameTime/GameStartTime");
        rank = GameUtil.Bind<UILabel>(summary, "Rank");

        detailInfo = GameUtil.Bind<Transform>(detail, "DetailInfo");
        gamePerson = GameUtil.Bind<UILabel>(detailInfo, "GamePerson");
        killerName = GameUtil.Bind<UILabel>(detailInfo, "KillerName");
        playerKill = GameUtil.Bind<UILabel>(detailInfo, "PlayerKill");
        monsterKill = GameUtil.Bind<UILabel>(detailInfo, "MonsterKill");
        playDamage = GameUtil.Bind<UILabel>(detailInfo, "PlayerDamage");
        monsterDamage = GameUtil.Bind<UILabel>(detailInfo, "MonsterDamage");
        level = GameUtil.Bind<UILabel>(detailInfo, "Level");
        attack = GameUtil.Bind<UILabel>(detailInfo, "Attack");
        defence = GameUtil.Bind<UILabel>(detailInfo, "Defence");
        familiarity = GameUtil.Bind<UILabel>(detailInfo, "Familiarity");

        summaryEquipContainer = GameUtil.Bind<Transform>(summary, "EquipSummary");
        detailEquipContainer = GameUtil.Bind<Transform>(detail, "Equip");
        detailInventoryContainer = GameUtil.Bind<Transform>(detail, "Inventory");

        if (summaryEquip == null)
        {
            summaryEquip = new UITexture[EQUIP_NUM];
            for (int i = 0; i < EQUIP_NUM; ++i)
            {
                summaryEquip[i] = GameUtil.Bind<UITexture>(summaryEquipContainer, $"Item_{i}/Texture");
                // The tooltip sits on the texture's parent widget, the Item_i node, not on the
                // texture itself.
                summaryEquipTooltip[i] = summaryEquip[i].parent.GetComponent<ArchTooltip>();
            }
        }
        if (detailEquip == null)
        {
            detailEquip = new UITexture[EQUIP_NUM];
            for (int i = 0; i < EQUIP_NUM; ++i)
            {
                detailEquip[i] = GameUtil.Bind<UITexture>(detailEquipContainer, $"EquipDetail/Item_{i}/Texture");
                detailEquipTooltip[i] = detailEquip[i].parent.GetComponent<ArchTooltip>();
            }
        }
        if (detailInventory == null)
        {
            detailInventory = new UITexture[INVENTORY_NUM];
            for (int i = 0; i < INVENTORY_NUM; ++i)
            {
                detailInventory[i] = GameUtil.Bind<UITexture>(detailInventoryContainer, $"InventoryDetail/Item_{i}/Texture");
                detailInvenTooltip[i] = detailInventory[i].parent.GetComponent<ArchTooltip>();
            }
        }

        // Order is character, then summary and detail equip interleaved per slot, then inventory:
        // 1 + 12 + 6 = 19 textures, which fits inside SetDepth's step of 20.
        if (textureList.Count <= 0)
        {
            textureList.Add(characterTex);
            for (int i = 0; i < EQUIP_NUM; ++i)
            {
                textureList.Add(summaryEquip[i]);
                textureList.Add(detailEquip[i]);
            }
            textureList.AddRange(detailInventory);
        }
    }

    public bool IsOpend()
    {
        return tabButton.IsPushed();
    }

    /// <summary>
    /// Rebinds the row to a record. A collapsed row gets the detail scaled to zero height and its
    /// tab popped. The detail is filled only for an expanded row; a collapsed one fills it when its
    /// tab is first selected.
    /// </summary>
    public void LoadData(BattleHistory battleHistory, bool isExtened)
    {
        if (isExtened)
        {
            detail.localScale = new Vector3(1f, 1f, 1f);
            tabButton.PushButton();
        }
        else
        {
            detail.localScale = new Vector3(1f, 0f, 1f);
            tabButton.PopButton();
        }

        gameObject.SetActive(true);

        this.battleHistory = battleHistory;
        // LoadSummary must run before LoadDetail: it clears isInitDetail, and LoadDetail copies
        // the equipment textures from the summary slots.
        LoadSummary(this.battleHistory);
        if (isExtened)
        {
            LoadDetail(this.battleHistory);
        }

        // Handlers are cleared first because rows are reused for other records, and added handlers
        // would otherwise stack. The lambdas read the battleHistory field, so they always act on
        // the record loaded last.
        tabButton.onSelect.Clear();
        tabButton.onSelect.Add(new EventDelegate(() => {
            LoadDetail(this.battleHistory);
            DetailActive(true);
        }));
        tabButton.onDeselect.Clear();
        tabButton.onDeselect.Add(new EventDelegate(() => {
            DetailActive(false);
        }));
    }

    /// <summary>
    /// Writes the always-visible summary: mode label and color, survival time, start time, rank,
    /// character portrait, potential skill icon and the six equipment slots.
    /// </summary>
    private void LoadSummary(BlackSurvival.Model.BattleHistory battleHistory)
    {
        switch (battleHistory.gameMode)
        {
            case 0:
                gameTypeLabel.text = LocalizationDB.Dynamic("일반");
                gameTypeSprite.color = NORMAL_COLOR;
                break;
            case 1:
                gameTypeLabel.text = LocalizationDB.Dynamic("시나리오");
                gameTypeSprite.color = SCENARIO_COLOR;
                break;
            case 2:
                gameTypeLabel.text = LocalizationDB.Dynamic("비공개");
                gameTypeSprite.color = PRIVATE_COLOR;
                break;
            case 3:
                gameTypeLabel.text = LocalizationDB.Dynamic("랭크");
                gameTypeSprite.color = RANK_COLOR;
                break;
            case 5:
                gameTypeLabel.text = LocalizationDB.Dynamic("싱글");
                gameTypeSprite.color = SINGLE_COLOR;
                break;
            // Any gameMode without a case, 4 included, shows no label and uses the private color.
            default:
                gameTypeLabel.text = string.Empty;
                gameTypeSprite.color = PRIVATE_COLOR;
                break;
        }

        // TimeSpan.Minutes and Seconds are the parts below one hour and one minute: 3725 seconds
        // gives Minutes 2 and Seconds 5.
        TimeSpan time = TimeSpan.FromSeconds(battleHistory.playTimeSeconds);
        liveTime.text = LocalizationDB.StringFormat("{0}분 {1}초 생존", time.Minutes, time.Seconds);

        DateTime dtm = battleHistory.battleDtm.ToLocalTime();
        // Record time in local time, with month, day, hour and minute padded to two digits: month
        // 3 becomes 03.
        gameStartTime.text = $"{dtm.Year}-{dtm.Month:00}-{dtm.Day:00} {dtm.Hour:00}:{dtm.Minute:00}";
        rank.text = LocalizationDB.StringFormat("최종 {0}위", battleHistory.rank);

        switch (battleHistory.rank)
        {
            case 1:
                rank.color = RANK_LABEL_1_COLOR;
                rank.gradientBottom = RANK_LABEL_1_GRA_COLOR;
                break;
            case 2:
                rank.color = RANK_LABEL_4_COLOR;
                rank.gradientBottom = RANK_LABEL_4_GRA_COLOR;
                break;
            case 3:
                rank.color = RANK_LABEL_4_COLOR;
                rank.gradientBottom = RANK_LABEL_4_GRA_COLOR;
                break;
            // Ranks 2 and 3 get the same colors as this default.
            default:
                rank.color = RANK_LABEL_4_COLOR;
                rank.gradientBottom = RANK_LABEL_4_GRA_COLOR;
                break;
        }

        // The portrait is cleared first so the previous record's texture is not kept if the lookup
        // returns nothing.
        characterTex.mainTexture = null;
        characterTex.mainTexture = GameDB.character.GetProfileSprite(battleHistory.characterSkinType);

        potentialSprite.spriteName = string.Empty;
        // A non-positive potentialSkill hides the icon instead of looking up a skill.
        if(battleHistory.potentialSkill > 0)
        {
            potentialSprite.spriteName = GameDB.skill.Find(battleHistory.potentialSkill).GetIconSprite();
            potentialSprite.gameObject.SetActive(true);
        }
        else
        {
            potentialSprite.gameObject.SetActive(false);
        }

        // Slot order here must match the scene's Item_0 to Item_5 nodes: weapon, head, arm, chest,
        // leg, trinket.
        int[] equip = new int[EQUIP_NUM] {
            battleHistory.weapon,
            battleHistory.head,
            battleHistory.arm,
            battleHistory.chest,
            battleHistory.leg,
            battleHistory.trinket };

        // All tooltip texts are cleared first so an empty slot (id 0) keeps no name from the
        // previous record.
        for (int i = 0; i < summaryEquipTooltip.Length; ++i)
        {
            summaryEquipTooltip[i].Text = string.Empty;
        }

        for (int i = 0; i < summaryEquip.Length && i < equip.Length; ++i)
        {
            summaryEquip[i].mainTexture = null;

            if (equip[i] != 0)
            {
                Texture2D icon = GameDB.item.GetIconTexture(equip[i]);
                string name = GameDB.item.Find(equip[i]).GetItemColorName();
                summaryEquip[i].mainTexture = icon;
                // Any open tooltip is hidden before its text changes, then put at depth 1000 above
                // the list's textures.
                summaryEquipTooltip[i].Hide();
                summaryEquipTooltip[i].Text = name;
                summaryEquipTooltip[i].SetDepth(1000);
            }
        }

        // Forces the next LoadDetail to rebuild for this record.
        isInitDetail = false;
    }

    /// <summary>
    /// Fills the expanded part once per record; later tab selections return at the guard. The
    /// equipment icons come from the summary slots, so LoadSummary must already have run for the
    /// same record.
    /// </summary>
    private void LoadDetail(BlackSurvival.Model.BattleHistory battleHistory)
    {
        if (isInitDetail)
        {
            return;
        }

        gamePerson.text = LocalizationDB.StringFormat("{0}인 참여", battleHistory.players);

        if (string.IsNullOrEmpty(battleHistory.killerNickname))
        {
            killerName.text = string.Empty;
        }
        else
        {
            // A monster killer's name is passed through Dynamic as a localization key; any other
            // unit type shows the nickname as stored.
            switch (battleHistory.killerUnitType)
            {
                case UnitType.MONSTER:
                    killerName.text = LocalizationDB.StringFormat("몬스터 {0}에게 사망", LocalizationDB.Dynamic(battleHistory.killerNickname));
                    break;
                default:
                    killerName.text = LocalizationDB.StringFormat("유저 {0}에게 사망", battleHistory.killerNickname);
                    break;
            }
        }

        playerKill.text = LocalizationDB.StringFormat("플레이어 킬: {0}", battleHistory.playerKill);
        monsterKill.text = LocalizationDB.StringFormat("야생동물 킬: {0}", battleHistory.monsterKill);
        // Damage values are cast to int and so truncated: 12.9 is shown as 12.
        playDamage.text = LocalizationDB.StringFormat("플레이어에게 가한 데미지: {0}", (int)battleHistory.playerHitDamage);
        monsterDamage.text = LocalizationDB.StringFormat("야생동물에게 가한 데미지: {0}", (int)battleHistory.monsterHitDamage);
        level.text = $"{battleHistory.characterLevel} {LocalizationDB.Dynamic("레벨")}";
        attack.text = $"{LocalizationDB.Dynamic("공격")}: {(int)battleHistory.characterAbility.offence}";
        defence.text = $"{LocalizationDB.Dynamic("방어")}: {(int)battleHistory.characterAbility.defence}";

        WeaponType tfType = WeaponType.NONE;
        float tfLevel = 0f;
        // The weapon type with the highest familiarity and its level select the mastery grade
        // shown in the label.
        battleHistory.characterAbility.GetTopFamiliarity(out tfType, out tfLevel);
        var tfRank = GameDB.battle.GetMasteryRankDataByWeaponType(tfType, tfLevel);
        familiarity.text = $"{tfType.GetName()} {tfRank.grade.GetName()}";

        for (int i = 0; i < detailInvenTooltip.Length; ++i)
        {
            detailInvenTooltip[i].Text = string.Empty;
        }

        // Bounded by both lengths, so a shorter inventoryItems array fills only its own slots.
        for (int i = 0; i < detailInventory.Length && i < battleHistory.inventoryItems.Length; ++i)
        {
            detailInventory[i].mainTexture = null;

            if (battleHistory.inventoryItems[i] != 0)
            {
                detailInventory[i].mainTexture = GameDB.item.GetIconTexture(battleHistory.inventoryItems[i]);
                detailInvenTooltip[i].Hide();
                detailInvenTooltip[i].Text = GameDB.item.Find(battleHistory.inventoryItems[i]).GetItemColorName();
                detailInvenTooltip[i].SetDepth(1000);
            }
        }

        int[] equip = new int[EQUIP_NUM] {
            battleHistory.weapon,
            battleHistory.head,
            battleHistory.arm,
            battleHistory.chest,
            battleHistory.leg,
            battleHistory.trinket };

        for (int i = 0; i < detailEquipTooltip.Length; ++i)
        {
            detailEquipTooltip[i].Text = string.Empty;
        }

        // Icons are copied from the summary slot, which LoadSummary already nulled or set, so no
        // second texture lookup is needed; only the tooltip name is looked up.
        for (int i = 0; i < detailEquip.Length && i < equip.Length; ++i)
        {
            detailEquip[i].mainTexture = summaryEquip[i].mainTexture;

            if (equip[i] != 0)
            {
                string name = GameDB.item.Find(equip[i]).GetItemColorName();
                detailEquipTooltip[i].Hide();
                detailEquipTooltip[i].Text = name;
                detailEquipTooltip[i].SetDepth(1000);
            }
        }


        isInitDetail = true;
    }

    /// <summary>
    /// Gives the row's textures consecutive depths from depthLevel * 20 + 100: depth level 2 gives
    /// 140 to 158 for the 19 textures, so rows placed lower in the list draw above earlier ones
    /// without overlap.
    /// </summary>
    public void SetDepth(int depthLevel)
    {
        int depth = depthLevel * 20 + INITIAL_DEPTH;
        textureList.ForEach(x => x.depth = depth++);
    }

    /// <summary>
    /// Shows or hides the three detail subtrees. The tab handlers call it on select and deselect.
    /// </summary>
    private void DetailActive(bool active)
    {
        detailInfo.gameObject.SetActive(active);
        detailEquipContainer.gameObject.SetActive(active);
        detailInventoryContainer.gameObject.SetActive(active);
    }

}
