/*
 * Static table of banner settings for each shop product: sort order, texture path, localization
 * keys for title, promotion and description, an optional tag and worth text, and named color sets.
 * Find returns a product's entry or falls back to the NONE entry. Text getters resolve keys
 * through localization when called. Entries are built once in the dictionary initializer with
 * private chained setters.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class ShopBannerConfig
{
	private const string NULL_TEXTURE = "Icon/rainbow";

	private static readonly Dictionary<ProductName, ShopBannerConfig> bannerMetaDic
		= new Dictionary<ProductName, ShopBannerConfig>
	{
		{ ProductName.NONE, Create(0, NULL_TEXTURE, string.Empty, string.Empty, string.Empty) },

        { ProductName.BEGINNERS_PACK, Create(4, "ShopBanner/StarterPack", "StarterPack")},
        { ProductName.CHARACTER_PACK, Create(5, "ShopBanner/CharacterPack", "CharacterPack").SetTag("업그레이드 완료!")},
        { ProductName.NEW_CHARACTER_PACK, Create(3, "ShopBanner/NewCharacterPack", "NewCharacterPack")},
        { ProductName.LEAGUE_UP_WOLF, Create(2, "ShopBanner/WolfPack", "WolfPack").SetWorth("가치").SetColor("title", "#ffffff", "#eaeaea", "#73b764", "#0f5429").SetColor("promotion", "#ffffff", "#ffffff", "#ffffff", "#000000")},
        { ProductName.LEAGUE_UP_LION, Create(1, "ShopBanner/LionPack", "LionPack").SetWorth("가치").SetColor("title", "#ffffff", "#eaeaea", "#d0a361", "#0f5429").SetColor("promotion", "#ffffff", "#ffffff", "#ffffff", "#000000")},
        { ProductName.LEAGUE_UP_BEAR, Create(0, "ShopBanner/BearPack", "BearPack").SetWorth("가치").SetColor("title", "#ffffff", "#eaeaea", "#7bd0f0", "#0f5429").SetColor("promotion", "#ffffff", "#ffffff", "#ffffff", "#000000")},
    };

	/// <summary>
	/// Unknown products get the NONE entry, so callers never receive null here.
	/// </summary>
	public static ShopBannerConfig Find(ProductName productName)
	{
		if (bannerMetaDic.ContainsKey(productName))
		{
			return bannerMetaDic[productName];
		}

		return bannerMetaDic[ProductName.NONE];
	}

	public static ShopBannerConfig Create(int orderNum, string texture, string title, string promotionString, string desc)
	{
		return new ShopBannerConfig(orderNum, texture, title, promotionString, desc);
	}

	/// <summary>
	/// Uses one key for the title, promotion and description, each looked up under its own text
	/// path.
	/// </summary>
	public static ShopBannerConfig Create(int orderNum, string texture, string L10ProductName)
	{
		return Create(orderNum, texture, L10ProductName, L10ProductName, L10ProductName);
	}

	private bool test;
	private int orderNum;
	private string texture;
	private string title;
	private string promotionString;
	private string desc;
	private string tagString;
	private string worthString;
	private string timerString;

	private Dictionary<string, Dictionary<string, Color>> colors
		= new Dictionary<string, Dictionary<string, Color>>();

	private ShopBannerConfig(int orderNum, string texture, string title, string promotionString, string desc)
	{
		this.orderNum = orderNum;
		this.texture = texture;
		this.title = title;
		this.promotionString = promotionString;
		this.desc = desc;
	}

	public int GetOrderNum()
	{
		return orderNum;
	}

	public string GetTexture()
	{
		return texture;
	}

	public string GetTitle()
	{
		return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Shop_Banner_Title, title);
	}

	public string GetPromotionString()
	{
		return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Shop_Banner_Promotion, promotionString);
	}

	public string GetDesc()
	{
		return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Shop_Banner_Desc, desc);
	}

	/// <summary>
	/// Returns null instead of an empty string when no tag was set; GetWorth does the same.
	/// </summary>
	public string GetTag()
	{
		if (string.IsNullOrEmpty(tagString))
		{
			return null;
		}

		return LocalizationDB.Dynamic(tagString);
	}

	public string GetWorth()
	{
		if (string.IsNullOrEmpty(worthString))
		{
			return null;
		}

		return LocalizationDB.Dynamic(worthString);
	}

	/// <summary>
	/// Colors are grouped by name, such as "title" or "promotion", and then by category: basic,
	/// gradientTop, radientBottom and effect.
	/// </summary>
	public Dictionary<string, Color> GetColors(string name)
	{
		if (colors.ContainsKey(name))
		{
			return colors[name];
		}

		return null;
	}

	/// <summary>
	/// Returns Color.clear when the name or category is missing, so callers can't tell a missing
	/// color from a set clear one.
	/// </summary>
	public Color GetColor(string name, string catagory)
	{
		if (colors.ContainsKey(name))
		{
			var dictionary = colors[name];
			if (dictionary.ContainsKey(catagory))
			{
				return dictionary[catagory];
			}
		}

		return Color.clear;
	}

	private ShopBannerConfig SetTag(string tagString)
	{
		this.tagString = tagString;
		return this;
	}

	private ShopBannerConfig SetWorth(string worthString)
	{
		this.worthString = worthString;
		return this;
	}

	/// <summary>
	/// Adds a category only for a non-empty hex string. Calling it twice with the same name and
	/// category makes Dictionary.Add throw.
	/// </summary>
	private ShopBannerConfig SetColor(string name, string basic, string gradientTop, string radientBottom, string effect)
	{
		if (!colors.ContainsKey(name))
		{
			colors.Add(name, new Dictionary<string, Color>());
		}

		var dictionary = colors[name];
		if (!string.IsNullOrEmpty(basic))
		{
			Color color;
			ColorUtility.TryParseHtmlString(basic, out color);
			dictionary.Add("basic", color);
		}

		if (!string.IsNullOrEmpty(gradientTop))
		{
			Color color;
			ColorUtility.TryParseHtmlString(gradientTop, out color);
			dictionary.Add("gradientTop", color);
		}

		if (!string.IsNullOrEmpty(radientBottom))
		{
			Color color;
			ColorUtility.TryParseHtmlString(radientBottom, out color);
			dictionary.Add("radientBottom", color);
		}

		if (!string.IsNullOrEmpty(effect))
		{
			Color color;
			ColorUtility.TryParseHtmlString(effect, out color);
			dictionary.Add("effect", color);
		}

		return this;
	}
}
