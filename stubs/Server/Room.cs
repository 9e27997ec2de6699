// The game server's stand-in: a battle room and the characters in it, as kept in memory.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class ItemState
	{
		public long Code;
		public int ItemCode;
		public int Count = 1;
		public float OffenceAdd;
		public bool AlmostBroken;
	}

	public class CorpseState
	{
		public string Nickname;
		public int SkinType;
		public string Killer;
		public int KillerMonster;
		public List<ItemState> Items = new List<ItemState>();
	}

	public class TrapState
	{
		public ItemState Item;
		public Player Installer;
	}

	public class MonsterState
	{
		public int MonsterClass;
		public int Hp;
		public int MaxHp;
		public int Attack;
		public bool Dead;
		public List<ItemState> Drops = new List<ItemState>();
	}

	public class Player
	{
		public long UserNum;
		public string Nickname;
		public string Watchword;
		public string Lastword;
		public int League = 1;
		public string SeatKey;
		public Connection Conn;
		public bool IsAi;
		public bool Observer;
		public bool Ready;
		public bool Left;
		public int CharacterClass;
		public int SkinType;
		public long CharacterNum;
		public int Grade = 1;
		public int Field;
		public int Hp = 100;
		public int MaxHp = 100;
		public int Stamina = 100;
		public int MaxStamina = 100;
		public int Level = 1;
		public int Exp;
		public int Attack = 10;
		public int Defence = 2;
		public int Stance = 1;
		public int StartWeapon;
		public bool TookStartEquip;
		public int Kills;
		public int MonsterKills;
		public int Crafted;
		public int Rank;
		public bool Dead;
		public long DeadMicros;
		public string KilledBy;
		public long RestSinceMicros;
		public int RestType;
		public string Target;
		public string SkillTarget;
		public CorpseState Looting;
		public HashSet<string> Met = new HashSet<string>();
		public string KilledByMonster;
		public int KilledByMonsterClass;
		public int KilledByItem;
		public int DeadReason;
		public List<ItemState> Inventory = new List<ItemState>();
		public Dictionary<int, ItemState> Equipment = new Dictionary<int, ItemState>();
		public List<ItemState> Found = new List<ItemState>();
		public List<string> Muted = new List<string>();
		public int SearchCount;
		public long NextAiMicros;
		public Dictionary<int, float> Familiarity = new Dictionary<int, float>();
		public JArray UseGoods = new JArray();
		public List<string> Boosters = new List<string>();
	}

	public class Room
	{
		public string Key;
		public int PlayMode;
		public int Difficulty;
		public int Size = 10;
		public int TaskNum;
		public long HostUserNum;
		public bool Reserved;
		public bool Started;
		public bool Begun;
		public bool Ended;
		public long StartMicros;
		public long NextRestrictMicros;
		public long NextStaminaMicros;
		public int RestrictStep;
		public long NextItemCode = 1;
		public List<Player> Players = new List<Player>();
		public List<int> Restricted = new List<int>();
		public List<int> WillRestrict = new List<int>();
		public Dictionary<int, List<ItemState>> FieldItems = new Dictionary<int, List<ItemState>>();
		public Dictionary<int, List<MonsterState>> Monsters = new Dictionary<int, List<MonsterState>>();
		public Dictionary<int, List<CorpseState>> Corpses = new Dictionary<int, List<CorpseState>>();
		public Dictionary<int, TrapState> Traps = new Dictionary<int, TrapState>();
		public int SupplyField;
		public ItemState Supply;
		public long HackedMicros;
		public Player Hacker;
	}
}
