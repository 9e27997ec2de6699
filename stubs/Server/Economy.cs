// The game server's stand-in: spending currencies and granting goods to a user.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public class Price
	{
		public int Method;
		public int Amount;
	}

	public static class PurchaseMethod
	{
		public const int NONE = 0;
		public const int IAP = 1;
		public const int GOLD = 2;
		public const int GEM = 3;
		public const int BEARPOINT = 4;
		public const int ACCESS_CODE = 5;
		public const int CREDIT = 6;
		public const int MILEAGE = 7;
	}

	public partial class Api
	{
		private void Spend(UserState u, Price price)
		{
			int amount = price.Amount;
			switch (price.Method)
			{
				case PurchaseMethod.GOLD:
					if (u.gold < amount) throw new ApiError(ErrorType.RACK_OF_GOLD, "not enough gold", ErrorAction.CHECK);
					u.gold -= amount;
					break;
				case PurchaseMethod.GEM:
					if (u.gem < amount) throw new ApiError(ErrorType.RACK_OF_GEM, "not enough gems", ErrorAction.CHECK);
					u.gem -= amount;
					break;
				case PurchaseMethod.BEARPOINT:
					if (u.bearPoint < amount) throw new ApiError(ErrorType.RACK_OF_BEARPOINT, "not enough bear points");
					u.bearPoint -= amount;
					break;
				case PurchaseMethod.ACCESS_CODE:
					if (u.accessCode < amount) throw new ApiError(ErrorType.LACK_OF_GOODS_AMOUNT, "not enough access codes");
					u.accessCode -= amount;
					break;
				case PurchaseMethod.CREDIT:
					if (u.credit < amount) throw new ApiError(ErrorType.LACK_OF_GOODS_AMOUNT, "not enough credits");
					u.credit -= amount;
					break;
				case PurchaseMethod.MILEAGE:
					if (u.mileage < amount) throw new ApiError(ErrorType.LACK_OF_GOODS_AMOUNT, "not enough mileage");
					u.mileage -= amount;
					break;
				case PurchaseMethod.NONE:
					break;
				default:
					throw new ApiError(ErrorType.NOT_PURCHASABLE_GOODS, "paid with real money only");
			}
		}

		private void AddAsset(UserState u, string sub, int amount)
		{
			switch (sub)
			{
				case "GOLD": u.gold += amount; break;
				case "GEM": u.gem += amount; break;
				case "BEARPOINT": u.bearPoint += amount; break;
				case "ACCESS_CODE": u.accessCode += amount; break;
				case "CREDIT": u.credit += amount; break;
				case "MILEAGE": u.mileage += amount; break;
			}
		}

		private JObject Give(UserState u, JObject goods)
		{
			JObject provide = new JObject();
			if (goods == null)
			{
				return provide;
			}
			int type = Views.GoodsTypeOf(goods);
			string sub = Views.SubTypeOf(goods);
			int amount = Views.AmountOf(goods);
			string typeName = GoodsType.Name(type);
			switch (typeName)
			{
				case "ASSET":
					AddAsset(u, sub, amount);
					break;
				case "CHARACTER":
				{
					int cls = data.CharacterClassOf(sub);
					CharacterState ch = u.FindCharacter(cls);
					provide["dup"] = ch != null && ch.characterPurchaseType == 3;
					if (ch == null)
					{
						ch = u.AddCharacter(store, cls, 3);
					}
					ch.characterPurchaseType = 3;
					provide["ch"] = Views.Character(ch);
					break;
				}
				case "CHARACTER_SKIN":
				case "LIVE2D_SKIN":
				{
					int skin = data.SkinTypeOf(sub);
					int cls = data.SkinClass(skin);
					provide["dup"] = u.skins.Any(s => s.characterSkinType == skin);
					if (!u.skins.Any(s => s.characterSkinType == skin))
					{
						u.skins.Add(new SkinState { userNum = u.userNum, characterClass = cls, characterSkinType = skin, parentSkin = data.ParentSkin(skin) });
					}
					provide["cs"] = Views.Skin(u.skins.First(s => s.characterSkinType == skin));
					break;
				}
				case "POTENTIAL_SKILL":
				{
					int skillId = data.SkillIdOf(sub);
					long now = Micros.Now();
					long from = u.potentialSkills.TryGetValue(skillId, out long until) && until > now ? until : now;
					u.potentialSkills[skillId] = from + Micros.Day * Math.Max(1, amount);
					break;
				}
				case "PACK":
				{
					JArray results = new JArray();
					foreach (JObject inner in data.PackContents(sub))
					{
						results.Add(Give(u, inner));
					}
					provide["rs"] = results;
					break;
				}
				default:
				{
					GoodsState g = u.inven.FirstOrDefault(x => x.goodsType == type && x.subType == sub);
					bool persist = typeName == "FURNITURE" || typeName == "BACKGROUND" || typeName == "ANNOUNCE" || typeName == "LANTERN" || typeName == "CHARACTER_MAXGRADE" || typeName == "LIVE2D_SKIN_TICKET";
					bool period = typeName == "BOOSTER_DURATION" || typeName == "MEMBERSHIP";
					provide["dup"] = persist && g != null;
					if (g == null)
					{
						g = new GoodsState { num = store.NextNum(), userNum = u.userNum, goodsType = type, subType = sub };
						u.inven.Add(g);
					}
					if (period)
					{
						long now = Micros.Now();
						g.expireMicros = Math.Max(g.expireMicros, now) + Micros.Day * Math.Max(1, amount);
						g.amount = 1;
					}
					else if (persist)
					{
						g.amount = 1;
					}
					else
					{
						g.amount += amount;
					}
					provide["ig"] = Views.Inven(g);
					break;
				}
			}
			return provide;
		}
	}
}
