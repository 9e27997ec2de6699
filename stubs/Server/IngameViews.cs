// The game server's stand-in: the in-game replies and pushes in the JSON shapes the client's in-game model classes read.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Ingame
	{
		private const int DEAD_TRAP = 2;
		private const int DEAD_DAMAGE = 3;
		private const int DEAD_RESTRICTED_FIELD = 4;
		private const int DEAD_GIVE_UP = 8;
		private const int DEAD_MONSTER = 11;
		private const int FIGHT_DEAD = 1;
		private const int FIGHT_DAMAGED = 2;
		private const int FIGHT_COMBAT = 2;

		private const int SKILL_FIELD = 2;
		private const int SKILL_COMBAT = 3;
		private const int SKILL_POTENTIAL = 4;
		private readonly Dictionary<Player, Dictionary<int, long>> skillReady = new Dictionary<Player, Dictionary<int, long>>();

		private Dictionary<int, long> SkillReady(Player p)
		{
			if (!skillReady.TryGetValue(p, out Dictionary<int, long> ready))
			{
				skillReady[p] = ready = new Dictionary<int, long>();
			}
			return ready;
		}

		private readonly Dictionary<Player, Dictionary<int, long>> skillUntil = new Dictionary<Player, Dictionary<int, long>>();

		private Dictionary<int, long> SkillUntil(Player p)
		{
			if (!skillUntil.TryGetValue(p, out Dictionary<int, long> until))
			{
				skillUntil[p] = until = new Dictionary<int, long>();
			}
			return until;
		}

		private double SkillDuration(Player p, int skillId)
		{
			return SkillUntil(p).TryGetValue(skillId, out long at) ? Math.Max(0, (at - Micros.Now()) / (double)Micros.Second) : 0;
		}

		private int PotentialSkill(Player p)
		{
			UserState u = p.IsAi ? null : store.FindUser(p.UserNum);
			return u == null ? 0 : u.activatedPotentialSkillId;
		}

		private int[] PlayerSkills(Player p)
		{
			int potential = PotentialSkill(p);
			return potential == 0 ? data.CharacterSkills(p.CharacterClass) : data.CharacterSkills(p.CharacterClass).Append(potential).ToArray();
		}

		private double SkillCooltime(Player p, int skillId)
		{
			return SkillReady(p).TryGetValue(skillId, out long at) ? Math.Max(0, (at - Micros.Now()) / (double)Micros.Second) : 0;
		}

		private JObject SkillStatusView(Player p, int skillId)
		{
			JObject skill = data.Skill(skillId);
			return new JObject { ["ski"] = skillId, ["isa"] = SkillDuration(p, skillId) > 0, ["stc"] = 0, ["stm"] = 0, ["lta"] = p.SkillTarget, ["rdu"] = SkillDuration(p, skillId), ["idr"] = skill == null ? 0 : (int?)skill["dur"] ?? 0, ["rco"] = SkillCooltime(p, skillId), ["ict"] = skill == null ? 0 : (int?)skill["clt"] ?? 0 };
		}

		private JObject MonsterCounts(Room room)
		{
			return new JObject(room.Monsters.Where(m => m.Value.Any(x => !x.Dead)).Select(m => new JProperty(m.Key.ToString(), m.Value.Count(x => !x.Dead))));
		}

		private JObject ItemView(ItemState item)
		{
			return new JObject { ["fic"] = item.Code.ToString(), ["itm"] = item.ItemCode, ["qty"] = item.Count, ["lqt"] = 0, ["ofa"] = item.OffenceAdd, ["dfa"] = 0, ["usl"] = false, ["wab"] = item.AlmostBroken, ["ati"] = new JArray() };
		}

		private JObject EquipmentsView(Player p)
		{
			return new JObject { ["itc"] = p.Equipment.Count, ["eqp"] = new JObject(p.Equipment.Select(e => new JProperty(data.ItemType(e.Value.ItemCode).ToString(), ItemView(e.Value)))) };
		}

		private JObject InventoryView(Player p)
		{
			return new JObject { ["cpc"] = (int?)data.Server["inventorySize"] ?? 10, ["fos"] = new JArray(p.Inventory.Select(ItemView)) };
		}

		private int WeaponTypeOf(Player p)
		{
			return p.Equipment.TryGetValue(0, out ItemState w) ? data.ItemWeaponType(w.ItemCode) : 3;
		}

		private int Offence(Player p)
		{
			return (int)Math.Round((p.Attack + WeaponAttack(p)) * data.StanceRate(p.Stance, "ofr"));
		}

		private int Defence(Player p)
		{
			return (int)Math.Round((p.Defence + ArmorDefence(p)) * data.StanceRate(p.Stance, "dfr"));
		}

		private static int HealthStatus(int hp, int max)
		{
			double r = max <= 0 ? 0 : (double)hp / max;
			return r >= 0.8 ? 1 : r >= 0.6 ? 2 : r >= 0.4 ? 3 : r >= 0.2 ? 4 : 5;
		}

		private JObject EnemyView(Player p, Player viewer = null)
		{
			return new JObject
			{
				["lea"] = Micros.Now(),
				["lef"] = p.Field,
				["ast"] = p.SkinType,
				["unn"] = p.Nickname,
				["wtp"] = new JArray(),
				["lwd"] = p.Lastword,
				["wwd"] = p.Watchword,
				["eqp"] = EquipmentsView(p),
				["ckc"] = p.Kills,
				["ded"] = p.Dead,
				["lvl"] = p.Level,
				["ees"] = 0,
				["sil"] = viewer != null && viewer.Muted.Contains(p.Nickname),
				["ptc"] = 0,
				["hea"] = p.Hp,
				["sht"] = p.Hp,
				["mha"] = p.MaxHp,
				["wpt"] = WeaponTypeOf(p),
				["wfm"] = 0,
				["ai"] = p.IsAi,
				["l2d"] = false,
			};
		}

		private JObject AbilityView(Player p)
		{
			return new JObject
			{
				["lvl"] = p.Level,
				["exp"] = p.Exp,
				["hp"] = p.Hp,
				["mhp"] = p.MaxHp,
				["ihp"] = p.MaxHp,
				["sp"] = p.Stamina,
				["msp"] = p.MaxStamina,
				["atk"] = Offence(p),
				["dfn"] = Defence(p),
				["dead"] = p.Dead,
				["iau"] = false,
				["fam"] = new JArray(data.Rows("battle", "masteryRank").Select(m => (int)m["wpt"]).Distinct().Select(t => FamiliarityView(t, p.Familiarity.TryGetValue(t, out float f) ? f : 0))),
			};
		}

		private JObject FamiliarityView(int weaponType, float familiarity)
		{
			return new JObject { ["wtp"] = weaponType, ["bfy"] = familiarity, ["afy"] = 0, ["mrk"] = data.MasteryGrade(weaponType, familiarity) };
		}

		private JObject FieldCharacterView(Room room, Player p)
		{
			return new JObject
			{
				["unn"] = p.Nickname,
				["uww"] = p.Watchword,
				["ulw"] = p.Lastword,
				["cc"] = p.CharacterClass,
				["cg"] = p.Grade,
				["ast"] = p.SkinType,
				["l2d"] = false,
				["psi"] = PotentialSkill(p),
				["eex"] = 0,
				["cab"] = AbilityView(p),
				["chs"] = HealthStatus(p.Hp, p.MaxHp),
				["cst"] = p.Stance,
				["cs"] = p.Dead ? 3 : 1,
				["ckc"] = p.Kills,
				["mkc"] = p.MonsterKills,
				["lfn"] = p.Target,
				["atk"] = Offence(p),
				["dfn"] = Defence(p),
				["eqp"] = EquipmentsView(p),
				["inv"] = InventoryView(p),
				["wnd"] = new JArray(),
				["ssl"] = new JArray(PlayerSkills(p).Select(id => SkillStatusView(p, id))),
				["mfi"] = new JArray(p.Found.Select(ItemView)),
				["eif"] = new JObject(room.Players.Where(x => x != p && !x.Observer).Select(x => new JProperty(x.Nickname, EnemyView(x, p)))),
				["wvg"] = new JArray(p.Familiarity.Select(f => FamiliarityView(f.Key, f.Value))),
				["prp"] = new JArray(),
			};
		}

		private JObject ActionView(Room room, Player me)
		{
			return new JObject
			{
				["receiveTime"] = 0,
				["me"] = FieldCharacterView(room, me),
				["exp"] = me.Exp,
				["clue"] = false,
				["restrictRemainSec"] = RemainSeconds(room),
				["shiftFieldCoolTime"] = 0,
				["memoryFieldItem"] = new JArray(me.Found.Select(ItemView)),
				["memoryFieldItemCount"] = me.Found.Count,
				["activatedSkillId"] = 0,
				["damage"] = 0,
				["enemyUserNum"] = 0,
				["enemySkinType"] = 0,
				["healthStatus"] = HealthStatus(me.Hp, me.MaxHp),
				["monsterHealthStatus"] = 0,
				["inventory"] = InventoryView(me),
				["equipments"] = EquipmentsView(me),
				["exhaust"] = false,
				["exhaustDamage"] = 0,
				["monsterRandomDropCount"] = 0,
				["monsterHealth"] = 0,
				["monsterMaxHealth"] = 0,
				["monsterSignedHealth"] = 0,
			};
		}

		private JObject FightUnit(Player p, int monsterClass, int hp, int maxHp)
		{
			ItemState weapon = null;
			if (p != null)
			{
				p.Equipment.TryGetValue(0, out weapon);
			}
			return new JObject
			{
				["nn"] = p == null ? null : p.Nickname,
				["cst"] = p == null ? 0 : p.SkinType,
				["mon"] = monsterClass,
				["csl"] = new JArray(),
				["hsl"] = new JArray(),
				["fae"] = new JArray(),
				["itm"] = weapon == null ? 0 : weapon.ItemCode,
				["wpt"] = p == null ? 0 : WeaponTypeOf(p),
				["cht"] = HealthStatus(hp, maxHp),
				["drr"] = p != null && hp == 0 ? DeadReason(p) : null,
			};
		}

		private JObject FightInfo(JObject attacker, JObject defender, int damage, bool defenderDead)
		{
			return new JObject { ["aif"] = attacker, ["dif"] = defender, ["fat"] = 1, ["frt"] = defenderDead ? FIGHT_DEAD : FIGHT_DAMAGED, ["tdm"] = damage, ["tsdm"] = 0 };
		}

		private JObject CharacterStatusView(Player p)
		{
			return new JObject
			{
				["unn"] = p.Nickname,
				["ast"] = p.SkinType,
				["rnk"] = p.Rank,
				["srk"] = p.Rank,
				["tdc"] = 0,
				["tdm"] = 0,
				["ckc"] = p.Kills,
				["mkc"] = p.MonsterKills,
				["knk"] = p.KilledBy,
				["kmc"] = p.KilledByMonsterClass,
				["drr"] = p.Dead ? DeadReason(p) : null,
				["lvl"] = 0,
				["bfw"] = WeaponTypeOf(p),
				["bft"] = 0,
				["sop"] = 0,
				["atk"] = Offence(p),
				["dfn"] = Defence(p),
				["eqp"] = EquipmentsView(p),
				["l2d"] = false,
			};
		}

		private JObject DeadReason(Player p)
		{
			return new JObject { ["drt"] = p.DeadReason, ["kwi"] = p.KilledByItem, ["knn"] = p.KilledBy, ["klm"] = p.KilledByMonsterClass, ["dsi"] = 0 };
		}

		private JObject MyInfo(Room room, Player me)
		{
			JObject o = new JObject();
			o["fc"] = FieldCharacterView(room, me);
			o["ft"] = me.Field;
			o["ngt"] = room.RestrictStep % 2 == 1;
			o["obs"] = me.Observer;
			o["mod"] = room.PlayMode;
			o["mis"] = (int?)data.Server["inventorySize"] ?? 10;
			o["avl"] = (int)Math.Round(room.Players.Where(p => !p.Observer).Select(p => (double)p.League).DefaultIfEmpty(1).Average());
			o["rfs"] = room.RestrictStep;
			o["rft"] = new JArray(room.Restricted);
			o["wrf"] = new JArray(room.WillRestrict);
			o["rrc"] = new JObject();
			o["fss"] = new JArray();
			o["ste"] = new JArray();
			o["ali"] = new JArray(room.Players.Where(p => p != me && !p.Observer).Select(p => EnemyView(p, me)));
			o["obi"] = me.Observer ? new JArray(room.Players.Where(p => !p.Observer).Select(p => new JObject
			{
				["fieldCharacter"] = FieldCharacterView(room, p),
				["currentFieldType"] = p.Field,
				["playerStatus"] = p.Dead ? 3 : 1,
				["skillEffects"] = new JArray(),
				["fieldStatusSet"] = new JArray(),
			})) : new JArray();
			o["frs"] = RemainSeconds(room);
			return o;
		}

		private JObject Observe(Room room, Player actor, string actionId, JObject result)
		{
			foreach (Player o in room.Players.Where(p => p.Observer && !p.Left && p.Conn != null))
			{
				JObject push = (JObject)result.DeepClone();
				push["actionID"] = actionId;
				push["shiftFieldType"] = actor.Field;
				push["searchResultType"] = result["searchResultType"] ?? 0;
				push["item"] = result["item"] ?? 0;
				o.Conn.Push("observerAction", push);
			}
			return result;
		}

		private JObject DeathView(Room room, Player dead, Player killer, bool own)
		{
			return new JObject
			{
				["leftUserCount"] = room.Players.Count(p => !p.Dead && !p.Observer && !p.Left),
				["deadReasonResult"] = own ? DeadReason(dead) : null,
				["deathInformations"] = new JArray(new JObject { ["drr"] = DeadReason(dead), ["nnm"] = dead.Nickname, ["knn"] = dead.KilledBy, ["mcs"] = dead.KilledByMonsterClass, ["cst"] = dead.SkinType }),
			};
		}
	}

	public partial class GameData
	{
		public JObject Skill(int id)
		{
			return Rows("skill", "skillData").FirstOrDefault(s => (int)s["id"] == id);
		}

		public int[] CharacterSkills(int characterClass)
		{
			JObject row = Rows("character", "characterClass").FirstOrDefault(c => (int)c["cn"] == characterClass);
			return row == null || !(row["skl"] is JArray skills) ? new int[0] : skills.Select(x => (int)x).ToArray();
		}

		public int[] FieldCodes()
		{
			return Rows("field", "field").Where(f => f["sta"] == null).Select(f => (int)f["cod"]).ToArray();
		}

		public int[] FieldItemCodes(int field)
		{
			JObject row = Rows("field", "field").FirstOrDefault(f => (int)f["cod"] == field);
			if (row == null || !(row["fxi"] is JObject items))
			{
				return new int[0];
			}
			return items.Properties().SelectMany(p => Enumerable.Repeat(int.Parse(p.Name), (int)p.Value)).ToArray();
		}

		public JObject[] FieldMonsters(int field)
		{
			return Rows("monster", "monster").Where(m => m["aft"] is JArray a && a.Any(x => (int)x == field)).SelectMany(m => Enumerable.Repeat(m, Math.Max(1, (int?)m["iic"] ?? 1))).ToArray();
		}

		public JObject MonsterClass(int cls)
		{
			return Rows("monster", "monsterClass").FirstOrDefault(m => (int)m["mc"] == cls);
		}

		private JObject Item(int code)
		{
			return Rows("item", "item").FirstOrDefault(i => (int)i["cod"] == code);
		}

		public int ItemType(int code) { JObject i = Item(code); return i == null ? 0 : (int?)i["ity"] ?? 0; }
		public int ItemWeaponType(int code) { JObject i = Item(code); return i == null ? 0 : (int?)i["wty"] ?? 0; }
		public int ItemAttack(int code) { JObject i = Item(code); return i == null ? 0 : (int)((double?)i["bof"] ?? 0); }
		public int ItemDefence(int code) { JObject i = Item(code); return i == null || ItemSlot(code) <= 0 ? 0 : (int)((double?)i["bdf"] ?? 0); }
		public int ItemHeal(int code) { JObject i = Item(code); return i == null || ItemType(code) != 6 ? 0 : (int)((double?)i["bdf"] ?? 0); }
		public int ItemStamina(int code) { JObject i = Item(code); return i == null || ItemType(code) != 7 ? 0 : (int)((double?)i["bdf"] ?? 0); }
		public int ItemBundle(int code) { JObject i = Item(code); return i == null ? 1 : Math.Max(1, (int?)i["ibq"] ?? 1); }
		public int ItemStack(int code) { JObject i = Item(code); return i == null ? 1 : Math.Max(1, (int?)i["moq"] ?? 1); }

		public int ItemSlot(int code)
		{
			switch (ItemType(code))
			{
				case 8: return 0;
				case 3: return 1;
				case 2: return 2;
				case 1: return 3;
				case 4: return 4;
				case 5: return 5;
			}
			return -1;
		}

		public int Recipe(int a, int b)
		{
			JObject row = Rows("item", "item").FirstOrDefault(i => ((int?)i["mt1"] == a && (int?)i["mt2"] == b) || ((int?)i["mt1"] == b && (int?)i["mt2"] == a));
			return row == null || a == 0 || b == 0 ? 0 : (int)row["cod"];
		}

		public double StanceRate(int stance, string rate)
		{
			JObject row = Rows("battle", "stance").FirstOrDefault(s => (int)s["sst"] == stance);
			return 1 + (row == null ? 0 : (double?)row[rate] ?? 0);
		}

		public int MasteryGrade(int weaponType, float familiarity)
		{
			return Rows("battle", "masteryRank").Where(m => (int)m["wpt"] == weaponType && (float)m["fex"] <= familiarity).Select(m => (int)m["grd"]).DefaultIfEmpty(0).Max();
		}

		public int SupplyBoxItem(string box, Random random)
		{
			int[] types = box == "OFFENSIVE_BOX" ? new[] { 8 } : box == "DEFENSIVE_BOX" ? new[] { 1, 2, 3, 4, 5 } : new[] { 6, 7 };
			List<JObject> rows = Rows("item", "item").Where(i => types.Contains((int?)i["ity"] ?? 0)).ToList();
			return rows.Count == 0 ? 0 : (int)rows[random.Next(rows.Count)]["cod"];
		}

		public int StartWeapon(int weaponType)
		{
			IEnumerable<JObject> starters = Rows("item", "item").Where(i => (int?)i["ity"] == 8 && (int?)i["igr"] == 1 && ((int?)i["mt1"] ?? 0) == 0);
			JObject row = starters.FirstOrDefault(i => (int?)i["wty"] == weaponType) ?? starters.FirstOrDefault();
			return row == null ? 0 : (int)row["cod"];
		}
	}
}
