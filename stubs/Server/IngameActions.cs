// The game server's stand-in: the in-game actions (search, move, attack, items, crafting, rest, chat) and their outcomes computed from the room's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Ingame
	{
		private const int SEARCH_STAMINA = 5;
		private const int MOVE_STAMINA = 10;
		private const int ATTACK_STAMINA = 8;
		private const int SEARCH_NONE = 0;
		private const int SEARCH_TRAP = 2;
		private const int SEARCH_ENEMY = 3;
		private const int SEARCH_MONSTER = 4;
		private const int SEARCH_DEAD_ENEMY = 5;
		private const int SEARCH_ITEM = 7;
		private const int SEARCH_CLUE = 9;
		private const int SEARCH_SUPPLY = 10;
		private const int TRAP = 12;
		private const int LABORATORY = 8;
		private const int GUN = 4;
		private const int DETECTION = 2009;

		private JToken Handle(Connection conn, ref Player me, string method, JObject prm)
		{
			switch (method)
			{
				case "ping": return new JObject();
				case "createPrivateRoom": return CreateRoom(conn, ref me, prm);
				case "joinPrivateRoom": return JoinPrivate(conn, ref me, prm);
				case "joinMatchedRoom": return JoinMatched(conn, ref me, prm);
				case "reJoinRoom": return Rejoin(conn, ref me, prm);
				case "leftRoom": return LeftRoom(ref me);
			}
			if (me == null)
			{
				throw Fail(BattleActionErrorType.NO_ROOM_EXISTS);
			}
			Room room = RoomOf(me);
			switch (method)
			{
				case "startRoom": return StartRoom(me, prm);
				case "joinAI": return JoinAi(me);
				case "userBan": return UserBan(me, Str(prm, "nick"));
				case "gameExit": return GameExit(me);
				case "ready": return Ready(me);
				case "sendChatMessage": return Chat(room, me, prm);
				case "showBattleStatus": return new JObject { ["fieldCharacterStatus"] = new JArray(room.Players.Where(p => !p.Observer).Select(CharacterStatusView)) };
				case "abandonDeadEnemy":
					me.Looting = null;
					return new JObject();
			}
			if (!room.Started || room.Ended)
			{
				throw Fail(BattleActionErrorType.ROOM_IS_NOT_PLAYING);
			}
			if (method == "muteChat")
			{
				me.Muted.Remove(Str(prm, "name") ?? "");
				if (Int(prm, "type") == 1)
				{
					me.Muted.Add(Str(prm, "name") ?? "");
				}
				return ActionView(room, me);
			}
			if (method == "reviveForPractice")
			{
				return Revive(room, me);
			}
			if (me.Dead)
			{
				throw Fail(BattleActionErrorType.DEAD_CHARACTER);
			}
			switch (method)
			{
				case "startSearch": return Search(room, me, 0);
				case "startItemSearch": return Search(room, me, prm["fieldItem"] is JObject fi ? (int?)fi["itm"] ?? 0 : 0);
				case "moveMap": return Move(room, me, Int(prm, "fieldType"));
				case "unlockMap": return UnlockMap(room, me);
				case "changeStance":
					me.Stance = Int(prm, "stance");
					return ActionView(room, me);
				case "changeStartWeapon":
					if (me.TookStartEquip)
					{
						throw Fail(BattleActionErrorType.ALREADY_GOT_START_ITEM);
					}
					me.StartWeapon = Int(prm, "weapon");
					AddToInventory(me, new ItemState { Code = room.NextItemCode++, ItemCode = data.StartWeapon(me.StartWeapon) });
					me.TookStartEquip = true;
					return ActionView(room, me);
				case "takeStartEquip": return TakeStartEquip(room, me, Int(prm, "familiarity"));
				case "attack": return AttackPlayer(room, me, Str(prm, "enemyUserNick"), Int(prm, "skillId"));
				case "attackMonster": return AttackMonster(room, me, Int(prm, "monsterClass"));
				case "targetingEnemy":
					me.Target = Str(prm, "nickname");
					return new JObject();
				case "takeFindItem": return TakeFound(room, me, Long(prm, "fieldItemCode"));
				case "takeSupplyItem": return TakeFound(room, me, Long(prm, "fieldItemCode"));
				case "dumpFindItem": return DumpFound(room, me, Long(prm, "fieldItemCode"));
				case "freeFieldItem": return FreeFound(room, me, Int(prm, "itemCode"));
				case "useMyItem": return UseItem(room, me, Long(prm, "fieldItemCode"));
				case "unEquip": return UnEquip(room, me, Long(prm, "fieldItemCode"));
				case "dropMyItem": return Drop(room, me, Long(prm, "fieldItemCode"));
				case "makeNewItem": return Craft(room, me, Int(prm, "materialCode1"), Int(prm, "materialCode2"), Int(prm, "targetItemCode"));
				case "startRest": return StartRest(room, me, Int(prm, "type"));
				case "getRestInfomation": return RestInfo(room, me);
				case "endRest": return EndRest(room, me);
				case "takeEnemyItem": return TakeCorpse(room, me, Long(prm, "fieldItemCode"));
				case "takeMonsterItem": return TakeFound(room, me, Long(prm, "fieldItemCode"));
				case "abandonDeadMonster": return new JObject();
				case "everythingLocation": return Locations(room, me);
				case "makeWound": throw Fail(BattleActionErrorType.NO_WOUND);
				case "useFieldSkill": return UseFieldSkill(room, me, Int(prm, "skillId"));
				case "finishSkillDuration": return FinishSkill(room, me, Int(prm, "skillId"));
				case "potentialDeactivate": return PotentialDeactivate(room, me);
				case "checkHackStatus": return new JObject();
				case "enterPassCode": return EnterPassCode(room, me);
				case "cancelHackingProgress": return new JObject();
			}
			if (method.StartsWith("admin"))
			{
				return Admin(room, me, method, prm);
			}
			throw Fail(BattleActionErrorType.PARAMETER_IS_MISSED);
		}

		private const int ADMIN_WEAPON_STEP = 1;

		private JToken Admin(Room room, Player me, string method, JObject prm)
		{
			if (!data.AdminCommands)
			{
				throw Fail(BattleActionErrorType.NO_ADMIN);
			}
			ItemState weapon = me.Equipment.TryGetValue(0, out ItemState w) ? w : null;
			if (method.EndsWith("Weapon") && weapon == null)
			{
				throw Fail(BattleActionErrorType.NO_ITEM_EXISTS);
			}
			int? enhance = null;
			switch (method)
			{
				case "adminLevel":
					for (int n = Int(prm, "addPoint"); n > 0; n--)
					{
						me.Level++;
						me.MaxHp += 5;
						me.Attack += 1;
					}
					for (int n = Int(prm, "addPoint"); n < 0 && me.Level > 1; n++)
					{
						me.Level--;
						me.MaxHp -= 5;
						me.Attack -= 1;
					}
					me.Hp = Math.Min(me.Hp, me.MaxHp);
					break;
				case "adminExp":
					GainExp(me, Int(prm, "addPoint"));
					break;
				case "adminHp":
					me.Hp = Math.Max(1, Math.Min(me.MaxHp, Int(prm, "addPoint")));
					break;
				case "adminStamina":
					me.Stamina = Math.Max(0, Math.Min(me.MaxStamina, Int(prm, "setPoint")));
					break;
				case "adminFamiliarity":
					int type = Int(prm, "type");
					float before = me.Familiarity.TryGetValue(type, out float f) ? f : 0;
					me.Familiarity[type] = Math.Max(0, before + Int(prm, "addPoint"));
					if (data.MasteryGrade(type, me.Familiarity[type]) != data.MasteryGrade(type, before) && me.Conn != null)
					{
						me.Conn.Push("veteranUpdated", new JObject { ["weaponType"] = type, ["veteranGrade"] = data.MasteryGrade(type, me.Familiarity[type]) });
					}
					break;
				case "adminHalfBrokenWeapon":
					weapon.AlmostBroken = true;
					break;
				case "adminRemoveHalfBrokenWeapon":
					weapon.AlmostBroken = false;
					break;
				case "adminBrokenWeapon":
					me.Equipment.Remove(0);
					enhance = 3;
					break;
				case "adminWeakenWeapon":
					weapon.OffenceAdd -= ADMIN_WEAPON_STEP;
					enhance = 2;
					break;
				case "adminEnchantWeapon":
					weapon.OffenceAdd += ADMIN_WEAPON_STEP;
					enhance = 1;
					break;
				default:
					throw Fail(BattleActionErrorType.PARAMETER_IS_MISSED);
			}
			JObject rst = ActionView(room, me);
			rst["weaponEnhanceResult"] = enhance;
			return rst;
		}

		private void UseStamina(Player me, int amount)
		{
			ApplyRest(me);
			me.RestSinceMicros = 0;
			if (me.Stamina < amount)
			{
				throw Fail(BattleActionErrorType.LACK_OF_STAMINA);
			}
			me.Stamina -= amount;
		}

		private void Meet(Player a, Player b)
		{
			a.Met.Add(b.Nickname);
			b.Met.Add(a.Nickname);
		}

		private JToken Search(Room room, Player me, int wantedItem)
		{
			UseStamina(me, SEARCH_STAMINA);
			me.SearchCount++;
			List<ItemState> items = room.FieldItems.TryGetValue(me.Field, out List<ItemState> l) ? l : new List<ItemState>();
			List<Player> enemies = room.Players.Where(p => p != me && !p.Observer && !p.Dead && p.Field == me.Field).ToList();
			List<MonsterState> monsters = room.Monsters.TryGetValue(me.Field, out List<MonsterState> m) ? m.Where(x => !x.Dead).ToList() : new List<MonsterState>();
			List<CorpseState> corpses = room.Corpses.TryGetValue(me.Field, out List<CorpseState> c) ? c.Where(x => x.Items.Count > 0).ToList() : new List<CorpseState>();
			int roll = random.Next(100);
			JObject rst = null;
			TrapState trap = Spring(room, me);
			if (trap != null)
			{
				rst = ActionView(room, me);
				rst["searchResultType"] = SEARCH_TRAP;
				rst["trap"] = TrapView(trap);
				rst["damage"] = data.ItemAttack(trap.Item.ItemCode);
				if (me.Dead)
				{
					rst["deadReasonResult"] = DeadReason(me);
				}
			}
			else if (wantedItem != 0)
			{
				ItemState item = items.FirstOrDefault(i => i.ItemCode == wantedItem);
				if (item != null)
				{
					rst = FoundItem(room, me, items, item);
				}
			}
			else if (enemies.Count > 0 && roll < 30)
			{
				Player enemy = enemies[random.Next(enemies.Count)];
				Meet(me, enemy);
				me.Target = enemy.Nickname;
				rst = ActionView(room, me);
				rst["searchResultType"] = SEARCH_ENEMY;
				rst["enemyNickname"] = enemy.Nickname;
				rst["enemyUserNum"] = enemy.UserNum;
				rst["enemySkinType"] = enemy.SkinType;
				rst["fightInfoList"] = new JArray();
				rst["items"] = new JArray();
				if (enemy.Conn != null && PlayerSkills(enemy).Contains(DETECTION))
				{
					enemy.Conn.Push("enemyDetection", new JObject { ["enemyInformation"] = EnemyView(me), ["enemyInformations"] = new JArray(EnemyView(me)) });
				}
			}
			else if (room.Supply != null && room.SupplyField == me.Field)
			{
				me.Found.Add(room.Supply);
				rst = ActionView(room, me);
				rst["searchResultType"] = SEARCH_SUPPLY;
				rst["supplyItem"] = ItemView(room.Supply);
				room.Supply = null;
				Broadcast(room, "disappearedSupplyItem", new JObject { ["fieldType"] = me.Field });
			}
			else if (me.Field == LABORATORY && me.Inventory.Any(i => i.ItemCode == SYSTEM_KEY))
			{
				rst = ActionView(room, me);
				rst["searchResultType"] = SEARCH_CLUE;
			}
			else if (monsters.Count > 0 && roll < 50)
			{
				MonsterState monster = monsters[random.Next(monsters.Count)];
				rst = MonsterResult(room, me, monster);
				rst["searchResultType"] = SEARCH_MONSTER;
				rst["fightInfoList"] = new JArray();
			}
			else if (corpses.Count > 0 && roll < 60)
			{
				CorpseState corpse = corpses[random.Next(corpses.Count)];
				me.Looting = corpse;
				rst = ActionView(room, me);
				rst["searchResultType"] = SEARCH_DEAD_ENEMY;
				rst["enemyNickname"] = corpse.Nickname;
				rst["enemySkinType"] = corpse.SkinType;
				rst["killerNickname"] = corpse.Killer;
				rst["killerMonsterClass"] = corpse.KillerMonster;
				rst["items"] = new JArray(corpse.Items.Select(ItemView));
			}
			else if (items.Count > 0)
			{
				rst = FoundItem(room, me, items, items[random.Next(items.Count)]);
			}
			if (rst == null)
			{
				rst = ActionView(room, me);
				rst["searchResultType"] = me.Field == LABORATORY ? SEARCH_CLUE : SEARCH_NONE;
			}
			return Observe(room, me, "search", rst);
		}

		private JObject FoundItem(Room room, Player me, List<ItemState> fieldItems, ItemState item)
		{
			fieldItems.Remove(item);
			me.Found.Add(item);
			JObject rst = ActionView(room, me);
			rst["searchResultType"] = SEARCH_ITEM;
			rst["itemList"] = new JArray(ItemView(item));
			return rst;
		}

		private JObject MonsterResult(Room room, Player me, MonsterState monster)
		{
			JObject rst = ActionView(room, me);
			rst["monsterClass"] = monster.MonsterClass;
			rst["monsterHealth"] = monster.Hp;
			rst["monsterSignedHealth"] = monster.Hp;
			rst["monsterMaxHealth"] = monster.MaxHp;
			rst["monsterHealthStatus"] = HealthStatus(monster.Hp, monster.MaxHp);
			rst["monsterDropItems"] = new JArray(monster.Drops.Select(ItemView));
			rst["items"] = new JArray();
			return rst;
		}

		private JToken Move(Room room, Player me, int field)
		{
			if (field == me.Field || !data.FieldCodes().Contains(field))
			{
				throw Fail(BattleActionErrorType.NOT_ALLOWED_FIELD_TYPE);
			}
			if (room.Restricted.Contains(field))
			{
				throw Fail(BattleActionErrorType.RESTRICTED_FIELD);
			}
			UseStamina(me, MOVE_STAMINA);
			int from = me.Field;
			me.Field = field;
			me.Found.Clear();
			me.Looting = null;
			foreach (Player p in room.Players.Where(x => x != me && !x.IsAi && x.Conn != null && x.Field == from && x.Met.Contains(me.Nickname)))
			{
				p.Conn.Push("enemyMoved", new JObject { ["enemyNickname"] = me.Nickname, ["targetDisappearType"] = 0 });
			}
			TrapState trap = Spring(room, me);
			if (trap != null)
			{
				me.Conn?.Push("trapBomb", new JObject { ["fieldType"] = field, ["damage"] = data.ItemAttack(trap.Item.ItemCode), ["trap"] = trap.Item.ItemCode, ["healthStatus"] = HealthStatus(me.Hp, me.MaxHp) });
				CheckEnd(room);
			}
			return Observe(room, me, "shiftField", ActionView(room, me));
		}

		private TrapState Spring(Room room, Player me)
		{
			if (!room.Traps.TryGetValue(me.Field, out TrapState trap) || trap.Installer == me)
			{
				return null;
			}
			room.Traps.Remove(me.Field);
			me.Hp = Math.Max(0, me.Hp - data.ItemAttack(trap.Item.ItemCode));
			if (me.Hp == 0)
			{
				Kill(room, me, trap.Installer, DEAD_TRAP);
			}
			return trap;
		}

		private static JObject TrapView(TrapState trap)
		{
			return new JObject { ["isn"] = trap.Installer.Nickname, ["trp"] = trap.Item.ItemCode, ["ist"] = trap.Installer.SkinType };
		}

		private const float FAMILIARITY_PER_ATTACK = 10;

		private void Train(Player me)
		{
			int weaponType = WeaponTypeOf(me);
			float before = me.Familiarity.TryGetValue(weaponType, out float f) ? f : 0;
			me.Familiarity[weaponType] = before + FAMILIARITY_PER_ATTACK;
			int grade = data.MasteryGrade(weaponType, before + FAMILIARITY_PER_ATTACK);
			if (grade > data.MasteryGrade(weaponType, before) && me.Conn != null)
			{
				me.Conn.Push("veteranUpdated", new JObject { ["weaponType"] = weaponType, ["veteranGrade"] = grade });
			}
		}

		private int WeaponAttack(Player p)
		{
			return p.Equipment.Where(e => e.Key == 0).Sum(e => data.ItemAttack(e.Value.ItemCode) + (int)e.Value.OffenceAdd);
		}

		private int ArmorDefence(Player p)
		{
			return p.Equipment.Where(e => e.Key != 0).Sum(e => data.ItemDefence(e.Value.ItemCode));
		}

		private int Damage(int offence, int defence)
		{
			return Math.Max(1, offence + random.Next(0, 6) - defence);
		}

		private JToken AttackPlayer(Room room, Player me, string nickname, int skillId = 0)
		{
			Player enemy = room.Players.FirstOrDefault(p => p.Nickname == nickname && !p.Observer);
			if (enemy == me)
			{
				throw Fail(BattleActionErrorType.CANNOT_SAME_USER);
			}
			if (enemy == null || enemy.Field != me.Field)
			{
				throw Fail(BattleActionErrorType.NO_ENEMY_EXISTS);
			}
			if (enemy.Dead)
			{
				throw Fail(BattleActionErrorType.DEAD_ENEMY_CHARACTER);
			}
			UseStamina(me, ATTACK_STAMINA);
			if (skillId != 0)
			{
				TakeSkill(me, skillId, SKILL_COMBAT);
				me.SkillTarget = nickname;
			}
			Train(me);
			Meet(me, enemy);
			int dealt = Damage(Offence(me), Defence(enemy));
			enemy.Hp = Math.Max(0, enemy.Hp - dealt);
			int myHp = me.Hp, enemyHp = enemy.Hp, taken = 0;
			if (enemy.Hp > 0)
			{
				taken = Damage(Offence(enemy), Defence(me));
				me.Hp = Math.Max(0, me.Hp - taken);
			}
			bool enemyKilled = enemy.Hp == 0 && Record(room, enemy, me, DEAD_DAMAGE);
			bool meKilled = me.Hp == 0 && Record(room, me, enemy, DEAD_DAMAGE);
			JArray fights = new JArray(FightInfo(FightUnit(me, 0, myHp, me.MaxHp), FightUnit(enemy, 0, enemyHp, enemy.MaxHp), dealt, enemyHp == 0));
			if (skillId != 0)
			{
				fights[0]["fat"] = FIGHT_COMBAT;
				fights[0]["aif"]["hsl"] = new JArray(skillId);
			}
			if (enemyHp > 0)
			{
				fights.Add(FightInfo(FightUnit(enemy, 0, enemy.Hp, enemy.MaxHp), FightUnit(me, 0, me.Hp, me.MaxHp), taken, me.Hp == 0));
			}
			List<ItemState> dropped = enemyKilled ? room.Corpses[enemy.Field].Last().Items : new List<ItemState>();
			if (enemy.Hp == 0)
			{
				me.Looting = enemyKilled ? room.Corpses[enemy.Field].Last() : null;
				GainExp(me, 20);
			}
			if (meKilled)
			{
				enemy.Looting = room.Corpses[me.Field].Last();
			}
			if (enemy.Conn != null)
			{
				enemy.Conn.Push("fight", new JObject
				{
					["enemyNickname"] = me.Nickname,
					["equipments"] = EquipmentsView(enemy),
					["characterAbility"] = AbilityView(enemy),
					["enemyInformation"] = EnemyView(me),
					["fightInfoList"] = fights,
					["items"] = new JArray((meKilled ? enemy.Looting.Items : new List<ItemState>()).Select(ItemView)),
					["characterOffence"] = Offence(enemy),
					["characterDefence"] = Defence(enemy),
					["exhaust"] = false,
					["exhaustDamage"] = 0,
				});
			}
			foreach (Player p in room.Players.Where(x => x != me && x != enemy && !x.IsAi && x.Conn != null && !x.Dead))
			{
				p.Conn.Push(WeaponTypeOf(me) == GUN ? "gunSound" : "noisySound", new JObject { ["fieldType"] = me.Field });
			}
			if (enemy.Hp == 0)
			{
				Announce(room, enemy, me);
			}
			if (me.Hp == 0)
			{
				Announce(room, me, enemy);
			}
			JObject rst = ActionView(room, me);
			rst["fightInfoList"] = fights;
			rst["enemyNickname"] = enemy.Nickname;
			rst["enemyUserNum"] = enemy.UserNum;
			rst["enemySkinType"] = enemy.SkinType;
			rst["damage"] = dealt;
			rst["items"] = new JArray(dropped.Select(ItemView));
			if (me.Dead)
			{
				rst["deadReasonResult"] = DeadReason(me);
				rst["killerNickname"] = enemy.Nickname;
			}
			CheckEnd(room);
			return Observe(room, me, "attack", rst);
		}

		private JToken AttackMonster(Room room, Player me, int monsterClass)
		{
			MonsterState monster = room.Monsters.TryGetValue(me.Field, out List<MonsterState> l) ? l.FirstOrDefault(x => x.MonsterClass == monsterClass && !x.Dead) : null;
			if (monster == null)
			{
				throw Fail(BattleActionErrorType.NO_MONSTER_EXISTS);
			}
			UseStamina(me, ATTACK_STAMINA);
			Train(me);
			JArray fights = new JArray();
			int dealt = Damage(Offence(me), 0);
			monster.Hp = Math.Max(0, monster.Hp - dealt);
			fights.Add(FightInfo(FightUnit(me, 0, me.Hp, me.MaxHp), FightUnit(null, monsterClass, monster.Hp, monster.MaxHp), dealt, monster.Hp == 0));
			if (monster.Hp > 0)
			{
				int taken = Damage(monster.Attack, Defence(me));
				me.Hp = Math.Max(0, me.Hp - taken);
				if (me.Hp == 0)
				{
					Kill(room, me, null, DEAD_MONSTER, monsterClass);
				}
				fights.Add(FightInfo(FightUnit(null, monsterClass, monster.Hp, monster.MaxHp), FightUnit(me, 0, me.Hp, me.MaxHp), taken, me.Hp == 0));
			}
			else
			{
				monster.Dead = true;
				me.MonsterKills++;
				GainExp(me, 10);
				me.Found.AddRange(monster.Drops);
			}
			JObject rst = MonsterResult(room, me, monster);
			rst["fightInfoList"] = fights;
			rst["damage"] = dealt;
			if (monster.Dead)
			{
				rst["items"] = new JArray(monster.Drops.Select(ItemView));
			}
			if (me.Dead)
			{
				rst["deadReasonResult"] = DeadReason(me);
				rst["killerMonsterClass"] = monsterClass;
			}
			CheckEnd(room);
			return rst;
		}

		private void GainExp(Player me, int exp)
		{
			me.Exp += exp;
			int level = me.Level, maxHp = me.MaxHp;
			while (me.Exp >= me.Level * 20)
			{
				me.Exp -= me.Level * 20;
				me.Level++;
				me.MaxHp += 5;
				me.Attack += 1;
			}
			if (me.Level != level && me.Conn != null)
			{
				me.Conn.Push("characterAbilityUpdated", new JObject { ["setCharacterAbility"] = AbilityView(me), ["setCharacterStatUpdate"] = new JObject { ["hea"] = 0, ["mht"] = me.MaxHp - maxHp, ["sta"] = 0, ["msm"] = 0 }, ["stack"] = 0 });
			}
		}

		private ItemState Own(Player me, long code)
		{
			ItemState item = me.Inventory.FirstOrDefault(i => i.Code == code) ?? me.Equipment.Values.FirstOrDefault(i => i.Code == code);
			if (item == null)
			{
				throw Fail(BattleActionErrorType.NO_ITEM_EXISTS);
			}
			return item;
		}

		private void AddToInventory(Player me, ItemState item)
		{
			ItemState stack = me.Inventory.FirstOrDefault(i => i.ItemCode == item.ItemCode && i.Count + item.Count <= data.ItemStack(i.ItemCode));
			if (stack != null)
			{
				stack.Count += item.Count;
				return;
			}
			int max = (int?)data.Server["inventorySize"] ?? 10;
			if (me.Inventory.Count >= max)
			{
				throw Fail(BattleActionErrorType.INVENTORY_IS_FULL);
			}
			me.Inventory.Add(item);
		}

		private JToken TakeStartEquip(Room room, Player me, int weaponType)
		{
			if (me.TookStartEquip)
			{
				throw Fail(BattleActionErrorType.ALREADY_GOT_START_ITEM);
			}
			me.TookStartEquip = true;
			int code = data.StartWeapon(weaponType != 0 ? weaponType : me.StartWeapon);
			if (code != 0)
			{
				me.Equipment[data.ItemSlot(code)] = new ItemState { Code = room.NextItemCode++, ItemCode = code };
			}
			return ActionView(room, me);
		}

		private JToken TakeFound(Room room, Player me, long code)
		{
			ItemState item = me.Found.FirstOrDefault(i => i.Code == code);
			if (item == null)
			{
				throw Fail(BattleActionErrorType.NO_REMEMBER_ITEM);
			}
			AddToInventory(me, item);
			me.Found.Remove(item);
			return ActionView(room, me);
		}

		private JToken DumpFound(Room room, Player me, long code)
		{
			ItemState item = me.Found.FirstOrDefault(i => i.Code == code);
			if (item == null)
			{
				throw Fail(BattleActionErrorType.NO_REMEMBER_ITEM);
			}
			me.Found.Remove(item);
			room.FieldItems[me.Field].Add(item);
			return ActionView(room, me);
		}

		private JToken FreeFound(Room room, Player me, int itemCode)
		{
			ItemState item = me.Found.FirstOrDefault(i => i.ItemCode == itemCode);
			if (item == null)
			{
				throw Fail(BattleActionErrorType.NO_REMEMBER_ITEM);
			}
			me.Found.Remove(item);
			room.FieldItems[me.Field].Add(item);
			return ActionView(room, me);
		}

		private JToken UseItem(Room room, Player me, long code)
		{
			ItemState item = Own(me, code);
			int heal = data.ItemHeal(item.ItemCode);
			int stamina = data.ItemStamina(item.ItemCode);
			int hpBefore = me.Hp, spBefore = me.Stamina;
			int? hack = null;
			if (item.ItemCode == NETWORK_PC)
			{
				hack = Micros.Now() < room.HackedMicros + HackCoolMicros() ? HACK_COOL_TIME : HACK_SUCCESS;
				if (hack == HACK_SUCCESS)
				{
					room.HackedMicros = Micros.Now();
					room.Hacker = me;
				}
			}
			else if (heal > 0 || stamina > 0)
			{
				if (heal > 0 && me.Hp >= me.MaxHp)
				{
					throw Fail(BattleActionErrorType.ALREADY_MAX_HEALTH);
				}
				if (stamina > 0 && me.Stamina >= me.MaxStamina)
				{
					throw Fail(BattleActionErrorType.ALREADY_MAX_STAMINA);
				}
				me.Hp = Math.Min(me.MaxHp, me.Hp + heal);
				me.Stamina = Math.Min(me.MaxStamina, me.Stamina + stamina);
				item.Count--;
				if (item.Count <= 0)
				{
					me.Inventory.Remove(item);
				}
			}
			else if (data.ItemType(item.ItemCode) == TRAP)
			{
				if (room.Traps.ContainsKey(me.Field) || !data.FieldCodes().Contains(me.Field))
				{
					throw Fail(BattleActionErrorType.NOT_ALLOWED_FIELD_TYPE);
				}
				Remove(me, item);
				room.Traps[me.Field] = new TrapState { Item = item, Installer = me };
			}
			else
			{
				int slot = data.ItemSlot(item.ItemCode);
				if (slot < 0)
				{
					throw Fail(BattleActionErrorType.INCORRERT_WEAPON_TYPE);
				}
				me.Inventory.Remove(item);
				if (me.Equipment.TryGetValue(slot, out ItemState old))
				{
					me.Inventory.Add(old);
				}
				me.Equipment[slot] = item;
			}
			JObject rst = ActionView(room, me);
			rst["increaseHealth"] = me.Hp - hpBefore;
			rst["increaseStamina"] = me.Stamina - spBefore;
			rst["hackCoolTime"] = Math.Max(0, (room.HackedMicros + HackCoolMicros() - Micros.Now()) / Micros.Second);
			rst["hackResult"] = hack;
			rst["item"] = item.ItemCode;
			rst["trap"] = room.Traps.TryGetValue(me.Field, out TrapState trap) && trap.Item == item ? TrapView(trap) : null;
			return Observe(room, me, "useItem", rst);
		}

		private JToken UnEquip(Room room, Player me, long code)
		{
			KeyValuePair<int, ItemState> slot = me.Equipment.FirstOrDefault(e => e.Value.Code == code);
			if (slot.Value == null)
			{
				throw Fail(BattleActionErrorType.NO_ITEM_EXISTS);
			}
			AddToInventory(me, slot.Value);
			me.Equipment.Remove(slot.Key);
			return ActionView(room, me);
		}

		private void Remove(Player me, ItemState item)
		{
			me.Inventory.Remove(item);
			foreach (int slot in me.Equipment.Where(e => e.Value == item).Select(e => e.Key).ToList())
			{
				me.Equipment.Remove(slot);
			}
		}

		private JToken Drop(Room room, Player me, long code)
		{
			ItemState item = Own(me, code);
			Remove(me, item);
			room.FieldItems[me.Field].Add(item);
			return ActionView(room, me);
		}

		private ItemState OwnByItemCode(Player me, int itemCode)
		{
			return me.Inventory.FirstOrDefault(i => i.ItemCode == itemCode) ?? me.Equipment.Values.FirstOrDefault(i => i.ItemCode == itemCode);
		}

		private JToken Craft(Room room, Player me, int material1, int material2, int target)
		{
			Func<int, ItemState> own = code => OwnByItemCode(me, code) ?? me.Found.FirstOrDefault(i => i.ItemCode == code);
			ItemState a = own(material1);
			ItemState b = material1 == material2 ? me.Inventory.FirstOrDefault(i => i.ItemCode == material2 && (i != a || i.Count >= 2)) : own(material2);
			if (a == null || b == null)
			{
				throw Fail(BattleActionErrorType.LACK_OF_QUANTITY);
			}
			int result = data.Recipe(material1, material2);
			if (result == 0 || (target != 0 && target != result))
			{
				throw Fail(BattleActionErrorType.UNABLE_TO_MIX);
			}
			foreach (ItemState used in a == b ? new[] { a, a } : new[] { a, b })
			{
				used.Count--;
				if (used.Count <= 0)
				{
					Remove(me, used);
					me.Found.Remove(used);
				}
			}
			ItemState made = new ItemState { Code = room.NextItemCode++, ItemCode = result };
			int max = (int?)data.Server["inventorySize"] ?? 10;
			if (me.Inventory.Count >= max)
			{
				me.Found.Add(made);
			}
			else
			{
				me.Inventory.Add(made);
			}
			GainExp(me, 5);
			me.Crafted++;
			JObject rst = ActionView(room, me);
			rst["itemList"] = new JArray(ItemView(made));
			return rst;
		}

		private const double REST_PER_SECOND = 2;
		private const int BANDAGE = 2;
		private const int HP_CURE = 3;
		private const int ST_CURE = 4;

		private JToken StartRest(Room room, Player me, int type)
		{
			if (me.RestSinceMicros != 0)
			{
				throw Fail(BattleActionErrorType.ALREADY_RESTING);
			}
			if (type == BANDAGE)
			{
				throw Fail(BattleActionErrorType.NOT_WOUNDED);
			}
			if (type == HP_CURE && me.Hp >= me.MaxHp)
			{
				throw Fail(BattleActionErrorType.ALREADY_MAX_HEALTH);
			}
			if (type == ST_CURE && me.Stamina >= me.MaxStamina)
			{
				throw Fail(BattleActionErrorType.ALREADY_MAX_STAMINA);
			}
			me.RestSinceMicros = Micros.Now();
			me.RestType = type;
			double need = Math.Max(me.MaxHp - me.Hp, me.MaxStamina - me.Stamina) / REST_PER_SECOND;
			return new JObject { ["incrPerTime"] = REST_PER_SECOND, ["needTime"] = need };
		}

		private void ApplyRest(Player me)
		{
			if (me.RestSinceMicros == 0)
			{
				return;
			}
			long seconds = (Micros.Now() - me.RestSinceMicros) / Micros.Second;
			int gained = (int)(seconds * REST_PER_SECOND);
			if (gained > 0)
			{
				me.Hp = Math.Min(me.MaxHp, me.Hp + gained);
				me.Stamina = Math.Min(me.MaxStamina, me.Stamina + gained);
				me.RestSinceMicros += seconds * Micros.Second;
			}
		}

		private JToken RestInfo(Room room, Player me)
		{
			ApplyRest(me);
			double cure = Math.Max(me.MaxHp - me.Hp, me.MaxStamina - me.Stamina) / REST_PER_SECOND;
			return new JObject { ["healthTic"] = REST_PER_SECOND, ["staminaTic"] = REST_PER_SECOND, ["cureTime"] = cure, ["restType"] = me.RestType, ["targetName"] = me.Nickname };
		}

		private JToken EndRest(Room room, Player me)
		{
			ApplyRest(me);
			me.RestSinceMicros = 0;
			return ActionView(room, me);
		}

		private JToken TakeCorpse(Room room, Player me, long code)
		{
			ItemState item = me.Looting == null ? null : me.Looting.Items.FirstOrDefault(i => i.Code == code);
			if (item == null)
			{
				throw Fail(BattleActionErrorType.NO_DEAD_ENEMY_EXISTS);
			}
			AddToInventory(me, item);
			me.Looting.Items.Remove(item);
			return ActionView(room, me);
		}

		private JToken Locations(Room room, Player me)
		{
			List<Player> alive = room.Players.Where(p => !p.Dead && !p.Observer && p != me).ToList();
			return new JObject
			{
				["publicLocation"] = new JArray(),
				["fieldTypeAndCharacterCount"] = new JObject(alive.GroupBy(p => p.Field).Select(g => new JProperty(g.Key.ToString(), g.Count()))),
				["installedRobots"] = new JObject(),
				["corpseLocation"] = new JObject(),
				["monsterLocation"] = MonsterCounts(room),
				["enemyInformations"] = new JArray(alive.Where(p => me.Met.Contains(p.Nickname)).Select(p => EnemyView(p, me))),
				["fieldTypeAndTimeTrailStatus"] = new JObject(),
			};
		}

		private const int CLAIRVOYANCE = 100006;

		private JToken PotentialDeactivate(Room room, Player me)
		{
			if (SkillDuration(me, PotentialSkill(me)) <= 0)
			{
				throw Fail(BattleActionErrorType.NO_SPECIALTY_EXISTS);
			}
			SkillUntil(me).Remove(PotentialSkill(me));
			return ActionView(room, me);
		}

		private void TakeSkill(Player me, int skillId, params int[] activateTypes)
		{
			JObject skill = data.Skill(skillId);
			if (skill == null || !PlayerSkills(me).Contains(skillId) || !activateTypes.Contains((int?)skill["sat"] ?? 0))
			{
				throw Fail(BattleActionErrorType.NOT_ALLOWED_SKILL);
			}
			if (SkillCooltime(me, skillId) > 0)
			{
				throw Fail(BattleActionErrorType.UNDER_COOLDOWN);
			}
			SkillReady(me)[skillId] = Micros.Now() + ((int?)skill["clt"] ?? 0) * Micros.Second;
			SkillUntil(me)[skillId] = Micros.Now() + ((int?)skill["dur"] ?? 0) * Micros.Second;
		}

		private JToken UseFieldSkill(Room room, Player me, int skillId)
		{
			TakeSkill(me, skillId, SKILL_FIELD, SKILL_POTENTIAL);
			JObject rst = ActionView(room, me);
			rst["fieldSkillResult"] = true;
			rst["skillStatus"] = SkillStatusView(me, skillId);
			if (skillId == CLAIRVOYANCE)
			{
				rst["monsterLocation"] = MonsterCounts(room);
			}
			foreach (Player o in room.Players.Where(p => p.Observer && !p.Left && p.Conn != null))
			{
				o.Conn.Push("observerUseFieldSkill", rst);
			}
			return rst;
		}

		private JToken FinishSkill(Room room, Player me, int skillId)
		{
			if (!PlayerSkills(me).Contains(skillId))
			{
				throw Fail(BattleActionErrorType.NO_SPECIALTY_EXISTS);
			}
			JObject skill = data.Skill(skillId);
			if (skill != null && SkillUntil(me).TryGetValue(skillId, out long until) && until - Micros.Now() <= ((int?)skill["dur"] ?? 0) * Micros.Second / 10)
			{
				SkillUntil(me).Remove(skillId);
				int found = (int?)skill["fit"] ?? 0;
				if (found != 0)
				{
					ItemState item = new ItemState { Code = room.NextItemCode++, ItemCode = found };
					if (me.Inventory.Count >= ((int?)data.Server["inventorySize"] ?? 10) && !me.Inventory.Any(i => i.ItemCode == found && i.Count < data.ItemStack(found)))
					{
						me.Found.Add(item);
					}
					else
					{
						AddToInventory(me, item);
					}
				}
			}
			return new JObject { ["me"] = FieldCharacterView(room, me), ["skillStatus"] = SkillStatusView(me, skillId) };
		}

		private const int SYSTEM_KEY = 53004;
		private const int DEAD_HACKING = 6;

		private const int NETWORK_PC = 53009;
		private const int HACK_SUCCESS = 1;
		private const int HACK_COOL_TIME = 5;

		private long HackCoolMicros()
		{
			return (long)(((double?)data.Server["hackCoolSeconds"] ?? 120) * Micros.Second);
		}

		private long RestrictMicros()
		{
			return (long)(((double?)data.Server["restrictSeconds"] ?? 120) * Micros.Second);
		}

		private JToken UnlockMap(Room room, Player me)
		{
			if (room.Hacker != me)
			{
				throw Fail(BattleActionErrorType.ALREADY_HACKED);
			}
			room.Hacker = null;
			room.Restricted.Clear();
			room.WillRestrict.Clear();
			room.NextRestrictMicros = Micros.Now() + RestrictMicros();
			foreach (Player p in room.Players.Where(x => x != me && !x.IsAi && !x.Left && x.Conn != null))
			{
				p.Conn.Push("hacked", RestrictInfo(room, p));
			}
			return new JObject();
		}

		private JToken EnterPassCode(Room room, Player me)
		{
			if (me.Field != LABORATORY)
			{
				throw Fail(BattleActionErrorType.ONLY_AVAILABLE_IN_LABORATORY);
			}
			ItemState key = me.Inventory.FirstOrDefault(i => i.ItemCode == SYSTEM_KEY);
			if (key == null)
			{
				throw Fail(BattleActionErrorType.NO_PASSCODE_EXISTS);
			}
			Remove(me, key);
			foreach (Player p in room.Players.Where(x => x != me && !x.Dead && !x.Observer && !x.Left).ToList())
			{
				Kill(room, p, null, DEAD_HACKING);
			}
			CheckEnd(room);
			return new JObject();
		}

		private JToken Revive(Room room, Player me)
		{
			if (room.PlayMode != PlayMode.SCENARIO)
			{
				throw Fail(BattleActionErrorType.NO_ADMIN);
			}
			me.Dead = false;
			me.Hp = me.MaxHp;
			me.Stamina = me.MaxStamina;
			return new JObject
			{
				["me"] = FieldCharacterView(room, me),
				["fieldType"] = me.Field,
				["restrictedFieldTypes"] = new JArray(room.Restricted),
				["willRestrictFieldTypes"] = new JArray(room.WillRestrict),
				["remainRestrictionCounts"] = new JObject(),
				["fieldRestrictRemainSec"] = RemainSeconds(room),
				["isNight"] = room.RestrictStep % 2 == 1,
				["restrictionFieldStep"] = room.RestrictStep,
			};
		}

		private JToken Chat(Room room, Player me, JObject prm)
		{
			JObject chat = new JObject
			{
				["message"] = Str(prm, "msg") ?? "",
				["userNick"] = me.Nickname,
				["chatType"] = Int(prm, "chatType"),
				["chatSubType"] = Int(prm, "chatSubType"),
			};
			foreach (Player p in room.Players.Where(x => x != me && !x.IsAi && !x.Left && x.Conn != null && !x.Muted.Contains(me.Nickname)))
			{
				p.Conn.Push("userChat", chat);
			}
			return new JObject();
		}

		private void AiTurn(Room room, Player ai)
		{
			ai.RestSinceMicros = 0;
			if (ai.Stamina < ATTACK_STAMINA)
			{
				ai.Stamina = Math.Min(ai.MaxStamina, ai.Stamina + 20);
				return;
			}
			Player enemy = room.Players.FirstOrDefault(p => p != ai && !p.Dead && !p.Observer && p.Field == ai.Field);
			List<int> open = data.FieldCodes().Where(f => !room.Restricted.Contains(f) && !room.WillRestrict.Contains(f) && f != ai.Field).ToList();
			if ((room.WillRestrict.Contains(ai.Field) || !data.FieldCodes().Contains(ai.Field) || random.Next(100) < 15) && open.Count > 0)
			{
				Move(room, ai, open[random.Next(open.Count)]);
			}
			else if (enemy != null && random.Next(100) < 40)
			{
				AttackPlayer(room, ai, enemy.Nickname);
			}
			else
			{
				Search(room, ai, 0);
				foreach (ItemState item in ai.Found.ToList())
				{
					int slot = data.ItemSlot(item.ItemCode);
					if (slot >= 0 && !ai.Equipment.ContainsKey(slot))
					{
						ai.Found.Remove(item);
						ai.Equipment[slot] = item;
					}
					else if (ai.Inventory.Count < ((int?)data.Server["inventorySize"] ?? 10))
					{
						ai.Found.Remove(item);
						ai.Inventory.Add(item);
					}
				}
				ai.Looting = null;
			}
		}
	}
}
