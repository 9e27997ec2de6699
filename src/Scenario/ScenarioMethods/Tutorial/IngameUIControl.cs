/*
 * Lets scenario steps enable, disable, show or hide single in-game controls and trigger a few UI
 * effects. The constructor binds each controlled sprite once by its child path. Start then
 * switches on the context's "target" and reads "enable", "slot", "value" or "health" as each case
 * needs. Most button cases go through ProcessUISprite, which pairs a grayscale look with the
 * button's collider. Unknown targets or enable values are logged and change nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BlackSurvival.Model;

namespace Scenario.ScenarioMethods.Tutorial{
	class IngameUIControl : ScenarioMethod{
		
		
		static Dictionary<string,int> ccx;
		
		/// <summary>
		/// Bound once in the constructor from fixed child paths under their panels, so these paths
		/// must match the panel hierarchies.
		/// </summary>
		UISprite fieldBtn1;
		UISprite fieldBtn2;
		UISprite fieldBtn3;
		UISprite rememberBtn;
		UISprite itemInfoBtn1;
		UISprite itemInfoBtn2;
		UISprite itemInfoBtn3;
		UISprite potentialBtn;
		UISprite giveUpInfo;
		UISprite chatBtn;
		UISprite aliveBtn;
		UISprite emoji;
		UISprite navigatorOpenBtn;
		UISprite navigatorOpenBtnBg;
		UISprite makeItemTargetBtn;
		/// <summary>
		/// Filled only when no socket instance exists; otherwise both entries stay null.
		/// </summary>
		UISprite[] makeItemPlaceBtn = new UISprite[2];
		
		UIWidget fieldCommand;
		UIPanel panelStatusIcon;
		
		
		
		public IngameUIControl () {
			fieldBtn1 = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UISprite>("FieldCommand/Button_01");
			fieldBtn2 = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UISprite>("FieldCommand/Button_02");
			fieldBtn3 = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UISprite>("FieldCommand/Button_03");
			rememberBtn = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UISprite>("FieldCommand/Remember/Btn_Rm");
			potentialBtn = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UISprite>("FieldCommand/Potential/PotentialBtn");
			fieldCommand = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UIWidget>("FieldCommand");
			panelStatusIcon = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UIPanel>("PanelStatusIcon");
			itemInfoBtn1 = Ingame_Panel<Ingame_ItemPopup>.inst.transform.Bind<UISprite>("ItemFrameBasic/Btn_01");
			itemInfoBtn2 = Ingame_Panel<Ingame_ItemPopup>.inst.transform.Bind<UISprite>("ItemFrameBasic/Btn_02");
			itemInfoBtn3 = Ingame_Panel<Ingame_ItemPopup>.inst.transform.Bind<UISprite>("ItemFrameBasic/Btn_03");
			navigatorOpenBtn = MonoBehaviourInstance<Ingame_TreeNavigator>.inst.transform.Bind<UISprite>("target/btn_select");
			// The background sprite is looked up under the open button itself, and the
			// navigatorOpenBtn case updates both together.
			navigatorOpenBtnBg = navigatorOpenBtn.transform.Bind<UISprite>("btn_select_bg");
			makeItemTargetBtn = Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind<UISprite>("MakeParent/CurrentItem/Btn_Target");
			giveUpInfo = Ingame_Panel<Ingame_CharInfo>.inst.transform.Bind<UISprite>("Info/Btn_GiveUp");
			chatBtn = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UISprite>("InfoCommand/Chat/Btn_Chat");
			aliveBtn = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UISprite>("InfoCommand/Alive/Btn_Alive");
			emoji = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<UISprite>("InfoCommand/Emoji/Btn_Chat");
			
			// With no Ingame_Socket instance, both drop-place move buttons are grayed and their
			// colliders turned off at construction.
			if(Ingame_Socket.Instance == null) {
				makeItemPlaceBtn[0] = Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind<UISprite>("MakeParent/DropInfo/Place_1/Btn_Move");
				makeItemPlaceBtn[1] = Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind<UISprite>("MakeParent/DropInfo/Place_2/Btn_Move");
				makeItemPlaceBtn[0].GrayScale(true);
				makeItemPlaceBtn[1].GrayScale(true);
				makeItemPlaceBtn[0].GetComponent<BoxCollider2D>().enabled = false;
				makeItemPlaceBtn[1].GetComponent<BoxCollider2D>().enabled = false;
			}
		}



		public override string GetID ()
		{
			return "ingameUIControl";
		}

		protected override bool IsBlockMethod ()
		{
			return true;
		}

		public override void Start (JobContext context)
		{
			switch (context.GetValue ("target")) {
			case "fieldBtn1" :
                    ProcessUISprite(context, fieldBtn1);
				break;
			case "fieldBtn2" :
				ProcessUISprite(context, fieldBtn2);
				break;
			case "fieldBtn3" :
				ProcessUISprite(context, fieldBtn3);
				break;
			case "rememberBtn" :
				// This button changes only alpha: "true" gives 1 and any other value gives 0, with
				// no grayscale or collider change.
				rememberBtn.alpha =(context.GetValue("enable") == "true")? 1 : 0;
				break;
			case "emoji" :
				ProcessUISprite(context, emoji);
				break;
			case "itemInfoBtn1":
				ProcessUISprite(context, itemInfoBtn1);
				break;
			case "itemInfoBtn2":
				ProcessUISprite(context, itemInfoBtn2);
				break;
			case "itemInfoBtn3":
				ProcessUISprite(context, itemInfoBtn3);
				break;
			case "giveUpInfo":
				ProcessUISprite(context, giveUpInfo);
				break;
			case "chatBtn":
				ProcessUISprite(context, chatBtn);
				break;
			case "aliveBtn":
				ProcessUISprite(context, aliveBtn);
				break;
			case "navigatorOpenBtn":
				ProcessUISprite(context, navigatorOpenBtn);
				ProcessUISprite(context, navigatorOpenBtnBg);
				break;
			case "makeItemTargetBtn":
				ProcessUISprite(context, makeItemTargetBtn);
				// After ProcessUISprite, alpha is set as well. An enable value other than "true"
				// or "false" is logged by ProcessUISprite and leaves alpha unchanged.
				switch (context.GetValue ("enable")) {
				case "true":
					makeItemTargetBtn.alpha = 1;;
					break;
				case "false":
					makeItemTargetBtn.alpha = 0;
					break;
				}
				break;
			case "invenRotate":
				// Comparisons are exact and case-sensitive, so "True" falls through to the error
				// log; the visibility cases below work the same way.
				if(context.GetValue("enable") == "true") {
					MonoBehaviourInstance<InventoryRotate>.inst.SetRotateStatus(true);
				} else if(context.GetValue("enable") == "false") {
					MonoBehaviourInstance<InventoryRotate>.inst.SetRotateStatus(false);
				} else {
					ArchLogger.Error("[IngameUIContext] 적합하지 않은 enable {0}", context.GetValue("enable"));
				}
				break;
			case "invenSlot":
				// "slot" is parsed as an int and passed straight to the inventory rotation.
				MonoBehaviourInstance<InventoryRotate>.inst.SetInventoryPosition(context.GetValue<int> ("slot"));
				break;
			case "closePopup":
				MonoBehaviourInstance<Ingame_MainCollider>.Instance.Close(); //아이템 정보 꺼줌.
				// The navigator's select list is looked up on each call, not cached, and is then
				// closed.
				NavigatorTargetList navigator = Ingame_Panel<Ingame_Basic>.inst.transform.Bind<NavigatorTargetList>("TreetNavigator/select");
				navigator.OnClckClose();
				break;
			case "fakeDeadNoti":
				// Posts an ANYONE_DIE event with "value" as an int and the literal "???" as its
				// text argument.
				Ingame_Panel<EventEffect>.inst.AddNewEventEffect (EventEffectType.ANYONE_DIE, context.GetValue<int>("value"), "???", 0, 0);
				break;
			case "noiseSound":
				// Only the event type is passed; no context values are read for this case.
				Ingame_Panel<EventEffect>.inst.AddNewEventEffect (EventEffectType.SCREAM);
				break;
			case "invenVisible":
				if(context.GetValue("enable") == "true") {
					MonoBehaviourInstance<InventoryRotate>.inst.GetComponent<UIWidget>().alpha = 1;
				} else if(context.GetValue("enable") == "false") {
					MonoBehaviourInstance<InventoryRotate>.inst.GetComponent<UIWidget>().alpha = 0;
				} else {
					ArchLogger.Error("[IngameUIContext] 적합하지 않은 enable {0}", context.GetValue("enable"));
				}
				break;
			case "naviVisible":
				if(context.GetValue("enable") == "true") {
					// Play_Alpha is given 0.3, a target alpha of 1 or 0, and a single-run tween
					// style.
					EffectControl.Play_Alpha(MonoBehaviourInstance<Ingame_TreeNavigator>.inst.gameObject, 0.3f, 1, UITweener.Style.Once);
				} else if(context.GetValue("enable") == "false") {
					EffectControl.Play_Alpha(MonoBehaviourInstance<Ingame_TreeNavigator>.inst.gameObject, 0.3f, 0, UITweener.Style.Once);
				} else {
					ArchLogger.Error("[IngameUIContext] 적합하지 않은 enable {0}", context.GetValue("enable"));
				}
				break;
			case "fieldBtnVisible":
				if(context.GetValue("enable") == "true") {
					// The field command widget and the status icon panel are faded with the same
					// arguments, so both change together.
					EffectControl.Play_Alpha(fieldCommand.gameObject, 0.3f , 1, UITweener.Style.Once);
					EffectControl.Play_Alpha(panelStatusIcon.gameObject, 0.3f, 1, UITweener.Style.Once);
				} else if(context.GetValue("enable") == "false") {
					EffectControl.Play_Alpha(fieldCommand.gameObject, 0.3f, 0, UITweener.Style.Once);
					EffectControl.Play_Alpha(panelStatusIcon.gameObject, 0.3f, 0, UITweener.Style.Once);
				} else {
					ArchLogger.Error("[IngameUIContext] 적합하지 않은 enable {0}", context.GetValue("enable"));
				}
				break;
			case "bloodEffect":
				// ToUpper lets scripts write lower case: "normal" becomes "NORMAL" and parses to
				// HealthStatus.NORMAL. A name outside the enum makes Enum.Parse throw.
				Ingame_Panel<BloodEffect>.inst.SetStatus((HealthStatus)Enum.Parse(typeof(HealthStatus), context.GetValue ("health").ToUpper()));
				break;
			case "potentialBtnVisible":
				if(context.GetValue("enable") == "true") {
					// Showing sets alpha 1 and activates the object; hiding sets alpha 0 and
					// deactivates it.
					potentialBtn.gameObject.GetComponent<UIWidget>().alpha = 1;
					potentialBtn.gameObject.SetActive(true);
				} else if(context.GetValue("enable") == "false") {
					potentialBtn.gameObject.GetComponent<UIWidget>().alpha = 0;
					potentialBtn.gameObject.SetActive(false);
				} else {
					ArchLogger.Error("[IngameUIContext] 적합하지 않은 enable {0}", context.GetValue("enable"));
				}
				break;

			default :
				// Unknown targets are only logged; nothing in the UI changes.
				ArchLogger.Error("[IngameUIContext] 적합하지 않은 target {0}", context.GetValue("target"));
				break;
			}
		}

        /// <summary>
        /// "true" removes grayscale and turns the BoxCollider2D on, while "false" grays the sprite
        /// and turns it off. The collider is optional and checked through Unity's object truth
        /// test, so a sprite without one only changes its look.
        /// </summary>
        private void ProcessUISprite(JobContext context, UISprite sprite) {
            switch (context.GetValue("enable"))
            {
                case "true":
                    sprite.GrayScale(false);
                    BoxCollider2D collider = sprite.GetComponent<BoxCollider2D>();
                    if(collider) {
						collider.enabled =  true;
                    }
                    break;
                case "false":
                    sprite.GrayScale(true);
					collider = sprite.GetComponent<BoxCollider2D>();
					if(collider) {
						collider.enabled =  false;
					}
                    break;
                default:
                    ArchLogger.Error("[IngameUIContext] 적합하지 않은 enable {0}", context.GetValue("enable"));
                    break;
            }
        }

		public override bool Update (JobContext context)
		{
			return true;
		}
	}
}
