/*
 * Drives the in-game minimap panel: it builds one FieldObject per map area from the "Map"
 * children, refreshes their status, user counts and safety effects from the game's field info, and
 * shows skill icons, supply boxes and player or AI marks over each area. Game and observer events
 * call UpdateFields, ViewIconBySkill and UpdateObserveUser, which are subscribed in _Awake and
 * removed in _OnDestroy. CurrentFieldStatus and SkillObjects are keyed by the same field code, and
 * icons are added to or removed from both together. Clicking an area ends in MoveMap, which either
 * asks the socket to move or moves the player locally, then closes the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BlackSurvival.Model;
using UnityEngine;

public class Ingame_MiniMap : Ingame_Panel<Ingame_MiniMap> {
    /// <summary>
    /// Field code to its cached UI wrapper; filled once by the first UpdateFields call and reused
    /// after that, with code 0 and MAP_GATE left out.
    /// </summary>
    private Dictionary<int, FieldObject> CurrentFieldStatus;
    /// <summary>
    /// Field code to the skill icons shown on that field; each icon here is also registered in the
    /// matching FieldObject's skillIconPos.
    /// </summary>
    private Dictionary<int, List<FieldMapSkillIcon>> SkillObjects;

    /// <summary>
    /// One mark sprite per "Map" child, built lazily by CreateUserMark; index i belongs to field
    /// code i+1.
    /// </summary>
    public List<UISprite> aiCharacters = new List<UISprite>();
    public int Time { get; set; }
    private int MoveFieldType;
    /// <summary>
    /// Last skill type passed to ViewIconBySkill, not counting zone types; OnClose checks it to
    /// remove one-shot icons.
    /// </summary>
    private MinimapSkillType skillType;

	public MiniMapDesc desc;

    const int MAP_NONE = 0;
    const int MAP_GATE = 23;
    private GameObject skillObj;
    public UserListToolTip toolTip;

    protected override void _Awake() {

        SetOption(Options.Closable);
        CurrentFieldStatus = new Dictionary<int, FieldObject>();
        SkillObjects = new Dictionary<int, List<FieldMapSkillIcon>>();
        skillObj = Resources.Load<GameObject>("PoolPrefab/FieldMapSkillIcon");
        skillType = MinimapSkillType.None;

        // These handlers are removed again in _OnDestroy; both lists must stay in step, or the
        // event keeps a reference to a destroyed panel.
        Ingame.inst.game.eventManager.OnFieldUpdate += UpdateFields;
        Ingame.inst.game.eventManager.OnFieldUpdateBySkill += ViewIconBySkill;
        if(Ingame.inst.observer != null) {
            Ingame.inst.observer.OnUpdateField += UpdateObserveUser;
        }
        UpdateFields();
    }

    const int safeEffectActiveTime = 11;

    /// <summary>
    /// Under safeEffectActiveTime seconds every area's safety sprite is turned on and its fade
    /// restarted from the beginning on each call, so a per-second caller replays the pulse every
    /// second; at 11 or more the sprite is simply disabled.
    /// </summary>
    public void SetSafetyEffect(int timeForSec) {
		foreach (var each in CurrentFieldStatus) {
			if (timeForSec < safeEffectActiveTime) {
				each.Value.SafetyEffect.enabled = true;
				each.Value.SafetyEffect.color = Color.white;
				each.Value.SafetyTweenAlpha.enabled = true;
				each.Value.SafetyTweenAlpha.ResetToBeginning();
				each.Value.SafetyTweenAlpha.PlayForward();
			}
			else {
				each.Value.SafetyEffect.enabled = false;
			}
				
		}
	}

    /// <summary>
    /// With no socket outside the tutorial, it logs and returns before refreshing anything.
    /// </summary>
    protected override void OnInit() {

		if (Ingame_Socket.Instance == null && !GlobalData.isTutorial) {
            ArchLogger.Error("[Ingame_MiniMap.Start] socket is null");
            return;
        }
        UpdateFields();
        if(Ingame.inst.observer != null) {
            UpdateObserveUser();
        }
    }

    /// <summary>
    /// Passing null switches the field radar off. Icons of a one-shot skill type last only while
    /// the panel is open, so they are dropped here.
    /// </summary>
    protected override void OnClose() {
        Ingame.inst.game.UseFieldRader(null);
        if(skillType.IsOneShot()) {
            Ingame.inst.game.RemoveMapskill();
            RemoveSkillIconAll(skillType);
        }
    }

    protected override void _OnDestroy() {
        
        if (Ingame.inst != null) {
            Ingame.inst.game.eventManager.OnFieldUpdate -= UpdateFields;
            Ingame.inst.game.eventManager.OnFieldUpdateBySkill -= ViewIconBySkill;
        }
        if (Ingame.inst != null && Ingame.inst.observer != null) {
            Ingame.inst.observer.OnUpdateField -= UpdateObserveUser;
        }
    }

	/// <summary>
	/// On the first call the dictionary is empty, so FieldObjects are built for codes 1 through
	/// FindAll().Count - 1, skipping MAP_GATE; for example a count of 25 builds codes 1 to 24
	/// except 23. Later calls only copy user count, own-place flag, radar state and field status
	/// from fieldInfos, which must hold an entry for every cached key.
	/// </summary>
	public void UpdateFields() {
		desc.SetRestrictionStep(Ingame.inst.game.GetRestrictionFieldStep, Ingame.inst.game.GetReopenFieldStep);

		ArchLogger.Debug("MiniMap::: Minimapanel Open");
		if( CurrentFieldStatus.Count <= 0) {
            for(int i = 1; i< GameDB.fieldType.FindAll().Count; i++) {
                if(i == MAP_GATE) {
                    continue;
                }

                FieldObject field = new FieldObject(GetFieldObject(i), (FieldType)i);
                CurrentFieldStatus.Add(i, field);
            }
        }
        else {
            foreach (int key in CurrentFieldStatus.Keys) {
                CurrentFieldStatus[key].SetupUserCount(Ingame.inst.game.fieldInfo.fieldInfos[key].userCount, Ingame.inst.game.fieldInfo.fieldInfos[key].isMyPlace, Ingame.inst.game.fieldInfo.isRader);
                CurrentFieldStatus[key].SetFieldObject(Ingame.inst.game.fieldInfo.fieldInfos[key]);
            }
        }
    }

    /// <summary>
    /// Looks up the child at "Map/{code}"; when that child is missing, Find returns null and
    /// reading gameObject throws.
    /// </summary>
    GameObject GetFieldObject(int _Type) {
        string fieldName = string.Format("Map/{0}", _Type.ToString());
        GC.KeepAlive(transform.Find(fieldName).gameObject);
        return transform.Find(fieldName).gameObject;
    }
	
	/// <summary>
	/// The button's optionNumber holds the field code; an unknown code is ignored.
	/// </summary>
	public void OnClickPlace(ButtonProperty property) {
		FieldTypeData data = GameDB.fieldType.Find(property.optionNumber);
		if (data == null)
			return;
		Ingame.inst.state.OnMapClick (data);	
	}

	//해당 필드에 유저가 누가 있는지 보여준다
	public void ViewUserList(FieldTypeData fieldType) {
        if(Ingame.inst == null) {
            return;
        }
        if(Ingame.inst.observer == null) {
            return;
        }
        if(Ingame.inst.observer.PlayerInfos == null) {
            return;
        }
        List<ObservePlayerInfo> list = Ingame.inst.observer.PlayerInfos.GetInfosInField(fieldType.code);
        if(list == null || list.Count == 0) {
            return;
        }
        StringBuilder builder = new StringBuilder();
        for(int i=0; i<list.Count; i++) {
            if(i > 0) {
                builder.Append("\n");
            }
            builder.Append(list[i].userName);
        }

        toolTip.UpdateLabel(fieldType.Name, builder.ToString());
        // Restarting the tween from the beginning makes the tooltip fade in again even while it is
        // already visible.
        toolTip.GetComponent<TweenAlpha>().ResetToBeginning();
        toolTip.GetComponent<TweenAlpha>().PlayForward();

    }

    /// <summary>
    /// Ignored once the game has ended, for observers, for code 0 and for banned fields.
    /// </summary>
    public void MoveMap(FieldTypeData fieldType) {
        if(GlobalData.ModeStatus == GameMode.PLAYEND) {
            return;
        }
        if(Ingame.inst.observer != null) {
            return;
        }
        if (fieldType.code == 0)
            return;

        if (Ingame.inst.game.IsSameFieldStatus(fieldType.code, FieldStatus.Ban))
            return;

		ArchLogger.Log("OnClickPlace:: SUCCESS[{0}]", fieldType);
       
        IngameUIManager.inst.HideTooltip ();
        Ingame_Panel<Ingame_Basic>.inst.SetActiveFieldBtn (0);



        
        // With a socket the move is only requested and the server decides it. Without one the move
        // happens here: rest ends, and if the field differs the player, tree navigator, move
        // effect and own-place marker are updated.
        if (Ingame_Socket.Instance != null) {
			Ingame_Socket.Instance.StartMoveMap(fieldType.code);
		}
        else {
	        if(CastingUI.inst.GetRestStatus()) {
	            CastingUI.inst.OnEventEndRest();
	        }		
			if (Ingame.inst.player.currentFieldType != fieldType.code) {
				Ingame.inst.player.SetCurrentFieldType(fieldType.code);
				if(Ingame_TreeNavigator.inst != null) {
					Ingame_TreeNavigator.inst.UpdateCurrentMap();
				}
				Ingame_Panel<MoveMapEffect>.inst.OnStartMoveEffect(fieldType.code);
				Ingame.inst.game.UpdateMyPlace(fieldType.code);
			}
        }
        // The panel closes on every path that gets past the guards, whether or not the field
        // changed.
        close();
    }

    /// <summary>
    /// RandomBox returns at once because supply boxes are drawn only by UpdateSupplyItemIcon. For
    /// other types, each field except 0 and MAP_GATE first loses any icon of this type that
    /// IsEnableIcon no longer allows. It then gains one when the field has a private skill or zone
    /// flag, its time-trail stage matches, no icon of the type exists yet and the icon is allowed.
    /// </summary>
    public void ViewIconBySkill(MinimapSkillType type = MinimapSkillType.None, float duration = 0) {
        if(type == MinimapSkillType.RandomBox) {
            return;
        }
        if(Ingame.inst == null) {
            ArchLogger.Error("Ingame_MiniMap.ViewIconBySkill:: Ingame.instance is null");
            return;
        }

        // Zone types do not overwrite skillType, so OnClose keeps acting on the last real skill
        // that was used.
        if(type != MinimapSkillType.PeaceZone && type != MinimapSkillType.NoItemSearchZone && type != MinimapSkillType.BurnZone) {
            skillType = type;
        }

        // With no robots left, every robot icon is cleared and no new ones are made.
        if(type == MinimapSkillType.ManlessRobot) {
            if(Ingame.inst.game.fieldInfo.GetRobotCount() == 0) {
                RemoveSkillIconAll(type);
                return;
            }
        }

        foreach(KeyValuePair<int, MiniMapData> each in Ingame.inst.game.fieldInfo.fieldInfos) {
            if( each.Key == 0 || each.Key == MAP_GATE) {
                continue;
            }
            if (SkillObjects.ContainsKey(each.Key) && SkillObjects[each.Key].Count > 0 
                    && SkillObjects[each.Key].Exists(skillType => skillType.GetSkillType() == type)) {
                //그 필드에 맞지 않은 아이템 스킬은 제거
                bool isEnableSkill = Ingame.inst.game.IsEnableIcon(type, each.Value);
                if(!isEnableSkill) {
                    RemoveSkillIcon(each.Key, type);
                }
            }          

            if(!each.Value.UsePrivateSkill() && !each.Value.peaceZone && !each.Value.noItemSearchZone && !each.Value.burnZone) {
                continue;
            }
            // A time-trail type only fits fields whose trailStatus equals its own stage; types
            // whose ConvertTimeTrailStatus is NONE pass this check on every field.
            if(type.ConvertTimeTrailStatus() != TimeTrailStatus.NONE && type.ConvertTimeTrailStatus() != each.Value.trailStatus) {
                continue;
            }
            if(!SkillObjects.ContainsKey(each.Key)) {
                SkillObjects[each.Key] = new List<FieldMapSkillIcon>();
            }

            if(!SkillObjects[each.Key].Exists(skillType => skillType.GetSkillType() == type)) {
                bool isEnableSkill = Ingame.inst.game.IsEnableIcon(type, each.Value);
                if(!isEnableSkill) {
                    continue;
                }
                // TimeTrailIcon removes icons of other stages; a true result means this stage's
                // icon is already there, so nothing is created.
                if(Ingame.inst.game.IsTimeTrail(type)) {
                    if(TimeTrailIcon(type, each.Key)) {
                        continue;
                    }
                }
                // CurrentFieldStatus must hold this key, so a code in fieldInfos that was not
                // cached at startup would throw here.
                FieldMapSkillIcon fieldSkillIcon = CreateSkillIcon(CurrentFieldStatus[each.Key], type, each.Value.mob, type.ConvertTimeTrailStatus());
                SkillObjects[each.Key].Add(fieldSkillIcon);
            }
        }
    }

    /// <summary>
    /// Each field with a SuperEye icon has it grayed out unless the field is in AliveMonsterMap;
    /// fields without that icon are untouched. A null list changes nothing.
    /// </summary>
    public void SetGrayScaleDeadMonster(List<int> AliveMonsterMap) {
        if(AliveMonsterMap == null) {
            return;
        }

        foreach(int key in SkillObjects.Keys) {
            if(SkillObjects[key].Exists(x=>x.GetSkillType() == MinimapSkillType.SuperEye)) {
                FieldMapSkillIcon skillIcon = SkillObjects[key].Find(data => data.GetSkillType() == MinimapSkillType.SuperEye);
                if(AliveMonsterMap.Contains(key)) {
                    skillIcon.SetGrayScale(false);
                }
                else {
                    skillIcon.SetGrayScale(true);
                }
            }
        }
    }

    /// <summary>
    /// Keeps at most one Observer_Wickline icon. If currentPlace already has one, it is only grayed
    /// when the place is missing from aliveList, and nothing moves. Otherwise the first Wickline
    /// icon found elsewhere is destroyed and a new one is made on currentPlace.
    /// </summary>
    public void SetWickline(int currentPlace, List<int> aliveList) {
        if(currentPlace == 0 || currentPlace == MAP_GATE) {
            return;
        }
        if(SkillObjects.ContainsKey(currentPlace)) {
            if(SkillObjects[currentPlace].Exists(x=>x.GetSkillType() == MinimapSkillType.Observer_Wickline)) {
                if(!aliveList.Contains(currentPlace)) {
                    FieldMapSkillIcon skillIcon = SkillObjects[currentPlace].Find(x=>x.GetSkillType() == MinimapSkillType.Observer_Wickline);
                    skillIcon.SetGrayScale(true);
                }
                return;
            }
        }
        if(SkillObjects != null && SkillObjects.Count > 0) {
            foreach(int key in SkillObjects.Keys) {
                if(SkillObjects[key].Exists(x=>x.GetSkillType() == MinimapSkillType.Observer_Wickline)) {
                    RemoveSkillIcon(key, MinimapSkillType.Observer_Wickline);
                    // The loop can stop at the first hit because the rule above allows only one
                    // such icon at a time.
                    break;
                }
            }
        }
        FieldMapSkillIcon icon = CreateWicklineIcon(CurrentFieldStatus[currentPlace]);
        
        if(!SkillObjects.ContainsKey(currentPlace)) {
            SkillObjects[currentPlace] = new List<FieldMapSkillIcon>();
        }

        SkillObjects[currentPlace].Add(icon);    
    }

    /// <summary>
    /// Walks the stages from FIRST up to MAX - 1. An icon at the stage of the given type sets the
    /// result to true; icons at any other stage are removed, so after the call the field holds at
    /// most the current stage's icon.
    /// </summary>
    private bool TimeTrailIcon(MinimapSkillType type, int key) {
        bool isExist = false;
        for(int i=(int)TimeTrailStatus.FIRST; i<(int)TimeTrailStatus.MAX; i++) {
            if(SkillObjects[key].Exists(skillType => (int)skillType.GetTimeTrail() == i)) {
                if((int)type.ConvertTimeTrailStatus() == i) {
                    isExist = true;
                }
                else {
                    FieldMapSkillIcon findIcon = SkillObjects[key].Find(skillType => (int)skillType.GetTimeTrail() == i);
                    RemoveSkillIcon(key, findIcon.GetSkillType());
                }
            }
        }
        return isExist;
    }

    /// <summary>
    /// Instantiates the shared icon prefab under the field's skill grid, registers it with the
    /// FieldObject and re-lays out the grid. It returns null when the prefab did not load, and
    /// callers add that null to SkillObjects unchecked.
    /// </summary>
    private FieldMapSkillIcon CreateSkillIcon(FieldObject fieldObject, MinimapSkillType type, int mob, TimeTrailStatus timeTrailStatus) {

        if (skillObj != null) {
            GameObject obj = NGUITools.AddChild(fieldObject.GetSkillField().gameObject, skillObj);
            FieldMapSkillIcon fieldMapSkillIcon = obj.GetComponent<FieldMapSkillIcon>();
            fieldMapSkillIcon.Init(type, mob, timeTrailStatus);
            fieldObject.SetupSkillMapStatus(type, obj.transform);
            fieldObject.GetSkillField().Reposition();
            
            return fieldMapSkillIcon;
        }
        return null;
    }

    /// <summary>
    /// Same as CreateSkillIcon but set up through Init_Wickline and always registered as
    /// Observer_Wickline.
    /// </summary>
    private FieldMapSkillIcon CreateWicklineIcon(FieldObject fieldObject) {
        if (skillObj != null) {
            GameObject obj = NGUITools.AddChild(fieldObject.GetSkillField().gameObject, skillObj);
            FieldMapSkillIcon fieldMapSkillIcon = obj.GetComponent<FieldMapSkillIcon>();
            fieldMapSkillIcon.Init_Wickline();

            fieldObject.SetupSkillMapStatus(MinimapSkillType.Observer_Wickline, obj.transform);
            fieldObject.GetSkillField().Reposition();
            
            return fieldMapSkillIcon;
        }
        return null;
    }

    /// <summary>
    /// Replaces every supply-box icon with one per listed field and announces all field names,
    /// comma-separated, in a tooltip shown for 10 seconds. An empty or null list just clears the
    /// old icons. Each code must exist in GameDB and in CurrentFieldStatus.
    /// </summary>
    public void UpdateSupplyItemIcon(List<int> fields) {
        RemoveSkillIconAll(MinimapSkillType.RandomBox);
        if(fields != null && fields.Count > 0) {
            StringBuilder fieldNames = new StringBuilder();
            for(int i=0; i<fields.Count; i++) {
                fieldNames.Append(GameDB.fieldType.Find(fields[i]).Name);
                if(i != fields.Count-1) {
                    fieldNames.Append(",");
                }

                FieldMapSkillIcon icon = CreateSkillIcon(CurrentFieldStatus[fields[i]], MinimapSkillType.RandomBox, 0, TimeTrailStatus.NONE);
                if(SkillObjects.ContainsKey(fields[i])) {
                    SkillObjects[fields[i]].Add(icon);
                }
                else {
                    SkillObjects.Add(fields[i], new List<FieldMapSkillIcon>() {icon});
                }
            }
            
            IngameUIManager.inst.ShowTooltip(string.Format("{0}에 보급상자가 도착했습니다.", fieldNames), new Vector2(0, 369.58f), 10.0f);
        }
    }
    
    /// <summary>
    /// The key list is rebuilt from the dictionary each pass; RemoveSkillIcon never removes keys,
    /// so the count stays fixed during the loop.
    /// </summary>
    public void RemoveSkillIconAll(MinimapSkillType type) {
        for(int i=0; i<SkillObjects.Count; i++) {
            int key = SkillObjects.Keys.ToList()[i];
            RemoveSkillIcon(key, type);
        }
    }
    /// <summary>
    /// The key must already be in SkillObjects, or the indexer throws. Only the first icon of the
    /// type is removed, from both SkillObjects and the FieldObject's map, and its GameObject is
    /// destroyed at once rather than at frame end.
    /// </summary>
    public void RemoveSkillIcon(int key, MinimapSkillType type) {
        if(SkillObjects[key].Find(data => data.GetSkillType() == type) != null) {
            FieldMapSkillIcon skillTypeIcon = SkillObjects[key].Find(data => data.GetSkillType() == type);
            SkillObjects[key].Remove(skillTypeIcon);
            CurrentFieldStatus[key].RemoveSkillIcon(type);

            DestroyImmediate(skillTypeIcon.gameObject);
        }
    }

    // set all ai position
    public void SetAiPosition(List<EnemyInfomation> enemyInformations) {
        CreateUserMark();
        Dictionary<int, int> fieldCount = new Dictionary<int, int>();
        for(int i=0; i<enemyInformations.Count; i++) {
            // Guards the index lastEncounteredFieldType - 1; enemies with a larger code are
            // neither counted nor shown.
            if(aiCharacters.Count >= enemyInformations[i].lastEncounteredFieldType) {
                UITexture texture = aiCharacters[enemyInformations[i].lastEncounteredFieldType-1].transform.Find("face").GetComponent<UITexture>();
                texture.mainTexture = null;
                texture.mainTexture = GameDB.character.GetEventStatTexture(enemyInformations[i].activeCharacterSkinType);

                if(!fieldCount.ContainsKey(enemyInformations[i].lastEncounteredFieldType)) {
                    fieldCount.Add(enemyInformations[i].lastEncounteredFieldType, 1);
                }
                else {
                    fieldCount[enemyInformations[i].lastEncounteredFieldType] += 1;
                }
            }
        }
        // Example: enemies at 3, 3 and 5 with the player at 7 give {3:2, 5:1, 7:1}. The enemy at 5
        // is shown and removed, both at 3 stay hidden, and the radar receives {3:2, 7:1}. An enemy
        // in the player's field counts 2 and stays hidden.
        if(!fieldCount.ContainsKey(Ingame.inst.player.currentFieldType)) {
            fieldCount.Add(Ingame.inst.player.currentFieldType, 1);                
        }
        else {
            fieldCount[Ingame.inst.player.currentFieldType]++;
        }
        for(int i = 0; i < enemyInformations.Count; i++) {
            if(enemyInformations[i].lastEncounteredFieldType == MAP_GATE) {
                continue;
            }
            if(!fieldCount.ContainsKey(enemyInformations[i].lastEncounteredFieldType)) {
                continue;
            }
            int count = fieldCount[enemyInformations[i].lastEncounteredFieldType];
            if(count == 1) {
                aiCharacters[enemyInformations[i].lastEncounteredFieldType-1].alpha = 1;
                fieldCount.Remove(enemyInformations[i].lastEncounteredFieldType);
                continue;
            }
            aiCharacters[enemyInformations[i].lastEncounteredFieldType-1].alpha = 0;
        }

        Ingame.inst.game.UseFieldRader(fieldCount);
    }

    /// <summary>
    /// Observer version of the marks: dead players and fields without a minimap are skipped. The
    /// first player in a field shows their face and stores 0. A second one hides the mark and turns
    /// 0 into 2, and each further player adds one, so 0 means a single player and n means n
    /// players.
    /// </summary>
    private void UpdateObserveUser() {        
        CreateUserMark();
        Dictionary<int, int> fieldCount = new Dictionary<int, int>();
        Dictionary<string, ObservePlayerInfo> infos = Ingame.inst.observer.PlayerInfos.Players;
        List<FieldTypeData> fields = GameDB.fieldType.FindAll();
        foreach(ObservePlayerInfo each in infos.Values) {
            if(each.IsDead()) {
                continue;
            }
            if(!GameDB.fieldType.HaveMinimap(each.currentFieldType)) {
                continue;
            }
            UITexture texture = aiCharacters[each.currentFieldType-1].transform.Find("face").GetComponent<UITexture>();
            if(fieldCount.ContainsKey(each.currentFieldType)) {
                aiCharacters[each.currentFieldType-1].alpha = 0;
                texture.mainTexture = null;
                if(fieldCount[each.currentFieldType]==0) {
                    fieldCount[each.currentFieldType] = 1;
                }
                fieldCount[each.currentFieldType] += 1;
                ArchLogger.DebugRed(each.currentFieldType+" : "+fieldCount[each.currentFieldType]);
            }
            else {
                aiCharacters[each.currentFieldType-1].alpha = 1;
                texture.mainTexture = GameDB.character.GetEventStatTexture(each.skinType);
                fieldCount.Add(each.currentFieldType, 0);
            }
        }

        Ingame.inst.game.UseFieldRader(fieldCount);
    }


    /// <summary>
    /// The marks are built only once, one per "Map" child named "1" to childCount, placed 20 units
    /// above that field's Position marker. Each has a child "face" texture that the callers fill
    /// in. Every call, the first included, sets all marks back to transparent.
    /// </summary>
    private void CreateUserMark() {
        if(aiCharacters.Count == 0) {
            UIAtlas atlas = (Resources.Load("Atlas/IngameUI_2nd", typeof(GameObject)) as GameObject).GetComponent<UIAtlas>();
            GameObject mapObj = GameUtil.Bind<Transform>(Ingame_MiniMap.inst.transform, "Map").gameObject;
            int fieldCount = mapObj.transform.childCount;
            for(int i = 0; i < fieldCount; i++) {
                Transform field = mapObj.transform.Find((i+1).ToString());
                GameObject myobj = new GameObject();
                myobj.layer = field.gameObject.layer;
                
                
               
                myobj.transform.parent = field;
                myobj.transform.localScale = Vector3.one;
                myobj.transform.localPosition = new Vector3(field.Find("Position").localPosition.x, field.Find("Position").localPosition.y+20, 0);
                myobj.name = "ai";
                UISprite sprite = myobj.AddComponent<UISprite>();
                aiCharacters.Add(sprite);
                sprite.atlas = atlas;
                sprite.spriteName = "Ingame_tutorial_Mark_AI";
                sprite.SetDimensions(106,120);

                // The face texture sits at depth 28, one above this sprite, so it draws over the
                // mark frame.
                sprite.depth = 27;
                sprite.alpha = 0;

                GameObject imgCharacter = new GameObject();
                imgCharacter.layer = myobj.gameObject.layer;
                imgCharacter.transform.parent = myobj.transform;
                imgCharacter.transform.localScale = Vector3.one;
                imgCharacter.transform.localPosition = new Vector3(0, 7, 0);
                
                
                imgCharacter.name = "face";

                UITexture img = imgCharacter.AddComponent<UITexture>();
                img.SetDimensions(110, 110);
                img.depth = 28;
            }
        }   
        for(int i=0; i<aiCharacters.Count; i++) {
            aiCharacters[i].alpha = 0;
        }    
    }



    /// <summary>
    /// Value type wrapping one map area's widgets. Its methods change only the components it refers
    /// to, so calling them on the copy that CurrentFieldStatus returns still updates the scene. A
    /// new value-typed field changed inside a method would be lost this way.
    /// </summary>
    private struct FieldObject {

        

        UISprite MapImg;
        Transform gameObj;
        GameObject Warning;
        GameObject Ban;
        Transform WarningTransform;
        UISprite PositionMark;
        UILabel UserCount;
        UIGrid skillGrid;
        UILabel mapName;
        Dictionary<MinimapSkillType, Transform> skillIconPos;
        string name;
        UIPlayAnimation hoverAnimation;
        UISprite nameback;
        UISprite warningback;
        UISprite redEffect;
        public UISprite SafetyEffect { get; set; }
        public TweenAlpha SafetyTweenAlpha { get; set; }
        Vector3 namePosition;
        int panelAppend;

        public FieldObject(GameObject gameObj, FieldType fieldType) {
            // Setting every field to default first lets the constructor use its own properties and
            // methods before each field has been assigned.
            this = new FieldObject();
            hoverAnimation = gameObj.GetComponent<UIPlayAnimation>();
            mapName = gameObj.transform.Find("Nameback/Label_MapName").GetComponent<UILabel>();
            nameback = GameUtil.Bind<UISprite>(gameObj.transform, "Nameback");

            
            name = GameDB.fieldType.Find((int)fieldType).Name;
            this.gameObj = gameObj.transform;            
            MapImg = gameObj.GetComponent<UISprite>();
            Warning = gameObj.transform.Find("Spr_Warning").gameObject;
            WarningTransform = gameObj.transform.Find("Spr_Warning/Spr_WarningIcon");
            warningback = GameUtil.Bind<UISprite>(gameObj.transform, "Spr_Warning");
            redEffect = GameUtil.Bind<UISprite>(gameObj.transform, "Spr_Warning/Sprite");
            SafetyEffect = GameUtil.Bind<UISprite>(gameObj.transform, "SafetyEffect");
            SafetyTweenAlpha = GameUtil.Bind<TweenAlpha>(gameObj.transform, "SafetyEffect");

            Ban = gameObj.transform.Find("Spr_Ban").gameObject;
            PositionMark = gameObj.transform.Find("Position").GetComponent<UISprite>();
            UserCount = gameObj.transform.Find("Position/Label_Count").GetComponent<UILabel>();
            skillGrid = nameback.transform.Find("MapSkill").GetComponent<UIGrid>();
            PositionMark.gameObject.SetActive(false);    
            SetupMapStatus(FieldStatus.Normal, false);

            skillIconPos = new Dictionary<MinimapSkillType, Transform>();
            mapName.effectStyle = UILabel.Effect.Outline8;
            Bounds bounds = mapName.CalculateBounds();
            // Long names widen the name plate. For example extents.x = 70 gives panelAppend 30:
            // the plate, warning back and red effect grow by 60, and the ban and warning icons
            // shift left by 30. Shorter names use a fixed panelAppend of 24 and keep their sizes.
            if(bounds.extents.x > 50) {
                panelAppend = (int)bounds.extents.x - 40;
                nameback.SetDimensions(nameback.width + (panelAppend * 2), nameback.height);
                namePosition = mapName.transform.localPosition;
                warningback.SetDimensions(nameback.width, nameback.height);
                redEffect.SetDimensions(nameback.width, nameback.height);
                Ban.transform.localPosition = new Vector3((float)(Ban.transform.localPosition.x - panelAppend), Ban.transform.localPosition.y, 0);
                WarningTransform.localPosition = new Vector3((float)(WarningTransform.localPosition.x - panelAppend), WarningTransform.localPosition.y, 0);
            }
            else {
                panelAppend = 24;
            }
        }

        
        /// <summary>
        /// Precedence makes this (not own place and radar off) or zero users, so the mark shows
        /// only when the field has users and is either the player's own place or the radar is on.
        /// </summary>
        public void SetFieldObject(MiniMapData data) {
            if (!data.isMyPlace && !Ingame.inst.game.fieldInfo.isRader || data.userCount == 0) {
                PositionMark.gameObject.SetActive(false);
            } else {
                PositionMark.gameObject.SetActive(true);
            }
            UserCount.text = data.userCount.ToString();
            SetupMapStatus(data.status, data.IsForeverRestriction());
        }

        

        /// <summary>
        /// Normal, PreBan and Ban each set the hover animation, tint, warning, ban sprite, name
        /// colour and position, and the safety sprite's active state. PreBan shifts the name right
        /// by panelAppend * 0.3, which is 7.2 for the default 24. Ban shows the ban sprite and the
        /// shifted name only for a permanent restriction.
        /// </summary>
        public void SetupMapStatus(FieldStatus _Status, bool isForeverRestriction) {
            
            SafetyEffect.enabled = false;
            mapName.text = name;

			switch (_Status) {
				case FieldStatus.Normal:
                    hoverAnimation.enabled = true;
					MapImg.color = Color.white;				
					Warning.SetActive(false);
					MapImg.GrayScale(false);
					Ban.SetActive(false);
                    mapName.color = new Color32(252, 255, 255, 255);
                    mapName.transform.localPosition = namePosition;
                    SafetyEffect.gameObject.SetActive(true);
                    break;
				case FieldStatus.PreBan:
                    hoverAnimation.enabled = true;
					MapImg.color = Color.white;
					Warning.SetActive(true);
					MapImg.GrayScale(false);
					Ban.SetActive(false);
                    mapName.color = new Color32(252, 175, 42, 220);
                    mapName.transform.localPosition = new Vector3(namePosition.x + (float)(panelAppend * 0.3f), namePosition.y, 0);
                    SafetyEffect.gameObject.SetActive(false);
                    break;
				case FieldStatus.Ban:
                    hoverAnimation.enabled = false;
					Warning.SetActive(false);
					MapImg.GrayScale(true);
                    if(isForeverRestriction) {
                        MapImg.color = new Color32 (70, 70, 70, 255);
                        Ban.SetActive(true);
                        mapName.transform.localPosition = new Vector3(namePosition.x + (float)(panelAppend * 0.3f), namePosition.y, 0);
                        
                    }
                    else {
                        MapImg.color = Color.white;
                        Ban.SetActive(false);
                        mapName.transform.localPosition = namePosition;
                    }
                    mapName.color = new Color32(120, 114, 114, 255);
                    SafetyEffect.gameObject.SetActive(false);
                    break;
			}
		}

		/// <summary>
		/// The own-place icon is set after the radar one, so it wins when both flags are true; when
		/// neither is set, the sprite keeps its last name.
		/// </summary>
		public void SetupUserCount(int count = 0, bool isMyPlace = false, bool isRader = false) {
			UserCount.text = count.ToString ();
			if (isRader) {
				PositionMark.spriteName = "Ingame_Map_Icon_Enemy";
			}
			if (isMyPlace) {
				PositionMark.spriteName = "Ingame_Map_Icon_Me";
			}
		}

        /// <summary>
        /// The first icon registered for a type is kept, and later ones of the same type are not
        /// recorded.
        /// </summary>
        public void SetupSkillMapStatus(MinimapSkillType type, Transform icon) {
            if(!skillIconPos.ContainsKey(type)) {
                skillIconPos[type] = icon;
            }
        }

        public void RemoveSkillIcon(MinimapSkillType type) {
            skillIconPos.Remove(type);
            skillGrid.Reposition();
        }

        public Vector3 GetMiddlePos() {
            return WarningTransform.localPosition;
        }

        public UIGrid GetSkillField() {
            return skillGrid;
        }


        

        /// <summary>
        /// Ping-pongs the area's colour between full and the flicker colour every 0.3 seconds until
        /// StopFlickerEffect is called.
        /// </summary>
        public void ShowFlickerEffect() {
            ArchLogger.Debug ("[S] ShowFlickerEffect");
            EffectControl.Play_Color_From_To (gameObj.gameObject, 0.3f, GlobalConfig.color_Full, GlobalConfig.color_FlickerEffect, UITweener.Style.PingPong);
        }

        /// <summary>
        /// Only acts when a TweenColor exists, that is after a flicker has started, and tweens back
        /// to full colour once.
        /// </summary>
        public void StopFlickerEffect(){
            if (gameObj.gameObject.GetComponent<TweenColor> ()) {
                EffectControl.Play_Color (gameObj.gameObject, 0.3f, GlobalConfig.color_Full, UITweener.Style.Once);
            }
        }


    }



}
