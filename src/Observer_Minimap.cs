/*
 * Draws the observer minimap: for each field index, a FieldObject shows its ban state, up to two
 * enemy markers or a count, and a grid of skill icons. _Awake builds the three per-field
 * dictionaries, creates the FieldObjects through the first SetFieldObject call and subscribes to
 * the game's field events. Later SetFieldObject calls refresh each field's status and regroup
 * living enemies by the field they were last seen in. ViewIconBySkill adds or removes
 * FieldMapSkillIcon objects per field. OnClose removes the icons of the last one-shot skill that
 * was shown. All dictionaries are keyed by field type index.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using BlackSurvival.Model;

public class Observer_Minimap : Ingame_Panel<Observer_Minimap>
{
    /// <summary>
    /// Filled once, on the first SetFieldObject call, with keys 1 to field-type count minus one,
    /// except MAP_GATE; later refreshes reuse these keys.
    /// </summary>
    private Dictionary<int, FieldObject> CurrentFieldStatus;
    /// <summary>
    /// ViewIconBySkill only adds an icon when the field has none of that type, so each list holds
    /// at most one icon per skill type.
    /// </summary>
    private Dictionary<int, List<FieldMapSkillIcon>> SkillObjects;
    /// <summary>
    /// Holds the same keys as CurrentFieldStatus. The lists are cleared and refilled on every
    /// refresh.
    /// </summary>
    private Dictionary<int, List<EnemyInfomation>> UserLocateField;

    private UITexture MapBackGround = null;
    private int MoveFieldType;
    /// <summary>
    /// The last skill type shown, apart from the three zone types; OnClose reads it to decide which
    /// icons to remove.
    /// </summary>
    private MinimapSkillType skillType;

    // @Constant
    const int MAP_NONE = 0;
    /// <summary>
    /// Field 23 is not drawn on the minimap, and 0 marks an enemy with no known field; the code
    /// skips both.
    /// </summary>
    const int MAP_GATE = 23;

    protected override void _Awake()
    {
        SetOption(Options.Closable);

        CurrentFieldStatus = new Dictionary<int, FieldObject>();
        UserLocateField = new Dictionary<int, List<EnemyInfomation>>();
        SkillObjects = new Dictionary<int, List<FieldMapSkillIcon>>();

        MapBackGround = transform.Find("Spr_MapLine").GetComponent<UITexture>();

        // CurrentFieldStatus is still empty here, so this call creates the FieldObjects instead of
        // refreshing them.
        SetFieldObject();
        SetEventManager();
        skillType = MinimapSkillType.None;
    }

    protected override void OnInit()
    {
        if (Ingame_Socket.Instance == null && !GlobalData.isTutorial)
        {
            ArchLogger.Error("[Ingame_MiniMap.Start] socket is null");
            return;
        }
    }

	protected override void OnClose()
	{
		// Only a one-shot skill's icons are removed on close; the removal covers every field that
		// has that type.
		if (skillType.IsOneShot())
		{
			Ingame.inst.game.RemoveMapskill();
			RemoveSkillIconAll(skillType);
		}
	}

	private void SetEventManager()
    {
        // These handlers are removed in _OnDestroy, which checks Ingame.inst first because it may
        // already be gone.
        Ingame.inst.game.eventManager.OnFieldUpdate += SetFieldObject;
        Ingame.inst.game.eventManager.OnFieldUpdateBySkill += ViewIconBySkill;
    }

    protected override void _OnDestroy()
    {
        if (Ingame.inst != null)
        {
            Ingame.inst.game.eventManager.OnFieldUpdate -= SetFieldObject;
            Ingame.inst.game.eventManager.OnFieldUpdateBySkill -= ViewIconBySkill;
        }
    }

    // Fill in the death monster information pannel with gray
    public void SetGrayScaleDeadMonster(Dictionary<int, int> deadMonsterMap, Dictionary<int, int> totalMonsterMap)
    {
        // Returns when either map is null or empty. Only fields in totalMonsterMap that have a
        // SuperEye icon are touched, and the icon is grayed when its field is in deadMonsterMap.
        // Example: total {3, 5} and dead {5} grays field 5's icon and ungrays field 3's.
        if (deadMonsterMap == null || totalMonsterMap == null)
            return;

        if (deadMonsterMap != null && deadMonsterMap.Count <= 0)
            return;

        if (totalMonsterMap != null && totalMonsterMap.Count <= 0)
            return;

        foreach (var deadMonsterField in totalMonsterMap)
        {
            if (SkillObjects.ContainsKey(deadMonsterField.Key) && SkillObjects[deadMonsterField.Key].Exists(x => x.GetSkillType() == MinimapSkillType.SuperEye))
            {
                var skillIcon = SkillObjects[deadMonsterField.Key].Find(data => data.GetSkillType() == MinimapSkillType.SuperEye);
                if (deadMonsterMap.Keys.Contains(deadMonsterField.Key))
                    skillIcon.SetGrayScale(true);                
                else
                    skillIcon.SetGrayScale(false);
            }
        }
    }

    public void SetFieldObject()
    {
        if (CurrentFieldStatus.Count <= 0)
        {
            // With 25 field types this creates keys 1 to 24, minus 23, for 23 entries; index 0 is
            // never a field.
            for (int i = 1; i < GameDB.fieldType.FindAll().Count; ++i)
            {
				// Skip the gate field
				if (i == MAP_GATE)
					continue;
				
                // FieldObject is a struct, so a call through the dictionary indexer runs on a
                // copy. Only changes to its reference members, such as components, arrays and the
                // icon dictionary, last.
                FieldObject field = new FieldObject(GetFieldObject(i));
                CurrentFieldStatus.Add(i, field);
                UserLocateField.Add(i, new List<EnemyInfomation>());
            }
        }
        else
        {
            foreach (int key in CurrentFieldStatus.Keys)
            {
                // Every key here must exist in fieldInfos, or the indexer throws.
                CurrentFieldStatus[key].SetFieldObject(Ingame.inst.game.fieldInfo.fieldInfos[key]);
                // Markers are hidden before regrouping. This also hides the second marker when a
                // field now has only one enemy, which the list overload does not do.
                CurrentFieldStatus[key].RemoveAllFieldPlayer();

                UserLocateField[key].Clear();
            }

            foreach (var data in Ingame.inst.game.allEnemyInfomation.enemyInfos.Values)
            {
                // Gate and none have no UserLocateField entry, so they must be skipped before the
                // indexer below; dead enemies are not shown.
                if (data.lastEncounteredFieldType == MAP_GATE || data.lastEncounteredFieldType == MAP_NONE)
                    continue;

                if (data.Dead)
                    continue;

                UserLocateField[data.lastEncounteredFieldType].Add(data);
            }

            foreach (int key in CurrentFieldStatus.Keys)
            {
                // The list overload shows nothing for 0 enemies, name markers for 1–2, and a count
                // for 3 or more.
                CurrentFieldStatus[key].SetFieldObject(UserLocateField[key]);
            }
        }
    }

    private GameObject GetFieldObject(int _Type)
    {
        // Field objects are found by path; field 7 resolves to "Map/7".
        string _TypeName = string.Format("Map/{0}", _Type.ToString());
        System.GC.KeepAlive(transform.Find(_TypeName).gameObject);
        return transform.Find(_TypeName).gameObject;
    }

    public void ViewIconBySkill(MinimapSkillType type = MinimapSkillType.None, float duration = 0f)
    {
        if(Ingame.inst == null)
        {
            ArchLogger.Error("Ingame_MiniMap.ViewIconBySkill:: Ingame.instance is null");
            return;
        }

        // Exclude to maintain icon in minimap
        if (type != MinimapSkillType.PeaceZone && type != MinimapSkillType.NoItemSearchZone && type != MinimapSkillType.BurnZone)
            this.skillType = type;

        // For each field: first remove an existing icon of this type if the game reports it
        // disabled. Then skip fields with no private skill and no zone. Finally create an icon if
        // the field has none of this type and the type is enabled.
        foreach(var data in Ingame.inst.game.fieldInfo.fieldInfos)
        {
            if (data.Key == MAP_NONE || data.Key == MAP_GATE)
                continue;

            // Remove the skills that can not be used in the current field
            if (SkillObjects.ContainsKey(data.Key) && SkillObjects[data.Key].Count > 0 && SkillObjects[data.Key].Exists(skillType => skillType.GetSkillType() == type))
            {
                bool enabled = Ingame.inst.game.IsEnableIcon(type, data.Value);
                if (!enabled)
                    RemoveSkillIcon(data.Key, type);                    
            }

            // Pass a map with no skills
            if (!data.Value.UsePrivateSkill() && !data.Value.peaceZone && !data.Value.noItemSearchZone && !data.Value.burnZone)
                continue;
            
            if (!SkillObjects.ContainsKey(data.Key))
                SkillObjects[data.Key] = new List<FieldMapSkillIcon>();
            if (!SkillObjects[data.Key].Exists(skillType => skillType.GetSkillType() == type))
            {
                bool enabled = Ingame.inst.game.IsEnableIcon(type, data.Value);
                if (!enabled)
                    continue;
                
                // CurrentFieldStatus is indexed with a fieldInfos key, so that key must be one
                // created in SetFieldObject.
                var skillicon = CreateSkillIcon(CurrentFieldStatus[data.Key], type, data.Value.mob);
                SkillObjects[data.Key].Add(skillicon);
            }
        }
    }

    private FieldMapSkillIcon CreateSkillIcon(FieldObject fieldObject, MinimapSkillType type = MinimapSkillType.None, int mob = 0, TimeTrailStatus timeTrailStatus = TimeTrailStatus.NONE)
    {
        var skilltarget = Instantiate(Resources.Load("PoolPrefab/FieldMapSkillIcon") as GameObject);
        if (skilltarget != null)
        {
            // The icon is parented to the field's skill grid, placed at the warning position and
            // then registered with the field, which re-sorts the grid.
            skilltarget.transform.parent = fieldObject.GetSkillField();
            skilltarget.transform.localScale = GlobalConfig.scale_Init;
            skilltarget.transform.localPosition = fieldObject.GetMiddlePos();

            var skillObject = skilltarget.GetComponent<FieldMapSkillIcon>();
            skillObject.Init(type, mob, timeTrailStatus);
            fieldObject.SetupSkillMapStatus(type, skilltarget.transform);

            return skillObject;
        }
        else
            return null;
    }

    public void RemoveSkillIconAll(MinimapSkillType type)
    {
        for (int i = 0; i < SkillObjects.Count; i++)
        {
            // RemoveSkillIcon never removes dictionary keys, so Count stays fixed while this loop
            // indexes the key list.
            var key = SkillObjects.Keys.ToList()[i];
            RemoveSkillIcon(key, type);
        }
    }

    public void RemoveSkillIcon(int key, MinimapSkillType type)
    {
        // The key must exist in SkillObjects. Only the first icon of the type is removed from the
        // list and the field's sort map, then destroyed at once.
        if (SkillObjects[key].Find(data => data.GetSkillType() == type) != null)
        {
            var skillicon = SkillObjects[key].Find(data => data.GetSkillType() == type);
            SkillObjects[key].Remove(skillicon);
            CurrentFieldStatus[key].RemoveSkillIcon(type);
            DestroyImmediate(skillicon.gameObject);
        }
    }

    private struct FieldObject
    {
        private UISprite MapImg;
        private Transform gameObj;
        private GameObject Warning;
        private Transform WarningTransform;

        private UIGrid skillGrid;
        private UISprite[] playerSprite;
        private UILabel[] playerName;

        private GameObject playerMoreObj;
        private UILabel playerMoreCount;

        /// <summary>
        /// At most two enemies are shown by name; more are shown as a count only.
        /// </summary>
        private const int VIEW_PLAYER_COUNT = 2;

        /// <summary>
        /// Maps a skill type to its icon transform; the first icon registered for a type is kept,
        /// and SortByMinimapType uses this to order the grid.
        /// </summary>
        private Dictionary<MinimapSkillType, Transform> skillIconPos;
        private int grid_count;

        public FieldObject(GameObject gameObj)
        {
            this = new FieldObject();
            playerSprite = new UISprite[VIEW_PLAYER_COUNT];
            playerName = new UILabel[VIEW_PLAYER_COUNT];

            this.gameObj = gameObj.transform;
            MapImg = gameObj.GetComponent<UISprite>();
            Warning = gameObj.transform.Find("Nameback/Spr_Warning").gameObject;
            WarningTransform = gameObj.transform.Find("Nameback/Spr_Warning");
            skillGrid = gameObj.transform.Find("Nameback/MapSkill").GetComponent<UIGrid>();
            SetupMapStatus(FieldStatus.Normal);

            skillIconPos = new Dictionary<MinimapSkillType, Transform>();

            for (int i = 0; i < VIEW_PLAYER_COUNT; ++i)
            {
                playerSprite[i] = this.gameObj.Find(string.Format("Players/Player_{0}", (i + 1))).GetComponent<UISprite>();
                playerName[i] = this.gameObj.Find(string.Format("Players/Player_{0}/Player_Name", (i + 1))).GetComponent<UILabel>();
            }
            playerMoreObj = this.gameObj.Find("Players/Player_More").gameObject;
            playerMoreCount = playerMoreObj.transform.GetChild(0).GetComponent<UILabel>();

            grid_count = 0;

            for (int i = 0; i < VIEW_PLAYER_COUNT; ++i)
            {
                playerSprite[i].gameObject.SetActive(false);                
            }
            playerMoreObj.SetActive(false);
        }

        public void SetFieldObject(MiniMapData data)
        {
            SetupMapStatus(data.status);
        }
        
        /// <summary>userCount보다 userNames.Count가 우선순위가 높다 </summary>
        public void SetFieldObject(int count)
        {
            if (count == 0)
            {
                playerMoreObj.SetActive(false);
                return;
            }

            playerMoreObj.SetActive(true);
            playerMoreCount.text = count.ToString();
        }

        public void SetFieldObject(List<EnemyInfomation> userNames)
        {
            if (userNames.Count <= 0)
            {
                playerSprite[0].gameObject.SetActive(false);
                playerSprite[1].gameObject.SetActive(false);
                playerMoreObj.SetActive(false);
                return;
            }
            else if (userNames.Count < (VIEW_PLAYER_COUNT + 1))
            {
                for (int i = 0; i < userNames.Count; ++i)
                {
                    playerSprite[i].gameObject.SetActive(true);
                    playerSprite[i].spriteName = userNames[i].GetCircleSpriteName();
                    playerName[i].text = userNames[i].userNickname;
                }

                playerMoreObj.SetActive(false);
            }
            else
            {
                playerSprite[0].gameObject.SetActive(false);
                playerSprite[1].gameObject.SetActive(false);
                playerMoreObj.SetActive(true);
                playerMoreCount.text = userNames.Count.ToString();
            }
        }

        public void RemoveAllFieldPlayer()
        {
            playerSprite[0].gameObject.SetActive(false);
            playerSprite[1].gameObject.SetActive(false);
            playerMoreObj.SetActive(false);
        }

        public void SetupMapStatus(FieldStatus _Status)
        {
            // Normal shows a colored map without the warning, PreBan adds the warning, and Ban
            // grays the map without the warning; any other status changes nothing.
            switch (_Status)
            {
                case FieldStatus.Normal:
                    Warning.SetActive(false);
                    MapImg.GrayScale(false);
                    break;
                case FieldStatus.PreBan:
                    Warning.SetActive(true);
                    MapImg.GrayScale(false);
                    break;
                case FieldStatus.Ban:
                    Warning.SetActive(false);
                    MapImg.GrayScale(true);
                    break;
            }
        }

        public void SetupSkillMapStatus(MinimapSkillType type, Transform icon)
        {
            if (!skillIconPos.ContainsKey(type))
                skillIconPos[type] = icon;

            Sort();
        }

        public void RemoveSkillIcon(MinimapSkillType type)
        {
            skillIconPos.Remove(type);
            Sort();
        }

        public void Sort()
        {
            // With 0 or 1 icon the grid sits at warning + (50, 50). With more it sits at (80, 50)
            // and is sorted by skill type.
            grid_count = skillGrid.GetChildList().Count;
            if (grid_count <= 1)
            {
                skillGrid.transform.localPosition = WarningTransform.localPosition + new Vector3(50f, 50f, 0f);
                skillGrid.Reposition();
            }
            else
            {
                skillGrid.onCustomSort = SortByMinimapType;
                skillGrid.transform.localPosition = WarningTransform.localPosition + new Vector3(80f, 50f, 0f);
                skillGrid.Reposition();
            }
        }

        public int SortByMinimapType(Transform a, Transform b)
        {
            // A transform missing from skillIconPos yields the default skill type; CompareTo then
            // orders by the enum's underlying values.
            var A1 = skillIconPos.FirstOrDefault(x => x.Value == a).Key;
            var B1 = skillIconPos.FirstOrDefault(x => x.Value == b).Key;
            return A1.CompareTo(B1);
        }

        public Vector3 GetMiddlePos()
        {
            return WarningTransform.localPosition;
        }

        public Transform GetSkillField()
        {
            return skillGrid.transform;
        }
    }
}
