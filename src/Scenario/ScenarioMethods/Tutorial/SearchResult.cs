/*
 * Tutorial scenario step that fakes the outcome of a search by writing straight into the
 * SearchManager's current search result, either one found item or a monster encounter. Start fills
 * that result from the job context. For a monster, Start also pushes a prepared fight ActionResult
 * onto the scenario game context's stack and records the new stack size under stackPoint. Update
 * returns true once the item is in the inventory, the player has left the matching field, the item
 * list has emptied, or the pushed fight result has been popped. When nothing is to be shown, Start
 * rewrites type to "null", so Update's default branch returns true at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

namespace Scenario.ScenarioMethods.Tutorial
{
	public class SearchResult : ScenarioMethod
	{
		public SearchResult ()
		{

		}

		public override string GetID()
		{
			return "searchResult";
		}

		protected override bool IsBlockMethod()
		{
			return true;
		}

		public override void Start(JobContext context)
		{
			switch(context.GetValue("type"))
			{
			case "item":			// 루팅 결과 
				{
					// 기물이 없을 경우 null 입력
					FieldItem item = new FieldItem();
					item.item = context.GetValue<int>("itemCode");

					// An item code of 0 means nothing was found; switching type to "null" makes
					// the next Update return true through its default branch.
					if(item.item == 0)
					{
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.searchResultType = BattleSearchResultType.NONE;
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList = null;
						context.SetValue("type", "null");
						break;
					}
					
					// 모델 수정
					if(context.GetValue("quantity") != null)
					{
						item.quantity = context.GetValue<int>("quantity");
					}
					else
					{
						// Without a quantity value the item counts as a single piece.
						item.quantity = 1;
					}

					// 모델 수정
					string field = context.GetValue("field");

					if(field != null)
					{
						// field may list several field type names separated by '|'; each is
						// trimmed and compared with the name of the player's current field type,
						// and the first match wins.
						string[] fields = field.Split('|');

						for(int i=0; i<fields.Length; i++)
						{
							if(fields[i].Trim() == Ingame.inst.player.currentFieldType.ToString())
							{
								// The matched name is kept in curField so Update can clear the
								// result once the player moves to another field.
								context.SetValue("curField", fields[i].Trim());
								MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList = new List<FieldItem>();
								MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.searchResultType = BattleSearchResultType.FIND_FIELD_ITEM;
								MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList.Add(item);
								return;
							}
						}

						// When no listed field matches, the search result is left untouched and
						// the step ends on the next Update.
						context.SetValue("type", "null");
					}
					else
					{
						// Without a field restriction the item is offered wherever the player is.
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList = new List<FieldItem>();
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.searchResultType = BattleSearchResultType.FIND_FIELD_ITEM;
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList.Add(item);
					}

					break; 
				}
			case "monster":		// 몬스터 조우 
				{
					// 모델 수정
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.searchResultType = BattleSearchResultType.ENCOUNTER_MONSTER;
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.monsterClass = context.GetValue<int>("monsterCode");
					// health must name a HealthStatus member; it is upper-cased before parsing, so
					// its case does not matter, and an unknown name makes Enum.Parse throw.
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.monsterHealthStatus = (HealthStatus)System.Enum.Parse(typeof(HealthStatus), context.GetValue("health").ToUpper());
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.fightInfoList = null;
					// The drop list and the random drop count are fixed here, not read from the
					// context.
					List<FieldItem> monsterDropItems = new List<FieldItem>();
					monsterDropItems.Add(new FieldItem());
					monsterDropItems.Add(new FieldItem());
					monsterDropItems[0].item = 32004;
					monsterDropItems[1].item = 31104;
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.monsterDropItems = monsterDropItems;
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.monsterRandomDropCount = 1;
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.monsterHealth = context.GetValue<float>("monsterHealth");
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.monsterSignedHealth = context.GetValue<float>("monsterHealth");
					MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.monsterMaxHealth = context.GetValue<float>("monsterMaxHealth");

					// 전투 데이터 push
					ScenarioGameContext gameContext = (ScenarioGameContext)Ingame.inst.game;
					ActionResult actionResult = new ActionResult();
					FightResultType meResultType = FightResultType.NONE;
					FightResultType monsterResultType = FightResultType.NONE;
					actionResult.me = new FieldCharacter();
					actionResult.me.characterAbility = new CharacterAbility();
					actionResult.me.characterAbility.health = Ingame.inst.player.ability.health;
					actionResult.me.characterAbility.maxHealth = Ingame.inst.player.ability.maxHealth;
					actionResult.monsterClass =context.GetValue<int>("monsterCode");
					// Remaining monster health is monsterHealth minus myDmg, floored at 0, while
					// the signed value on the next line keeps the sign; for example, 30 health and
					// 50 damage give 0 and -20.
					actionResult.monsterHealth = Mathf.Max(0, context.GetValue<float>("monsterHealth") - context.GetValue<int>("myDmg"));
					actionResult.monsterSignedHealth = context.GetValue<float>("monsterHealth") - context.GetValue<int>("myDmg");
					actionResult.monsterMaxHealth = context.GetValue<float>("monsterMaxHealth");
					actionResult.fightInfoList = new List<FightInfo>();

					FightUnitInfo actorInfo = new FightUnitInfo(Lobby.inst.user.PlayUser.nickname, 0, 11007, WeaponType.PUNCH, HealthStatus.SERIOUS);
					FightUnitInfo targetInfo = new FightUnitInfo(string.Empty, (int)actionResult.monsterClass, 0, WeaponType.NONE, HealthStatus.CRITICAL);

					// Any kill value, whatever its text, selects the killing outcome: the fixed
					// loot is attached and only the player's attack is recorded.
					if(context.GetValue("kill") != null)
					{
						// 몬스터 소지아이템 connect
						actionResult.items = new List<FieldItem>();
						actionResult.items.Add(new FieldItem());
						actionResult.items.Add(new FieldItem());
						actionResult.items.Add(new FieldItem());
						actionResult.items[0].item = 32004;
						actionResult.items[0].quantity = 3;
						actionResult.items[1].item = 31104;
						actionResult.items[1].quantity = 2;
						actionResult.items[2].item = 31011;
						actionResult.items[2].quantity = 1;
						meResultType = FightResultType.DEAD;
					}
					else
					{
						// Without kill the monster strikes back: the player's health in the result
						// drops by taken, and a second FightInfo below records the counterattack.
						actionResult.me.characterAbility.health = Ingame.inst.player.ability.health - context.GetValue<int>("taken");
						meResultType = FightResultType.DAMAGED;
						monsterResultType = FightResultType.DAMAGED;
					}

					FightInfo actionInfo = new FightInfo(actorInfo, targetInfo, FightAttackType.Normal, meResultType, context.GetValue<int>("myDmg"), 0.0f);
					actionResult.fightInfoList.Add(actionInfo);
					if(context.GetValue("kill") == null)
					{
						FightInfo monsterInfo = new FightInfo(targetInfo, actorInfo, FightAttackType.Normal, monsterResultType, context.GetValue<int>("taken"), 0.0f);
						actionResult.fightInfoList.Add(monsterInfo);
					}
					
					gameContext.actionResultStack.Push(actionResult);

					// stackPoint is the stack size right after this push, for example 3; Update
					// compares against it to detect that this entry has been popped.
					context.SetValue("stackPoint", gameContext.actionResultStack.Count.ToString());
					break; 
				}
			default:
				ArchLogger.Error("[SearchResult] 적합하지 않은 타입 {0}", context.GetValue("type"));
				break;
			}
		}

		public override bool Update(JobContext context)
		{
			// 처리 끝난 후
			if(context.GetValue("async")!=null) 
			{
				return true;
			}

			switch(context.GetValue("type"))
			{
			case "item":		// 루팅 결과 
				{
					// 아이템이 있는 경우
					if(Ingame.inst.player.inventory.HaveItem(context.GetValue<int>("itemCode")))
					{
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList = null;
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.searchResultType = BattleSearchResultType.NONE;
						
						return true;
					}

					// field 비교
					string field = context.GetValue("curField");
					
					if(field != null)
					{
						if(field != Ingame.inst.player.currentFieldType.ToString())
						{
							MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList = null;
							MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.searchResultType = BattleSearchResultType.NONE;
							return true;
						}
					}
					
					// An item list emptied elsewhere also clears the result.
					if(MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList.Count <= 0)
					{
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.itemList = null;
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.searchResultType = BattleSearchResultType.NONE;
						return true;
					}

					break; 
				}
			case "monster":		// 몬스터 조우 
				{
					// stack을 꺼냈을 경우
					ScenarioGameContext gameContext = (ScenarioGameContext)Ingame.inst.game;
					
					// A stack count below stackPoint means the pushed ActionResult was popped; for
					// example, stackPoint 3 with a count of 2.
					if(context.GetValue<int>("stackPoint") > gameContext.actionResultStack.Count)
					{
						MonoBehaviourInstance<SearchManager>.inst.searchResultProcess.searchResult.searchResultType = BattleSearchResultType.NONE;
						return true;
					}

					break; 
				}
			default:
				return true;
			}

			return false;
		}
	}
}
