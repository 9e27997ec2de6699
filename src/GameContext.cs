/*
 * Holds the client-side match state that the in-game screens read: day or night, play mode, chat
 * restriction, restriction step, lab state, the per-field minimap entries and the known enemies.
 * Update copies the scalar values from a MyInfoData snapshot and then rebuilds enemies and fields.
 * InitField resets every field to Normal before it applies the restricted and warning lists and
 * marks the player's location. Skill results from the server are written into the MiniMapData
 * entries, and then the matching IngameEventManager call notifies listeners. The restricted and
 * warning lists are handed out and adopted by reference, not copied.
 */
using System;
using System.Collections.Generic;

using BlackSurvival.Model;

public class GameContext
{ 
    /// <summary>
    /// Receives a notification after each state change here; the two-argument constructor and
    /// ScenarioGameContext set it, and SetNight, SetFieldInfo and the skill methods dereference it.
    /// </summary>
    public IngameEventManager eventManager;
    protected AllEnemyInfomation allEnemyInfos;
    protected FieldInfomation fieldInfomation;

    /// <summary>
    /// Public status slot; Ingame sets it to None right after building the context.
    /// </summary>
    public IngameStatus gameStatus;

    public enum IngameStatus
    {
        None = 0,
        Idle = 1,
        Searching = 2,
        Battle = 3,
        FieldCasting = 4,
        WaitingResponse = 5
    }

	// 현재 제한구역
	protected List<int> restrictedFieldTypes;
    // 예약 제한 구역
    protected List<int> reservedRestrictFieldTypes;

    private bool isNight = false;
    /// <summary>
    /// Casts the raw mode integer, which Update takes from myInfoData.mode and ScenarioGameContext
    /// sets to 1.
    /// </summary>
    public PlayMode PlayMode
    {
        get
        {
            return (PlayMode)mode;
        }
    }
    protected int mode;
    private bool isChatRestricted = false;
    /// <summary>
    /// Compared against monster initial interval counts in EnableMonsterObserve and passed to the
    /// field DB for the restriction duration.
    /// </summary>
    private int restrictionFieldStep = 0;
    /// <summary>
    /// Exposed through GetReopenFieldStep only; nothing in this class reads it.
    /// </summary>
    private const int reopenFieldStep = 5;
    /// <summary>
    /// Holds 15 until the first Update replaces it with myInfoData.memoryItemSize.
    /// </summary>
    private int maxMemoryItemCount = 15;
    private bool isOpenLab = false;
    public AllEnemyInfomation allEnemyInfomation { get { return this.allEnemyInfos; } }
    public FieldInfomation fieldInfo { get { return this.fieldInfomation; } }
    /// <summary>
    /// EnableMinimapSkill declares a local with the same name, so that method leaves this field
    /// unchanged.
    /// </summary>
    public MinimapSkillType skillType = MinimapSkillType.None;
    public int MaxMemoryItemCount { get { return maxMemoryItemCount; } }
	public bool IsChatRestricted { get { return isChatRestricted; } }
	public bool IsNight { get { return isNight; } }
    public int GetRestrictionFieldStep { get { return restrictionFieldStep; } }
    public int GetReopenFieldStep { get { return reopenFieldStep; } }
    public bool IsOpenLab { get { return isOpenLab; } }

    /// <summary>
    /// Leaves the enemy and field containers null; ScenarioGameContext builds them itself after
    /// this runs.
    /// </summary>
    public GameContext()
    {
        this.allEnemyInfos = null;
        this.fieldInfomation = null;
    }

    /// <summary>
    /// The containers and lists must exist before Update runs, because InitAllEnemy and InitField
    /// write into them.
    /// </summary>
    public GameContext(IngameEventManager eventManager, MyInfoData myInfoData)
    {
        this.eventManager = eventManager;
        this.allEnemyInfos = new AllEnemyInfomation();
        this.fieldInfomation = new FieldInfomation();
        this.restrictedFieldTypes = new List<int>();
        this.reservedRestrictFieldTypes = new List<int>();

        this.Update(myInfoData);
    }

    /// <summary>
    /// Scalars are copied first, then enemies are rebuilt, then fields; InitField sets
    /// restrictionFieldStep again through SetFieldInfo, and each stage raises its own events.
    /// </summary>
    public void Update(MyInfoData myInfoData)
    {
        isNight = myInfoData.isNight;
        mode = myInfoData.mode;
        maxMemoryItemCount = myInfoData.memoryItemSize;
        isChatRestricted = myInfoData.GetChatRestricted();
        restrictionFieldStep = myInfoData.restrictionFieldStep;

        InitAllEnemy(myInfoData);
        InitField(myInfoData);
    }

    public void SetNight(bool isNight)
    {
        this.isNight = isNight;
        // The flag changes before listeners are told, so handlers that read IsNight see the new
        // value.
        this.eventManager.DayAndNightUpdated(isNight);
    }

    /// <summary>
    /// The open or close announcement plays on every call, even when the flag does not change.
    /// </summary>
    public void SetIsOpenLab(bool isOpen)
    {
        this.isOpenLab = isOpen;

        if (isOpenLab)
        {
            SoundManager.Instance.GetAnnounce().PlayAnnounceLabSound(AnnounceKeyValueLab.Open);
        }
        else
        {
            SoundManager.Instance.GetAnnounce().PlayAnnounceLabSound(AnnounceKeyValueLab.Close);
        }
    }

    public int GetRestrictFieldDuration()
    {
        // The duration is looked up for the current restriction step, so it follows whichever step
        // SetFieldInfo or Update stored last.
        return GameDB.fieldType.GetRestrcitFieldDuration(restrictionFieldStep);
    }

    /// <summary>
    /// Returns every field type in the DB to Normal with a remaining count of 0 and then marks the
    /// player's current field again when a match instance exists.
    /// </summary>
    public void ResetFieldInformation()
    {
        if (this.fieldInfomation.fieldInfos != null)
        {
			// These are the list objects held at this moment; after SetFieldInfo adopted a
			// caller's lists, Clear empties those same objects.
			this.restrictedFieldTypes.Clear();
            this.reservedRestrictFieldTypes.Clear();

        }

        // 맵 리스트 생성

		List<FieldTypeData> fieldList = GameDB.fieldType.FindAll();
		for (int i = 0; i < fieldList.Count; i++)
		{
			this.fieldInfomation.SetFieldInfo (fieldList[i].code, FieldStatus.Normal, 0);
		}

        if (Ingame.inst != null)
        {
            UpdateMyPlace(Ingame.inst.player.currentFieldType);
        }
    }

    public void InitField(MyInfoData myInfoData)
    {
        // The reset has to come first so that fields missing from the new lists do not keep an
        // earlier Ban or PreBan status.
        ResetFieldInformation();

        SetFieldInfo(myInfoData.restrictedFieldTypes, myInfoData.willRestrictFieldTypes, myInfoData.remainRestrictionCounts, myInfoData.restrictionFieldStep);
        // Status sets are applied only to the player's own field entry.
        SetFieldStatus(myInfoData.fieldType, myInfoData.fieldStatusSet);

        this.isOpenLab = false;
        // The lab stays closed unless both lists are present; it opens when field type 11 is in
        // the warning list or is not in the restricted list. For example, restricted [3, 11] with
        // an empty warning list leaves it closed, and restricted [3] opens it.
        if(myInfoData.willRestrictFieldTypes != null && myInfoData.restrictedFieldTypes != null)
        {
            if (myInfoData.willRestrictFieldTypes.Contains(11) || !myInfoData.restrictedFieldTypes.Contains(11))
            {
                this.isOpenLab = true;
            }
        }

        // Field type 0 and field type 23 both mark field 23 as the player's place.
        if (myInfoData.fieldType == 0 || myInfoData.fieldType == 23)
        {
            UpdateMyPlace(23);
        }
        else
        {
            UpdateMyPlace(myInfoData.fieldType);
        }
    }

    public bool IsRestrictedField(int fieldType)
    {
        // Reads the held list, which SetFieldInfo may have replaced with a caller's list.
        return restrictedFieldTypes.Contains(fieldType);
    }

    public bool IsWarningField(int fieldType)
    {
        return reservedRestrictFieldTypes.Contains(fieldType);
    }

    /// <summary>
    /// Returns the live list, so a caller that changes it also changes IsRestrictedField and the
    /// item placement queries.
    /// </summary>
    public List<int> GetRestrictedFieldTypes()
    {
        return restrictedFieldTypes;
    }

    public List<int> GetWarningFieldTypes()
    {
        return reservedRestrictFieldTypes;
    }

    /// <summary>
    /// A null list argument keeps the list already held, and a non-null one is adopted by
    /// reference. Each known field gets its remaining count from remainRestrictionCounts, or 0 when
    /// the key is missing, and a status where Ban takes precedence over PreBan when a field is in
    /// both lists.
    /// </summary>
    public void SetFieldInfo(List<int> restrictedFieldTypes, List<int> warningFieldType, Dictionary<int, int> remainRestrictionCounts, int restrictionFieldStep)
    {
        this.restrictionFieldStep = restrictionFieldStep;

        if(restrictedFieldTypes != null) this.restrictedFieldTypes = restrictedFieldTypes;
		if(warningFieldType != null) this.reservedRestrictFieldTypes = warningFieldType;

        // Listeners get the lists before the per-field statuses are rewritten, and UpdateField
        // fires only after the loop.
        this.eventManager.UpdateRestrictedField(this.restrictedFieldTypes, this.reservedRestrictFieldTypes);

        // Only keys already in fieldInfos are visited; field types in the lists with no map entry
        // stay in the lists but get no status.
        foreach (KeyValuePair<int, MiniMapData> entry in fieldInfomation.fieldInfos)
        {
            int count = 0;
            if( (remainRestrictionCounts != null) && (remainRestrictionCounts.ContainsKey(entry.Key)) )
            {
                count = remainRestrictionCounts[entry.Key];
            }

            // After the adoption above, this branch is reached only when both held lists were
            // already null.
            if ((this.restrictedFieldTypes == null) && (this.reservedRestrictFieldTypes == null))
            {
                fieldInfomation.SetFieldInfo(entry.Key, FieldStatus.Normal, count);
            }
            else
            {
                if ((this.restrictedFieldTypes != null) && (this.restrictedFieldTypes.Contains(entry.Key)))
                {
                    fieldInfomation.SetFieldInfo(entry.Key, FieldStatus.Ban, count);
                }
                else if ((this.reservedRestrictFieldTypes != null) && (this.reservedRestrictFieldTypes.Contains(entry.Key)))
                {
                    fieldInfomation.SetFieldInfo(entry.Key, FieldStatus.PreBan, count);
                }
                else
                {
                    fieldInfomation.SetFieldInfo(entry.Key, FieldStatus.Normal, count);
                }
            }
        }

		eventManager.UpdateField();
	}

    /// <summary>
    /// Does nothing here; ScenarioGameContext overrides it to write a field's status directly.
    /// </summary>
    public virtual void SetFieldInfo(int type, FieldStatus status){}

    /// <summary>
    /// A null or empty set does nothing; otherwise fieldType must be a key in fieldInfos, because
    /// the indexer is used without a check.
    /// </summary>
    private void SetFieldStatus( int fieldType, List<FieldStatusSet> statusSet)
    {
        if(statusSet == null || statusSet.Count <= 0)
        {
            return;
        }

        foreach (var data in statusSet)
        {
            fieldInfomation.fieldInfos[fieldType].InitFieldStatusSet(data);
        }
    }

    public bool IsSameFieldStatus(int _Field, FieldStatus status)
    {
        // An unknown field type gives false instead of throwing.
        if ((fieldInfomation.fieldInfos.ContainsKey(_Field)) && (fieldInfomation.fieldInfos[_Field].status == status))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Null logs an error and returns with no event. An empty dictionary clears every robot.
    /// Otherwise each field's flag is set to whether its key is present, so robots missing from the
    /// result are removed.
    /// </summary>
    public void SetMinimapRobot(Dictionary<int, InstalledRobot> robotResult = null)
    {
        if(robotResult == null)
        {
            ArchLogger.Error("installedRobots is Null");
            return;
        }

        if(robotResult.Count == 0)
        {
            this.fieldInfomation.ClearRobot();
        }
        else
        {
            foreach (KeyValuePair<int, MiniMapData> entry in fieldInfomation.fieldInfos)
            {
                if (robotResult.ContainsKey(entry.Key))
                {
                    this.fieldInfomation.fieldInfos[entry.Key].installedRobot = true;
                }
                else
                {
                    this.fieldInfomation.fieldInfos[entry.Key].installedRobot = false;
                }
            }
        }

        eventManager.UpdateFieldBySkill(MinimapSkillType.ManlessRobot, 0);
    }

    /// <summary>
    /// Null logs an error and empty returns without an event; fields missing from data keep their
    /// previous trail status instead of being reset.
    /// </summary>
    public void SetMinimapTimeTrail(Dictionary <int, TimeTrailStatus> data)
    {
        if(data == null)
        {
            ArchLogger.Error("TimeTrailData is Null");
            return;
        }
        if(data.Count <= 0)
        {
            return;
        }

        foreach (KeyValuePair<int, MiniMapData> entry in fieldInfomation.fieldInfos)
        {
            if (data.ContainsKey(entry.Key))
            {
                this.fieldInfomation.fieldInfos[entry.Key].trailStatus = data[entry.Key];
            }
           
        }

        // All three filming types are raised because IsEnableIcon treats them as one state.
        eventManager.UpdateFieldBySkill(MinimapSkillType.Filming, 0);
        eventManager.UpdateFieldBySkill(MinimapSkillType.Complete_Filming, 0);
        eventManager.UpdateFieldBySkill(MinimapSkillType.Ready_Filming, 0);
    }

    /// <summary>
    /// The three zone flags are cleared before rebuilding, so an empty list removes all zones and
    /// still notifies. Skill 13501 sets peaceZone, 13502 sets noItemSearchZone and 13503 sets
    /// burnZone; other skill IDs and unknown fields are skipped.
    /// </summary>
    public void EnableMinimapIcon(List<FieldTypeStatus> locations)
    {
        if(locations == null)
        {
            ArchLogger.Error("MinimapLocations is Null");
            return;
        }
        
        this.fieldInfomation.ClearPeaceZone();
        this.fieldInfomation.ClearNoItemSearchZone();
        this.fieldInfomation.ClearBurnZone();

        for (int i = 0; i < locations.Count; i++)
        {
            FieldTypeStatus loc = locations[i];

            int fieldType = loc.fieldType;
            
            if(loc.skillId == 13501 || loc.skillId == 13502 || loc.skillId == 13503)
            {
                if (fieldInfomation.fieldInfos.ContainsKey(fieldType))
                {
                    if (loc.skillId == 13501)
                    {
                        fieldInfomation.fieldInfos[fieldType].peaceZone = true;
                    }

                    if (loc.skillId == 13502)
                    {
                        fieldInfomation.fieldInfos[fieldType].noItemSearchZone = true;
                    }

                    if (loc.skillId == 13503)
                    {
                        fieldInfomation.fieldInfos[fieldType].burnZone = true;
                    }
                }
            }
        }

        eventManager.UpdateFieldBySkill(MinimapSkillType.PeaceZone, 0);
        eventManager.UpdateFieldBySkill(MinimapSkillType.NoItemSearchZone, 0);
        eventManager.UpdateFieldBySkill(MinimapSkillType.BurnZone, 0);
    }

    /// <summary>
    /// Only the first non-empty result is used, in the order Azael, SuperEye, HideAndSeek. When all
    /// three are null or empty, the event fires with None.
    /// </summary>
    public void EnableMinimapSkill(Dictionary<long, int> AzaelResult = null, Dictionary<int, int> SuperEyeResult = null, List<int> HideAndSeekResult=null)
    {
        MinimapSkillType skillType = MinimapSkillType.None;
        if (AzaelResult != null && AzaelResult.Count > 0)
        {
            skillType = MinimapSkillType.Azael;
            foreach (KeyValuePair<long, int> e in AzaelResult)
            {
                // Corpse IDs are added once per field and are never removed here, so earlier marks
                // stay on later calls.
                if (fieldInfomation.fieldInfos.ContainsKey(e.Value))
                {
                    if(!fieldInfomation.fieldInfos[e.Value].corpse.Contains(e.Key))
                        fieldInfomation.fieldInfos[e.Value].corpse.Add(e.Key);
                }
            }
        }
        else if (SuperEyeResult != null && SuperEyeResult.Count > 0)
        {
            skillType = MinimapSkillType.SuperEye;

            foreach (KeyValuePair<int, MiniMapData> entry in fieldInfomation.fieldInfos)
            {
                if (SuperEyeResult.ContainsKey(entry.Key))
                {
                    // A field that already shows a monster keeps it, and fields missing from the
                    // result are reset to 0.
                    if(fieldInfomation.fieldInfos[entry.Key].mob == 0)
                        fieldInfomation.fieldInfos[entry.Key].mob = SuperEyeResult[entry.Key];
                }
                else
                {
                    // 몬스터 필드를 지정하지 않았을 때
                    if(fieldInfomation.fieldInfos[entry.Key].mob != 0)
                        fieldInfomation.fieldInfos[entry.Key].mob = 0;
                }
            }   
        }
        else if (HideAndSeekResult != null && HideAndSeekResult.Count > 0)
        {
            skillType = MinimapSkillType.HieAndSeek;

            foreach (KeyValuePair<int, MiniMapData> entry in fieldInfomation.fieldInfos)
            {
                // Places are only added here; RemoveMapskill is what clears them.
                if (HideAndSeekResult.Contains(entry.Key))
                {
                    fieldInfomation.fieldInfos[entry.Key].seekPlace=true;
                }
            }
        }

        eventManager.UpdateFieldBySkill(skillType, 0);
    }

    /// <summary>
    /// With a null or empty result the map is unchanged, but the SuperEye event and the grayscale
    /// pass still run.
    /// </summary>
    public void EnableMonsterObserve(Dictionary<int, int> result,List<int> aliveList)
    {
        if (result != null && result.Count > 0)
        {
            foreach (KeyValuePair<int, MiniMapData> entry in fieldInfomation.fieldInfos)
            {
                // For codes other than 8 a monster is shown only when its initial interval count
                // is below the restriction step. With step 3, an interval of 3 gives 3 > 2 and
                // clears the field, while an interval of 2 shows the monster if the field is
                // empty.
                if (result.ContainsKey(entry.Key) && result[entry.Key] != 8)
                {
                    if (GameDB.monster.GetInitialIntervalCount(result[entry.Key]) > (this.GetRestrictionFieldStep-1))
                    {
                        fieldInfomation.fieldInfos[entry.Key].mob = 0;
                        continue;
                    }
                    else
                    {
                        if (fieldInfomation.fieldInfos[entry.Key].mob != 0)
                            continue;
                        
                        fieldInfomation.fieldInfos[entry.Key].mob = result[entry.Key];
                    }
                }
                else if (result.ContainsKey(entry.Key) && result[entry.Key] == 8)
                {
                    // Code 8 never writes mob; it only asks the minimap panel to place it when its
                    // interval is below the step.
                    if (GameDB.monster.GetInitialIntervalCount(result[entry.Key]) < this.GetRestrictionFieldStep && Ingame_Panel<Ingame_MiniMap>.inst != null)
                    {
                        Ingame_Panel<Ingame_MiniMap>.inst.SetWickline(entry.Key, aliveList);
                    }
                }
                else
                {
                    // Fields missing from the result lose any monster shown earlier.
                    if(fieldInfomation.fieldInfos[entry.Key].mob != 0)
                        fieldInfomation.fieldInfos[entry.Key].mob = 0;
                }
            }
        }
        eventManager.UpdateFieldBySkill(MinimapSkillType.SuperEye, 0);

        if(Ingame_Panel<Ingame_MiniMap>.inst != null)
        {
            Ingame_Panel<Ingame_MiniMap>.inst.SetGrayScaleDeadMonster(aliveList);
        }
    }

    /// <summary>
    /// Clears only the HideAndSeek marks and raises no event, so listeners have to refresh on their
    /// own.
    /// </summary>
    public void RemoveMapskill()
    {
        foreach (KeyValuePair<int, MiniMapData> entry in fieldInfomation.fieldInfos)
        {
            if (entry.Value.seekPlace)
            {
                entry.Value.seekPlace = false;
            }
        }
    }

    /// <summary>
    /// Maps each minimap skill to the MiniMapData flag that decides whether its icon is shown;
    /// unlisted types give false.
    /// </summary>
    public bool IsEnableIcon(MinimapSkillType type, MiniMapData data)
    {
        switch (type)
        {
            case MinimapSkillType.Azael:
                return data.corpse.Count == 0 ? false : true;
            case MinimapSkillType.HieAndSeek:
                return data.seekPlace;
            case MinimapSkillType.SuperEye:
                return data.mob == 0 ? false : true;
            case MinimapSkillType.PeaceZone:
                return data.peaceZone;
            case MinimapSkillType.NoItemSearchZone:
                return data.noItemSearchZone;
            case MinimapSkillType.ManlessRobot:
                return data.installedRobot;
            case MinimapSkillType.BurnZone:
                return data.burnZone;
            case MinimapSkillType.Filming:
            case MinimapSkillType.Ready_Filming:
            case MinimapSkillType.Complete_Filming:
                return data.trailStatus == TimeTrailStatus.NONE ? false : true;
            default:
                return false;
        }
    }

    public bool IsTimeTrail(MinimapSkillType type)
    {
        switch (type)
        {
            case MinimapSkillType.Filming:
            case MinimapSkillType.Ready_Filming:
            case MinimapSkillType.Complete_Filming:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// A non-null info turns radar on, zeroes every userCount and fills counts from info, leaving 0
    /// for missing fields; null turns radar off and zeroes all counts. Ingame.inst must be set,
    /// because the player's field is read directly.
    /// </summary>
    public void UseFieldRader(Dictionary<int, int> info = null)
    {
        if (info != null)
        {
            fieldInfomation.UseRader(true);

            foreach (int key in fieldInfomation.fieldInfos.Keys)
            {
                if (fieldInfomation.fieldInfos[key].userCount > 0)
                {
                    fieldInfomation.fieldInfos[key].userCount = 0;
                }

                if (info.ContainsKey(key))
                {
                    fieldInfomation.fieldInfos[key].userCount = info[key];
                }
            }
        }
        else
        {
            fieldInfomation.UseRader(false);

            foreach (int key in fieldInfomation.fieldInfos.Keys)
            {
                if (fieldInfomation.fieldInfos[key].userCount > 0)
                {
                    fieldInfomation.fieldInfos[key].userCount = 0;
                }
            }
        }

        // With radar off this puts the player's own field back to a count of 1.
        UpdateMyPlace(Ingame.inst.player.currentFieldType);
        eventManager.UpdateField();
    }

    /// <summary>
    /// Counts Ban statuses in the map, not entries in the restricted list, so restricted types
    /// without a map entry are not counted.
    /// </summary>
    public int GetRestrictFieldCount()
    {
        int count = 0;
        foreach (int key in fieldInfomation.fieldInfos.Keys)
        {
            if (fieldInfomation.fieldInfos[key].status == FieldStatus.Ban)
            {
                count += 1;
            }
        }
        return count;
    }

    public void UpdateMyPlace(int fieldType)
    {
        // In observer mode no field is marked as the player's place.
        if( Ingame.inst != null && Ingame.inst.observer != null)
        {
            return;
        }

        // An unknown field type returns before clearing, so the previous place stays marked.
        if (!fieldInfomation.fieldInfos.ContainsKey(fieldType))
        {
            return;
        }

        foreach (int key in fieldInfomation.fieldInfos.Keys)
        {
            if (fieldInfomation.fieldInfos[key].isMyPlace)
            {
                fieldInfomation.fieldInfos[key].isMyPlace = false;
            }
        }

        fieldInfomation.fieldInfos[fieldType].isMyPlace = true;

        // Without radar the player's own field shows exactly one user.
        if (!fieldInfomation.isRader)
        {
            fieldInfomation.fieldInfos[fieldType].userCount = 1;
        }
    }

    public MiniMapData GetCurrentFieldData()
    {
        // Requires Ingame.inst and its player to be set.
        return fieldInfomation.GetFieldData(Ingame.inst.player.currentFieldType);
    }

    /// <summary>
    /// Every participant is first registered with placeholder values, then the detailed
    /// field-character entries are laid over them; fieldCharacter must not be null. Each overlay
    /// raises EnemyUpdated separately.
    /// </summary>
    private void InitAllEnemy(MyInfoData myInfoData)
    {
        if(myInfoData.allInformations != null && myInfoData.allInformations.Count > 0)
        {
            InitAllEnemy(myInfoData.allInformations);
        }

        if ((myInfoData.fieldCharacter.enemyInformations == null) || (myInfoData.fieldCharacter.enemyInformations.Count == 0))
        {
            return;
        }

        Dictionary<string, EnemyInfomation> dictionary = myInfoData.fieldCharacter.enemyInformations;
        
        foreach (EnemyInfomation enemyInfomation in dictionary.Values)
        {
            EnemyFindUpdated(enemyInfomation);
        }
    }

    /// <summary>
    /// Only the nickname and Dead are copied; level 0, 3600 elapsed seconds and skin 0 are
    /// placeholders. The lobby user's own nickname is skipped, and one event fires at the end.
    /// </summary>
    public void InitAllEnemy(List<EnemyInfomation> joinEnemyInfos)
    {
        for (int i = 0; i < joinEnemyInfos.Count; i++)
        {
            if (joinEnemyInfos[i].userNickname == Lobby.inst.user.PlayUser.nickname)
            {
                continue;
            }

            EnemyInfomation enemyInfomation = new EnemyInfomation();
            enemyInfomation.userNickname = joinEnemyInfos[i].userNickname;
            enemyInfomation.Dead = joinEnemyInfos[i].Dead;
            enemyInfomation.FieldCharacterLevel = 0;
            enemyInfomation.EncounterElapsedSec = 3600;
            enemyInfomation.activeCharacterSkinType = 0;
            this.allEnemyInfos.SetEnemyInfomation(enemyInfomation);
        }

        eventManager.EnemyUpdated();
    }
    
    public void EnemyFindUpdated(EnemyInfomation enemyInfo)
    {
        this.allEnemyInfos.SetEnemyInfomation(enemyInfo);

        this.eventManager.EnemyUpdated();
    }

    public bool IsEnemyMute(string enemyName)
    {
        // Null or empty names, unknown enemies and enemies that are not muted all give false.
        if(string.IsNullOrEmpty(enemyName))
        {
            return false;
        }

        EnemyInfomation enemyInfo = this.allEnemyInfos.GetEnemyInfomation(enemyName);
        if(enemyInfo == null)
        {
            return false;
        }

        if(enemyInfo.mute == false)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Only enemies already known are updated; unknown nicknames are ignored. The skin type is
    /// kept, and a single event fires after the loop.
    /// </summary>
    public void EnemyDefaultUpdated(Dictionary<string, EnemyInfomation> _enemyInfos)
    {
        foreach (EnemyInfomation enemyInfomation in _enemyInfos.Values)
        {
            EnemyInfomation originEnemyInfomation = this.allEnemyInfos.GetEnemyInfomation(enemyInfomation.userNickname);
            if(originEnemyInfomation != null)
            {
                originEnemyInfomation.FieldCharacterLevel = enemyInfomation.FieldCharacterLevel;
                originEnemyInfomation.EncounterElapsedSec = enemyInfomation.EncounterElapsedSec;
                originEnemyInfomation.Dead = enemyInfomation.Dead;
                originEnemyInfomation.mute = enemyInfomation.mute;
                this.allEnemyInfos.SetEnemyInfomation(originEnemyInfomation);
            }
        }

        this.eventManager.EnemyUpdated();
    }

    public EnemyInfomation GetEnemyInfomation(string nickname)
    {
        EnemyInfomation enemyInfomation = allEnemyInfos.GetEnemyInfomation(nickname);
        return enemyInfomation;
    }

    public List<EnemyInfomation> GetEnemyInfosInField(int fieldType)
    {
        return this.allEnemyInfos.GetFieldEnemies(fieldType);
    }

    public void SetEnemySkinType(string nickname, int skinType)
    {
        EnemyInfomation enemy = GetEnemyInfomation(nickname);
        // An unknown nickname gets a placeholder registered through SetMyInfomation, and no event
        // is raised either way.
        if(enemy == null)
        {
            enemy = new EnemyInfomation();
            enemy.userNickname = nickname;
            enemy.Dead = false;
            enemy.FieldCharacterLevel = 0;
            enemy.EncounterElapsedSec = 3600;
            enemy.activeCharacterSkinType = skinType;

            this.allEnemyInfos.SetMyInfomation(enemy);
        }
        // For an existing enemy this changes the stored object in place.
        enemy.activeCharacterSkinType = skinType;
    }

    public int GetEnemySkinType(string nickname)
    {
        // The player's own nickname and unknown nicknames both give skin 0; Ingame.inst must be
        // set.
        if (nickname.Equals(Ingame.inst.player.GetMyNickname()) == true)
        {
            return 0;
        }

        EnemyInfomation enemy = GetEnemyInfomation(nickname);
        if (enemy == null)
        {
            return 0;
        }

        return enemy.activeCharacterSkinType;
    }

    public int GetAliveCount()
    {
        int count = 0;
        // Counts entries whose Dead is false; InitAllEnemy never stores the player's own nickname.
        foreach(KeyValuePair<string, EnemyInfomation> pair in this.allEnemyInfos.enemyInfos)
        {
            if(pair.Value.Dead == false)
            {
                count += 1;
            }
        }
        return count;
    }

    public FieldType GetAcquirableFieldType(ItemData itemData)
    {
        // Asks the placement data for the entry at index 0 while excluding the restricted list,
        // and returns NONE when there is none.
        PlacedItemData placedItemData = GameDB.fieldType.FindPlacedItemData(itemData.code);
        PlacedItemData.Entry itemPlacedField = placedItemData.AtIndexExclude(0, this.restrictedFieldTypes);
        if (itemPlacedField != null)
        {
            return (FieldType)itemPlacedField.fieldTypeCode;
        }

        return FieldType.NONE;
    }

    public Dictionary<int, FieldStatus> GetAcquirableAllFieldType(ItemData itemData)
    {
        PlacedItemData placedItemData = GameDB.fieldType.FindPlacedItemData(itemData.code);
        // Restricted fields are excluded; the result is null, not an empty dictionary, when
        // nothing remains, and the rest are marked PreBan or Normal.
        List<PlacedItemData.Entry> itemPlacedFields = placedItemData.GetExclude(this.restrictedFieldTypes);
        if (itemPlacedFields.Count > 0)
        {
            Dictionary<int, FieldStatus> fieldList = new Dictionary<int, FieldStatus>();
            for (int i = 0; i < itemPlacedFields.Count; i++)
            {
                if ((this.reservedRestrictFieldTypes.Contains(itemPlacedFields[i].fieldTypeCode)))
                {
                    fieldList.Add(itemPlacedFields[i].fieldTypeCode, FieldStatus.PreBan);
                }
                else
                {
                    fieldList.Add(itemPlacedFields[i].fieldTypeCode, FieldStatus.Normal);
                }
            }
            return fieldList;
        }

        return null;
    }

    /// <summary>
    /// Reports every placement field, checking the warning list before the restricted list, so a
    /// field in both comes out PreBan, the opposite order to SetFieldInfo. The result is null when
    /// there are no entries.
    /// </summary>
    public Dictionary<int, FieldStatus> GetPlacedFields(ItemData itemData)
    {
        PlacedItemData placedItemData = GameDB.fieldType.FindPlacedItemData(itemData.code);
        List<PlacedItemData.Entry> itemPlacedFields = placedItemData.entries;
        if (itemPlacedFields.Count > 0)
        {
            Dictionary<int, FieldStatus> fieldList = new Dictionary<int, FieldStatus>();
            for (int i = 0; i < itemPlacedFields.Count; i++)
            {
                if ((this.reservedRestrictFieldTypes.Contains(itemPlacedFields[i].fieldTypeCode)))
                {
                    fieldList.Add(itemPlacedFields[i].fieldTypeCode, FieldStatus.PreBan);
                }
                else if (this.restrictedFieldTypes.Contains(itemPlacedFields[i].fieldTypeCode))
                {
                    fieldList.Add(itemPlacedFields[i].fieldTypeCode, FieldStatus.Ban);
                }
                else
                {
                    fieldList.Add(itemPlacedFields[i].fieldTypeCode, FieldStatus.Normal);
                }
            }
            return fieldList;
        }

        return null;
    }

    public bool IsForeverRestriction(int field)
    {
        return fieldInfomation.IsForeverRestriction(field);
    }

    public bool IsReservedForeverRestriction(int field)
    {
        return fieldInfomation.IsReservedForeverRestriction(field);
    }
}
