/*
 * Builds a fixed tutorial character and starts the in-game screen around it. Start adds field 23
 * to the warning list and fills a FieldCharacter from class 4's first stat row. It then assigns
 * the character to the player and sets up, in order, the inventory slots, Ingame state, panels,
 * skills, experience and search. SetQuestUI runs partway through. It reactivates the basic panel,
 * closes popups and opens the effect and info panels before StartGame.
 */
using BlackSurvival.Model;
using UnityEngine;
using System.Collections.Generic;

namespace Scenario.ScenarioMethods.Tutorial{
	class IngameLoad : ScenarioMethod{
		
		public IngameLoad(){
			
		}
		public override string GetID ()
		{
			return "ingameLoad";
		}
		protected override bool IsBlockMethod ()
		{
			return true;
		}
		public override void Start (JobContext context)
		{
			List<int> tmpWills = Ingame.inst.game.GetWarningFieldTypes();
			// Field type 23 is the same value later passed to the background change and the map
			// place.
			tmpWills.Add(23);
			Ingame.inst.game.SetFieldInfo(null, tmpWills, null, 1);

			MyInfoData characterSelectInfo = new MyInfoData ();
			Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
			
			//게임 정보 주입.
			characterSelectInfo.allInformations = new List<EnemyInfomation> ();
			
			//플레이어 정보 주입(캐릭터 정보만 주입.)
			//캐릭터 생성
			FieldCharacter fieldCharacter = new FieldCharacter ();
			fieldCharacter.characterAbility = new CharacterAbility ();
			// Find(4) and ability[0] select the class data and its first stat row. Both must
			// exist, since every stat-based field below reads from them.
			CharacterClassData data = GameDB.character.Find (4);
			CharacterStat stat = data.ability [0];
			fieldCharacter.characterAbility = stat.CreateCharacterAbility ();
			
			// maxHealth is taken from the inherent value, so the character starts at its base
			// maximum.
			fieldCharacter.characterAbility.maxHealth = fieldCharacter.characterAbility.inherentMaxHealth;
			
			//스킬 생성
			fieldCharacter.potentialSkillId = 0;
			
			//레벨
			fieldCharacter.characterAbility.level = 1;
			
			//오펜스 , 디펜스
			fieldCharacter.CharacterOffence = 4f;
			// These character-level values, 4 and 12, are separate from characterAbility.offence
			// and defence, which are copied from the stat row further down.
			fieldCharacter.CharacterDefence = 12f;
			
			//스킨
			fieldCharacter.activeCharacterSkinType = data.defaultSkinCode;
			
			//닉네임
			fieldCharacter.userNickname = Lobby.inst.user.PlayUser.nickname;
			
			//캐릭터 직업
			fieldCharacter.characterClass = 4;
			
			fieldCharacter.userNickname = Lobby.inst.user.PlayUser.nickname;
			
			//임시 등급
			fieldCharacter.characterGrade = CharacterGrade.ONE_STAR;
			
			//임시 자세
			fieldCharacter.characterStance = CharacterStance.NORMAL;
			
			//임시 체력상태
			fieldCharacter.characterHealthStatus = HealthStatus.NORMAL;
			
			//인벤토리 용량
			fieldCharacter.inventory = new Inventory ();
			// Capacity 6 later decides how many inventory slot objects initInventoryItems creates;
			// the item list starts empty.
			fieldCharacter.inventory.capacity = 6;
			fieldCharacter.inventory.FieldItems = new List<FieldItem>();
			
			//장기 리스트
			fieldCharacter.woundTypes = new List<WoundType> ();
			
			//캐릭터 오펜스,디펜스
			fieldCharacter.characterAbility.offence = stat.offence;
			fieldCharacter.characterAbility.defence = stat.defence;
			
			//장착 정보
			fieldCharacter.equipments = new Equipments ();
			fieldCharacter.equipments.equips = new Dictionary<int, FieldItem> ();
			
			fieldCharacter.weaponVeteranGrades = new List<FamiliarityStatus> ();
			
			// One familiarity entry per weapon type, seven in all, each takes its base from the
			// stat row with addFamiliarity at 0.
			fieldCharacter.weaponVeteranGrades.Add (new FamiliarityStatus () {
				weaponType = WeaponType.GUN,
				baseFamiliarity = stat.gunFamiliarity,
				addFamiliarity = 0
			});
			fieldCharacter.weaponVeteranGrades.Add (new FamiliarityStatus () {
				weaponType = WeaponType.BLADE,
				baseFamiliarity = stat.bladeFamiliarity,
				addFamiliarity = 0
			});
			fieldCharacter.weaponVeteranGrades.Add (new FamiliarityStatus () {
				weaponType = WeaponType.THROW,
				baseFamiliarity = stat.throwFamiliarity,
				addFamiliarity = 0
			});
			fieldCharacter.weaponVeteranGrades.Add (new FamiliarityStatus () {
				weaponType = WeaponType.PUNCH,
				baseFamiliarity = stat.punchFamiliarity,
				addFamiliarity = 0
			});
			fieldCharacter.weaponVeteranGrades.Add (new FamiliarityStatus () {
				weaponType = WeaponType.BOW,
				baseFamiliarity = stat.bowFamiliarity,
				addFamiliarity = 0
			});
			fieldCharacter.weaponVeteranGrades.Add (new FamiliarityStatus () {
				weaponType = WeaponType.BLUNT,
				baseFamiliarity = stat.bluntFamiliarity,
				addFamiliarity = 0
			});
			fieldCharacter.weaponVeteranGrades.Add (new FamiliarityStatus () {
				weaponType = WeaponType.STAB,
				baseFamiliarity = stat.stabFamiliarity,
				addFamiliarity = 0
			});
			characterSelectInfo.fieldCharacter = fieldCharacter;

            // The punch familiarity on the panel is set to 70 directly, independent of
            // stat.punchFamiliarity.
            Ingame_Panel<Ingame_Basic>.inst.SetFamiliarity(WeaponType.PUNCH, 70);
			
			//플레이어 정보 주입
			Ingame.inst.player.fieldCharacter = characterSelectInfo.fieldCharacter;

			MonoBehaviourInstance<BackGroundMapEffect>.Instance.ChangeBackGround(23,false);
            Ingame_Panel<Ingame_Basic>.inst.SetCurMapPlace(23);

			//인벤토리 초기화
			Ingame_Panel<Ingame_Basic>.inst.initInventoryItems(characterSelectInfo.fieldCharacter.inventory.capacity); //오브젝트 생성
			// Slot objects already exist from the call above when Ingame.Update receives the info
			// and Init runs. InitFieldCharacter then hands the same character to the basic panel.
			Ingame.inst.Update(characterSelectInfo);
			Ingame.inst.Init();
			Ingame_Panel<Ingame_Basic>.inst.InitFieldCharacter(fieldCharacter);

			//퀘스트 초기화
			SetQuestUI();

			//인게임 판넬들 실행
			Ingame_Panel<Ingame_Basic>.inst.StartGame(false);
            // Static panels open after StartGame(false). Skill icons, a zero experience bar and
            // the search manager are set up after that.
            Singleton<IngamePanelManager>.inst.openAllStaticPanel();

			MonoBehaviourInstance<PanelStatusIcon>.inst.InitSkillContext();
			Ingame_Panel<Ingame_Basic>.inst.SetExpPercent(0f, false);
			MonoBehaviourInstance<SearchManager>.inst.Ready();
		}
		
		public override bool Update (JobContext context)
		{
			return true;
		}
		
		private void SetQuestUI(){
			// The basic panel is activated only when it is inactive, before any of its other calls
			// in this method.
			if(!Ingame_Panel<Ingame_Basic>.inst.gameObject.activeSelf){
				Ingame_Panel<Ingame_Basic>.inst.gameObject.SetActive(true);
			}
			// Popups are closed first, then the blood, effect and enemy info panels are opened.
			Singleton<IngamePanelManager>.inst.closeAllPopupPanel();
			Ingame_Panel<BloodEffect>.inst.open();
			Ingame_Panel<EffectManager>.inst.open();
			Ingame_Panel<Ingame_EnemyInfo>.inst.open();
			
			
			Ingame_Panel<Ingame_MakeItem>.inst.ScrollActive(true);
			Ingame_Panel<Ingame_Basic>.inst.SetAlphaNavigator(1);
			Ingame_Panel<Ingame_Basic>.inst.SetAlphaInfoCommandPanel(1);
			// The fake timer driven by tutorial timer steps is stopped, and the chat and alive
			// buttons are grayed.
			Ingame_Panel<Ingame_Basic>.inst.StopFakeTimer();
			
			
			Ingame_Panel<Ingame_Basic>.inst.SetGrayScaleChatBtn(true);
			Ingame_Panel<Ingame_Basic>.inst.SetGrayScaleAliveBtn(true);
		}

	}
}
