/*
 * Applies tutorial changes to live game state, chosen by the context's "type". It can mark a field
 * as restricted or warned, open a navigator item page, grant an item or update battle ability. The
 * field cases read the game's current list, append one field type and write the list back through
 * SetFieldInfo.
 */
using UnityEngine;
using System;
using BlackSurvival.Model;
using System.Collections.Generic;

namespace Scenario.ScenarioMethods.Tutorial{
	class IngameContextControl : ScenarioMethod{
		
		public IngameContextControl(){
			
		}
		public override string GetID ()
		{
			return "ingameContextControl";
		}
		protected override bool IsBlockMethod ()
		{
			return true;
		}
		public override void Start (JobContext context)
		{
			switch (context.GetValue ("type")) {
			case "fieldRestricted":
				List<int> tmpRestricts = Ingame.inst.game.GetRestrictedFieldTypes();
				// The literal "cur" is replaced in the context by the player's current field type,
				// so GetValue<int> below parses a number. For example, field type 7 turns "cur"
				// into "7" and 7 is appended. The rewritten value stays in the context.
				if(context.GetValue("num") == "cur") {
					context.SetValue("num", Ingame.inst.player.currentFieldType.ToString());
				}
				tmpRestricts.Add(context.GetValue<int>("num"));
				Ingame.inst.game.SetFieldInfo(tmpRestricts, null, null, 1);
				break;
			case "fieldWill":
				List<int> tmpWills = Ingame.inst.game.GetWarningFieldTypes();
				if(context.GetValue("num") == "cur") {
					context.SetValue("num", Ingame.inst.player.currentFieldType.ToString());
				}
				tmpWills.Add(context.GetValue<int>("num"));
				Ingame.inst.game.SetFieldInfo(null, tmpWills, null, 1);
				// The alert is refreshed only when the effect panel exists, using whether the
				// player now stands in a warning field.
				if(Ingame_Panel<EffectManager>.inst != null) {
					Ingame_Panel<EffectManager>.inst.SetRestrictionAlert(Ingame.inst.player.IsInWarningField(), false);
				}
				break;
			case "navigator":
				 NavigatorTargetList navigator = MonoBehaviourInstance<Ingame_TreeNavigator> .inst.transform.Bind<NavigatorTargetList>("select");;
				if(context.GetValue("itemCode") != null) {
					// The page result is stored as the scenario switch "index" in string form;
					// with no "itemCode" nothing is stored.
					MonoBehaviourInstance<ScenarioManager>.inst.SetSwitch("index", navigator.SetItemPage(Convert.ToInt32(context.GetValue("itemCode"))).ToString());
				}
				break;
			case "takeItem":
				FieldItem item = new FieldItem();
				item.item = context.GetValue<int>("itemCode");
				item.quantity = context.GetValue<int>("quantity");
				(Ingame.inst.player as ScenarioPlayerContext).AddItem(item);

				// Rotates the inventory to the slot that the basic panel reports for the new item
				// code.
				MonoBehaviourInstance<InventoryRotate>.Instance.SetInventoryPosition(Ingame_Panel<Ingame_Basic>.inst.GetSelectItemNumber(item.item));
				break;
			case "characterUpdate":
				// Offence and defence are read as floats from the "offence" and "deffence" keys as
				// spelled.
				Ingame.inst.player.UpdateBattleAbility(context.GetValue<float>("offence"), context.GetValue<float>("deffence"));
				break;
			default:
				break;
			}
		}
		
		public override bool Update (JobContext context)
		{
			return true;
		}

	}
}
