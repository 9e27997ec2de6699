// The game server's stand-in: look-ups into the data tables (products, characters, skins, quests, leagues, attendance, mini-league).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class GameData
	{
		public IEnumerable<JObject> Rows(string key, string list)
		{
			JToken table;
			if (!Tables.TryGetValue(key, out table) || !(table[list] is JArray))
			{
				return Enumerable.Empty<JObject>();
			}
			return ((JArray)table[list]).OfType<JObject>();
		}

		private static int ToInt(JToken t)
		{
			return t == null || t.Type == JTokenType.Null ? 0 : (int)t;
		}

		public IEnumerable<JObject> QuestRows()
		{
			return Rows("quest", "quest");
		}

		public int QuestId(JObject q) { return ToInt(q["qi"]); }
		public int QuestRenewal(JObject q) { return ToInt(q["rt"]); }
		public int QuestGoal(JObject q) { return Math.Max(1, ToInt(q["gl"])); }
		public int QuestType(JObject q) { return ToInt(q["qt"]); }
		public JObject QuestReward(JObject q) { return q["rwg"] as JObject; }

		public JObject CharacterRow(int cls)
		{
			return Rows("character", "characterClass").FirstOrDefault(c => ToInt(c["cn"]) == cls);
		}

		public JObject CharacterStat(int cls, int grade)
		{
			JObject row = CharacterRow(cls);
			return row == null || !(row["abl"] is JArray a) ? null : a.OfType<JObject>().FirstOrDefault(x => ToInt(x["grd"]) == grade) ?? a.OfType<JObject>().FirstOrDefault();
		}

		public IEnumerable<JObject> SkinRows()
		{
			return Rows("character", "characterSkin");
		}

		public int DefaultSkin(int cls)
		{
			JObject row = CharacterRow(cls);
			return row == null ? cls * 100 + 1 : ToInt(row["dsc"]);
		}

		public int CharacterClassOf(string sub)
		{
			int n;
			return int.TryParse(sub, out n) ? n : 0;
		}

		public int SkinTypeOf(string sub)
		{
			int n;
			return int.TryParse(sub, out n) ? n : 0;
		}

		public int SkinClass(int skin)
		{
			JObject row = SkinRows().FirstOrDefault(s => ToInt(s["csc"]) == skin);
			return row == null ? skin / 100 : ToInt(row["cc"]);
		}

		public int ParentSkin(int skin)
		{
			JObject row = SkinRows().FirstOrDefault(s => ToInt(s["csc"]) == skin);
			return row == null ? 0 : ToInt(row["ps"]);
		}

		public int GradeMaxExp(int grade)
		{
			JObject row = Rows("character", "characterGrade").FirstOrDefault(g => ToInt(g["cod"]) == grade);
			return row == null ? 100 : ToInt(row["mxp"]);
		}

		public int SkillIdOf(string sub)
		{
			JObject row = Rows("product", "potentialSkill").FirstOrDefault(s => (string)s["st"] == sub);
			int n;
			return row != null ? ToInt(row["csp"]) : int.TryParse(sub, out n) ? n : 0;
		}

		public IEnumerable<JObject> Products()
		{
			return Rows("product", "product");
		}

		public JObject Product(string productId)
		{
			return Products().FirstOrDefault(p => (string)p["pid"] == productId);
		}

		public string ProductIdOf(JObject product) { return (string)product["pid"]; }
		public JObject GoodsOf(JObject product) { return (JObject)product["gs"]; }
		public string ConditionOf(JObject product) { return (string)Server["productConditions"]?[(string)product["pid"]] ?? ""; }

		public Price PriceOf(JObject product)
		{
			if (product == null)
			{
				throw new ApiError(ErrorType.NOT_PURCHASABLE_GOODS, "no such product");
			}
			return new Price { Method = ToInt(product["pm"]), Amount = (int)Math.Round((double?)product["pri"] ?? 0) };
		}

		public JObject FindProduct(string goodsType, string sub, int method)
		{
			int type = GoodsType.Number(goodsType);
			return Products().FirstOrDefault(p => p["gs"] is JObject g && Views.GoodsTypeOf(g) == type && Views.SubTypeOf(g) == sub && (method == PurchaseMethod.NONE || ToInt(p["pm"]) == method));
		}

		public Price NicknamePrice()
		{
			JObject product = Products().FirstOrDefault(p => (string)p["pid"] == ((string)Server["nicknameProduct"] ?? ""));
			return product == null ? new Price { Method = PurchaseMethod.NONE } : PriceOf(product);
		}

		public IEnumerable<JObject> PackContents(string sub)
		{
			JToken table;
			JObject pack = Tables.TryGetValue("product", out table) && table["pack"] is JObject packs ? packs[sub] as JObject : null;
			return pack == null || !(pack["goodsList"] is JArray list) ? Enumerable.Empty<JObject>() : list.OfType<JObject>().Select(g => (JObject)g.DeepClone());
		}

		public List<JObject> RoulettePool(string sub)
		{
			JObject roulette = Rows("product", "roulette").FirstOrDefault(r => (string)r["rty"] == sub);
			return roulette == null || !(roulette["pmf"] is JArray pmf) ? new List<JObject>() : pmf.OfType<JObject>().Select(p => (JObject)p.DeepClone()).ToList();
		}

		public double WeightOf(JObject pmfEntry)
		{
			return (double?)pmfEntry["rt"] ?? 1;
		}

		public JObject PmfGoods(JObject pmfEntry)
		{
			return (JObject)pmfEntry["gs"];
		}

		public int DuplicateCredit(JObject rouletteGoods)
		{
			JObject grade = rouletteGoods["rgg"] as JObject;
			return grade == null ? 0 : ToInt(grade["cr"]);
		}

		public JObject Promotion(int promotionId, int promotionType, string productId)
		{
			JObject p = ((JArray)Server["promotions"] ?? new JArray()).OfType<JObject>().FirstOrDefault(x => ToInt(x["pmi"]) == promotionId && ToInt(x["pmt"]) == promotionType && (string)x["pid"] == productId);
			return p == null ? null : (JObject)p.DeepClone();
		}

		public int SalePrice(JObject promotion, int price)
		{
			return price * (100 - ToInt(promotion["dp"])) / 100;
		}

		public string AttendanceIdKey { get { return "eid"; } }

		public IEnumerable<JObject> AttendanceEvents()
		{
			return Rows("attendanceEvent", "attendanceEvent");
		}

		public int AttendanceDays(JObject ev)
		{
			return ev["rwd"] is JObject r ? r.Count : 0;
		}

		public JObject AttendanceReward(JObject ev, int count)
		{
			return ev["rwd"] is JObject r && r[count.ToString()] is JObject g ? (JObject)g.DeepClone() : null;
		}

		public int LeagueOf(int points)
		{
			JObject best = null;
			foreach (JObject row in Rows("league", "league"))
			{
				if (ToInt(row["rpl"]) <= points && (best == null || ToInt(row["rpl"]) > ToInt(best["rpl"])))
				{
					best = row;
				}
			}
			return best == null ? 1 : ToInt(best["lg"]);
		}

		public JObject MiniLeagueReward(int tier, int rank)
		{
			JObject row = Rows("miniLeague", "reward").FirstOrDefault(r => ToInt(r["t"]) == tier && ToInt(r["sr"]) <= rank && rank <= ToInt(r["er"]));
			return row == null || !(row["r"] is JObject) ? null : (JObject)row["r"].DeepClone();
		}

		public int MiniLeagueStatus(int tier, int rank)
		{
			JObject row = Rows("miniLeague", "status").FirstOrDefault(r => ToInt(r["t"]) == tier && ToInt(r["sr"]) <= rank && rank <= ToInt(r["er"]));
			return row == null ? 200 : ToInt(row["s"]);
		}

		public int MiniLeagueTopTier()
		{
			return Rows("miniLeague", "status").Select(r => ToInt(r["t"])).DefaultIfEmpty(1).Max();
		}
	}
}
