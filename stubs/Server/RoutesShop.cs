// The game server's stand-in: shop purchases in game currency, roulettes, promotions, purchase history, and the in-app purchase paths that refuse every receipt.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Server
{
	public partial class Api
	{
		private JObject Purchase(UserState u, JObject product, Price price)
		{
			if (product == null)
			{
				throw new ApiError(ErrorType.NOT_PURCHASABLE_GOODS, "no such product");
			}
			if (price.Method == PurchaseMethod.IAP)
			{
				throw new ApiError(ErrorType.NOT_PURCHASABLE_GOODS, "this product is sold through the store");
			}
			string productId = data.ProductIdOf(product);
			JObject goods = data.GoodsOf(product);
			string typeName = GoodsType.Name(Views.GoodsTypeOf(goods));
			string condition = data.ConditionOf(product);
			long dayStart = Micros.Of(DateTime.UtcNow.Date);
			if (condition == "JUSTONCE" && u.purchaseHistory.Any(p => (string)p["pid"] == productId))
			{
				throw new ApiError(ErrorType.UNABLE_PURCHASE_BY_CONDITION_JUSTONCE, "only once");
			}
			if (condition == "ONCE_A_DAY" && u.purchaseHistory.Any(p => (string)p["pid"] == productId && (long)p["ldt"] >= dayStart))
			{
				throw new ApiError(ErrorType.UNABLE_PURCHASE_BY_CONDITION_ONCE_A_DAY, "once a day");
			}
			if (typeName == "CHARACTER")
			{
				CharacterState owned = u.FindCharacter(data.CharacterClassOf(Views.SubTypeOf(goods)));
				if (owned != null && owned.characterPurchaseType == 3)
				{
					throw new ApiError(ErrorType.ALREADY_OWN_CHARACTER, "already own the character");
				}
			}
			if ((typeName == "CHARACTER_SKIN" || typeName == "LIVE2D_SKIN") && u.skins.Any(s => s.characterSkinType == data.SkinTypeOf(Views.SubTypeOf(goods))))
			{
				throw new ApiError(ErrorType.ALREADY_OWN_SKIN, "already own the skin");
			}
			if ((typeName == "FURNITURE" || typeName == "BACKGROUND" || typeName == "ANNOUNCE" || typeName == "LANTERN") && u.inven.Any(g => g.goodsType == Views.GoodsTypeOf(goods) && g.subType == Views.SubTypeOf(goods)))
			{
				throw new ApiError(ErrorType.ALREADY_OWN_PERSIST_GOODS, "already own the goods");
			}
			if (typeName == "MEMBERSHIP" && u.inven.Any(g => g.goodsType == Views.GoodsTypeOf(goods) && g.expireMicros > Micros.Now()))
			{
				throw new ApiError(ErrorType.UNABLE_PURCHASE_ALREADY_OWN_MEMBERSHIP, "membership running");
			}
			Spend(u, price);
			JObject provide = typeName == "ROULETTE" ? Roulette(u, goods) : Give(u, goods);
			u.purchaseHistory.Add(new JObject { ["usn"] = u.userNum, ["pid"] = productId, ["ldt"] = Micros.Now() });
			return new JObject { ["userAsset"] = Views.Asset(u), ["provideResult"] = provide };
		}

		private JObject Roulette(UserState u, JObject goods)
		{
			List<JObject> pool = data.RoulettePool(Views.SubTypeOf(goods));
			if (pool.Count == 0)
			{
				throw new ApiError(ErrorType.UNABLE_TO_PURCHASE_ROULETTE, "empty roulette");
			}
			JArray results = new JArray();
			int count = Math.Max(1, Views.AmountOf(goods));
			for (int i = 0; i < count; i++)
			{
				double total = pool.Sum(data.WeightOf);
				double roll = Random.Shared.NextDouble() * total;
				JObject pick = pool.Last();
				foreach (JObject g in pool)
				{
					roll -= data.WeightOf(g);
					if (roll < 0)
					{
						pick = g;
						break;
					}
				}
				JObject prize = data.PmfGoods(pick);
				JObject one = Give(u, prize);
				bool duplicate = (bool?)one["dup"] ?? false;
				if (duplicate)
				{
					u.credit += data.DuplicateCredit(prize);
				}
				one["rg"] = prize;
				one["cbr"] = 1;
				results.Add(one);
			}
			return new JObject { ["rs"] = results };
		}

		private JArray Promotions()
		{
			return new JArray(((JArray)data.Server["promotions"] ?? new JArray()).Select(p => p.DeepClone()));
		}

		private void AddShopRoutes()
		{
			On("POST", "/products/purchase/normal/{productId}", c =>
			{
				JObject product = data.Product(c.Arg("productId"));
				return Purchase(c.User, product, product == null ? null : data.PriceOf(product));
			});
			On("POST", "/products/purchase/promotion/{productId}/{promotionType}/{promotionId}", c =>
			{
				JObject product = data.Product(c.Arg("productId"));
				JObject promotion = data.Promotion(c.IntArg("promotionId"), c.IntArg("promotionType"), c.Arg("productId"));
				if (product == null || promotion == null)
				{
					throw new ApiError(ErrorType.INVALID_PROMOTION, "invalid promotion");
				}
				if (c.User.promotionsBought.Any(p => p.ToString() == promotion.ToString()))
				{
					throw new ApiError(ErrorType.UNABLE_PURCHASE_BY_CONDITION_JUSTONCE, "promotion already bought");
				}
				Price price = data.PriceOf(product);
				price.Amount = data.SalePrice(promotion, price.Amount);
				JObject rst = Purchase(c.User, product, price);
				c.User.promotionsBought.Add(promotion);
				return rst;
			});
			On("GET", "/products/new", c => new JObject { ["newProduct"] = new JArray(((JArray)data.Server["newProducts"] ?? new JArray()).Select(p => p.DeepClone())) });
			On("GET", "/products/promotions", c => new JObject { ["promotions"] = Promotions(), ["userPromotions"] = new JArray(c.User.promotionsBought) });
			On("GET", "/products/purchase/history", c => new JObject { ["purchaseHistories"] = new JArray(c.User.purchaseHistory) });
			On("GET", "/products/all", c => new JObject
			{
				["newProduct"] = new JArray(((JArray)data.Server["newProducts"] ?? new JArray()).Select(p => p.DeepClone())),
				["promotions"] = Promotions(),
				["userPromotions"] = new JArray(c.User.promotionsBought),
				["purchaseHistories"] = new JArray(c.User.purchaseHistory),
				["ownCharacters"] = new JArray(c.User.characters.Select(Views.Character)),
				["ownSkins"] = new JArray(c.User.skins.Select(Views.Skin)),
			});
			On("POST", "/iap/token", c =>
			{
				if (data.Product(c.BodyString("productId") ?? "") == null)
				{
					throw new ApiError(ErrorType.NOT_PURCHASABLE_GOODS, "no such product");
				}
				c.User.iapToken = Guid.NewGuid().ToString("N");
				return new JObject { ["iapToken"] = c.User.iapToken };
			});
			On("POST", "/iap/receipt", c =>
			{
				throw new ApiError(ErrorType.PAYMENT_INVALID_RECEIPT, "the receipt could not be verified");
			});
			On("POST", "/dmm/sessionCheck", c =>
			{
				throw new ApiError(ErrorType.DMM_SESSION_EXPIRE, "the session could not be verified");
			});
		}
	}
}
