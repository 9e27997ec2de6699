// The game server's stand-in: the /characters paths (list, skins, entry character, promotion, recovery).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Api
	{
		private const int CHARACTER_NORMAL = 1;
		private const int CHARACTER_DEAD = 3;
		private const int EXP_PER_INJECTION = 25;
		private const int HERBIVORE_LAST_LEAGUE = 25;

		private CharacterState OwnCharacter(Call c, string arg)
		{
			CharacterState ch = c.User.FindCharacter(c.IntArg(arg));
			if (ch == null)
			{
				throw new ApiError(ErrorType.NO_GOODS_EXIST, "character not owned");
			}
			return ch;
		}

		private void AddCharacterRoutes()
		{
			On("GET", "/characters", c => new JObject { ["characters"] = new JArray(c.User.characters.Concat(data.Rows("character", "characterClass").Select(r => (int)r["cn"]).Where(cls => c.User.FindCharacter(cls) == null).Select(cls => new CharacterState { owner = c.User, userNum = c.User.userNum, characterClass = cls, activeCharacterSkinType = data.DefaultSkin(cls), characterPurchaseType = 0 })).Select(Views.Character)) });
			On("GET", "/characters/skins", c => new JObject { ["skins"] = new JArray(data.SkinRows().Select(r => Views.Skin(r, c.User))) });
			On("GET", "/characters/{class}/skins", c => new JObject { ["skins"] = new JArray(data.SkinRows().Where(r => (int)r["cc"] == c.IntArg("class")).Select(r => Views.Skin(r, c.User))) });
			On("PUT", "/characters/activeSkin/{skin}", c =>
			{
				UserState u = c.User;
				int skin = c.IntArg("skin");
				SkinState s = u.skins.FirstOrDefault(x => x.characterSkinType == skin);
				CharacterState ch = s == null ? null : u.FindCharacter(s.characterClass);
				if (ch == null)
				{
					throw new ApiError(ErrorType.NO_GOODS_EXIST, "skin not owned");
				}
				if (ch.characterStatus == CHARACTER_DEAD)
				{
					throw new ApiError(ErrorType.CHARACTER_STATUS_IS_DEAD, "character is dead");
				}
				ch.activeCharacterSkinType = skin;
				u.activeCharacterNum = ch.characterNum;
				return new JObject { ["activeCharacterNum"] = ch.characterNum };
			});
			On("GET", "/characters/activeCharacter", c =>
			{
				CharacterState ch = c.User.ActiveCharacter();
				return ch == null ? new JObject() : new JObject { ["activeCharacter"] = Views.Character(ch) };
			});
			On("GET", "/characters/enhance/{class}", c =>
			{
				CharacterState ch = OwnCharacter(c, "class");
				int maxExp = data.GradeMaxExp(ch.characterGrade);
				if (ch.characterGrade >= 5 || ch.enhanceExp < maxExp)
				{
					throw new ApiError(ErrorType.NOT_USABLE_GOODS, "not enough experience");
				}
				ch.characterGrade++;
				ch.enhanceExp = 0;
				return new JObject { ["character"] = Views.Character(ch) };
			});
			On("GET", "/characters/purchaseExp/{class}/{amount}", c =>
			{
				UserState u = c.User;
				CharacterState ch = OwnCharacter(c, "class");
				int amount = c.IntArg("amount");
				int maxExp = data.GradeMaxExp(ch.characterGrade);
				if (amount <= 0 || ch.enhanceExp >= maxExp)
				{
					throw new ApiError(ErrorType.NOT_USABLE_GOODS, "cannot inject");
				}
				int ticket = GoodsType.Number("TICKET");
				GoodsState g = u.inven.FirstOrDefault(x => x.goodsType == ticket && x.subType == "CHARACTER_EXP_25");
				int owned = g == null ? 0 : g.amount;
				int buy = Math.Max(0, amount - owned);
				if (buy > 0)
				{
					JObject product = data.FindProduct("INSTANT", "CHARACTER_EXP_25", PurchaseMethod.NONE);
					Price unit = data.PriceOf(product);
					Spend(u, new Price { Method = unit.Method, Amount = unit.Amount * buy });
				}
				if (g == null)
				{
					g = new GoodsState { num = store.NextNum(), userNum = u.userNum, goodsType = ticket, subType = "CHARACTER_EXP_25" };
					u.inven.Add(g);
				}
				g.amount = Math.Max(0, owned - amount);
				ch.enhanceExp = Math.Min(maxExp, ch.enhanceExp + EXP_PER_INJECTION * amount);
				return new JObject { ["character"] = Views.Character(ch), ["invenGoods"] = Views.Inven(g) };
			});
			On("GET", "/characters/recover/{class}", c =>
			{
				CharacterState ch = OwnCharacter(c, "class");
				if (ch.characterStatus != CHARACTER_DEAD)
				{
					throw new ApiError(ErrorType.INVALID_PRODUCT_ID_FOR_RECOVER, "character is not dead");
				}
				if (c.User.league > HERBIVORE_LAST_LEAGUE && !c.User.inven.Any(g => g.goodsType == GoodsType.Number("MEMBERSHIP") && g.subType == "REVIVE"))
				{
					Spend(c.User, data.PriceOf(data.FindProduct("INSTANT", "CHARACTER_RECOVER", PurchaseMethod.NONE)));
				}
				ch.characterStatus = CHARACTER_NORMAL;
				return new JObject { ["character"] = Views.Character(ch) };
			});
			Admin("GET", "/characters/{class}/characterEdit/{grade}", c =>
			{
				CharacterState ch = c.User.FindCharacter(c.IntArg("class")) ?? c.User.AddCharacter(store, c.IntArg("class"), 3);
				ch.characterGrade = Math.Max(1, Math.Min(5, c.IntArg("grade")));
				ch.enhanceExp = 0;
				return new JObject { ["character"] = Views.Character(ch) };
			});
		}
	}
}
