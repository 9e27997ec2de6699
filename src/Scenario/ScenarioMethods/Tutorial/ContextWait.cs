using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

namespace Scenario.ScenarioMethods.Tutorial
{
	class ContextWait : ScenarioMethod
	{
        string value;
        string value2;
        string type;
        string condition;

        float duration;
        float endTime;

        const string k_OPEN = "open";
        const string k_CLOSE = "close";

        public ContextWait()
        {
        }

		// method id
		public override string GetID()
		{
            return "contextWait";
		}

		// blocking method flag
		protected override bool IsBlockMethod()
		{
            return true;
		}
		
		// to create and setup your context 
		public override void Start(JobContext context)
		{
            if (context.GetValue("ms") != null)
            {
			    duration = context.GetValue<float>("ms") * 0.001f;
			    endTime = Time.time + duration;
            }
			type = context.GetValue("type");
			condition = context.GetValue("condition");
			value = context.GetValue("value");
		}

        private static Dictionary<string, int> ccw; 
        
		// call context for each frame
		public override bool Update(JobContext context)
		{
			switch (type)
			{
                case "switch":
                    value2 = MonoBehaviourInstance<ScenarioManager>.Instance.GetSwitch(context.GetValue("id"));
                    break;

				case "curField":
					// 플레이어의 현재 필드 타입이 value 의 값과 같을 때 comdition 비교를 실행한다.
					value2 = Ingame.inst.player.currentFieldType.ToString();
					break;

				case "equip":
					// 플레이어가 장착한 장비가 value 의 값과 같을 때 comdition 비교를 실행한다.
					if(Ingame.inst.player.equipments.HaveItem(context.GetValue<int>("value")))
						value2 = context.GetValue("value");
					else
						value2 = "0";
					break;

				case "item":
                    // 플레이어가 가지고 있는 아이템이 value 의 값과 같을 때 comdition 비교를 실행한다.
					if(Ingame.inst.player.inventory.HaveItem(context.GetValue<int>("value")))
						value2 = context.GetValue("value");
					else
						value2 = "0";
					break;

                case "itemPopupState" :
                    // 아이템 팝업이 열렸는지 아닌지 알려준다
                    value2 = ( Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() == true ) ? k_OPEN : k_CLOSE;
                    value = k_OPEN;
                    break;

                case "makeItemPopupState":
                    //제작 팝업이 열렸는지 닫혔는지 판단한다.
                    value2 = (Ingame_Panel<Ingame_MakeItem>.inst.IsOpened() == true) ? k_OPEN : k_CLOSE;
                    value = k_OPEN;
                    break;

                case "miniMapState" :
                    // 미니맵이 열렸는지 아닌지 알려준다
					value2 = ( Ingame_Panel<Ingame_MiniMap>.inst.IsOpened() == true ) ? k_OPEN : k_CLOSE;
					value = k_OPEN;
					break;

                case "characterInfoState":
                    // 캐릭터정보패널이 열렸는지 닫혔는지 알려준다
                    value2 = (Ingame_Panel<Ingame_CharInfo>.inst.IsOpened() == true) ? k_OPEN : k_CLOSE;
                    value = k_OPEN;
                    break;
                case "gameStatus" :
                    // 게임이 진행중인지 아닌지 알려준다
                    value2 = Ingame.inst.game.gameStatus.ToString().ToLower();
                    break;

				case "handItem" :
					// 플레이어가 핸드에 장착한 아이템이 value 의 값과 같을 때 comdition 비교를 실행한다.
					value2 = Ingame_Panel<Ingame_ItemPopup>.inst.GetHandItem().item.ToString();
					break;

				case "isSafeField" :
					// 못 나가는 필드나, 태양풍을 제외한 다른 재난 때문에 필드로 나갈 수 없는지 등등을 체크한 후
					// 못 나가는 필드이거나, 재난 등으로 출입을 제한하는 곳이면 then or else 절 중에 else 절을 실행한다.
					const bool k_false = false;
					value2 = ( Ingame.inst.game.IsRestrictedField( Ingame.inst.player.currentFieldType ) == k_false &&
								Ingame.inst.game.IsWarningField( Ingame.inst.player.currentFieldType ) == k_false )? "true" : "false";
					break;

				case "healthMax" :
					// 플레이어의 체력이 꽉찼는지 체크하여 then or else 절을 수행한다.
					const bool k_true = true;
					value2 = ( Ingame.inst.player.ability.health >= Ingame.inst.player.ability.maxHealth )? k_true.ToString().ToLower() : k_false.ToString().ToLower();
					break;

				case "healthLow" :
					// 플레이어의 체력이 30 보다 낮으면 아이템 팝업에 닫기버튼을 보이지 않도록 한다.
					const int k_healthLowLine = 30;

					value2 = (Ingame.inst.player.ability.health < k_healthLowLine) ? k_true.ToString().ToLower() : k_false.ToString().ToLower();
					value = k_true.ToString().ToLower();
					break;
				
				case "staminaLow" :
					// 플레이어의 스태미너가 20 보다 낮으면 아이템 팝업에 닫기버튼을 보이지 않도록 한다.
					const int k_staminaLowLine = 20;
					value2 = (Ingame.inst.player.ability.stamina < k_staminaLowLine) ? k_true.ToString().ToLower() : k_false.ToString().ToLower();
					value = k_true.ToString().ToLower();
                    break;
                default:
                    ArchLogger.Error("[ContextWait] 적합하지 않은 타입 {0}", type);
                    return true;
			}

            if(endTime > 0 && endTime <= Time.time)
            {
                SetSwitch(context.GetValue("switch"), false);
                return true;
            }
            switch (condition)
			{
                case "equal":
                    if (value.Equals(value2))
                    {
                        if (type.Equals("switch") == false)
                        {
                            SetSwitch(context.GetValue("switch"), true);
                        }
                        return true;
                    }
                    break;

                case "not":
                    if (value.Equals(value2) == false)
                    {
                        if (type.Equals("switch") == false)
                        {
                            SetSwitch(context.GetValue("switch"), true);
                        }
                        return true;
                    }
                    break;
                
                default:
                    ArchLogger.Error("[ContextWait] 적합하지 않은 비교자 {0}", context.GetValue("condition"));
                    return true;
			}

            return false;
		}
        
        void SetSwitch(string swt, bool value)
        {
            if (swt != null)
            {
                MonoBehaviourInstance<ScenarioManager>.Instance.SetSwitch(swt, value ? "true" : "false");
            }
        }
	}
}
