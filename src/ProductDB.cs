/*
 * Holds shop catalogue tables (products, furniture, backgrounds, announcements, lanterns, packs,
 * potential skills and roulettes), built either empty or from a deserialized Model. Lookups scan
 * the lists in order and return the first match, or null when nothing matches; packs are found by
 * dictionary key instead. Product lookups filter on the goods type and the subType string, so
 * numeric identifiers are turned into strings before comparing. Every table is non-null after
 * construction, and the finders rely on that.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;

public class ProductDB
{
    /// <summary>
    /// The full product list; every method that returns a Product searches this list.
    /// </summary>
    public readonly List<Product> products;

    public readonly List<FurnitureType> furniture;

    public readonly List<BackgroundType> background;

    public readonly List<AnnounceGoodsType> announce;

    public readonly List<LanternType> lantern;

    /// <summary>
    /// Pack contents keyed by subtype string, read from the "pack" JSON object.
    /// </summary>
    public readonly Dictionary<string, PackData> packData;

    public readonly List<PotentialSkillData> potentialSkillData;

    public readonly List<RouletteData> rouletteData;

    public readonly List<RouletteGoodsGradeData> rouletteGradeData;

    /// <summary>
    /// Every table starts empty, so all lookups return null.
    /// </summary>
    public ProductDB()
    {
        products = new List<Product>();
        furniture = new List<FurnitureType>();
        background = new List<BackgroundType>();
        announce = new List<AnnounceGoodsType>();
        lantern = new List<LanternType>();
        packData = new Dictionary<string, PackData>();
        potentialSkillData = new List<PotentialSkillData>();
        rouletteData = new List<RouletteData>();
        rouletteGradeData = new List<RouletteGoodsGradeData>();
    }

    /// <summary>
    /// Each table missing from the model becomes an empty collection; tables that are present are
    /// used as the same list objects the model holds, not copies.
    /// </summary>
    public ProductDB(Model model)
    {
        products = model.products ?? new List<Product>();
        furniture = model.furniture ?? new List<FurnitureType>();
        background = model.background ?? new List<BackgroundType>();
        announce = model.announce ?? new List<AnnounceGoodsType>();
        lantern = model.lantern ?? new List<LanternType>();
        packData = model.packData ?? new Dictionary<string, PackData>();
        potentialSkillData = model.potentialSkillData ?? new List<PotentialSkillData>();
        rouletteData = model.rouletteData ?? new List<RouletteData>();
        rouletteGradeData = model.rouletteGradeData ?? new List<RouletteGoodsGradeData>();
    }

    public Product Find(string productId)
    {
        // Matches productId by string equality; with duplicate ids the earlier product wins.
        return products.Find(data => data.productId == productId);
    }

    public List<Product> FindAllByType(GoodsType goodsType)
    {
        // Products without goods are skipped instead of dereferenced; the result is a new list,
        // empty when nothing matches.
        return products.FindAll(data => data.goods != null && data.goods.goodsType == goodsType);
    }

    public Product FindType(GoodsType goodsType, string subType)
    {
        return products.Find(data => data.goods != null && data.goods.goodsType == goodsType && data.goods.subType == subType);
    }

    public Product FindCharacter(int characterClass, PurchaseMethod purchaseMethod)
    {
        // Character products store the class number as subType text, so class 12 is compared as
        // "12".
        string subType = characterClass.ToString();
        // The purchase method must match too, so one character can have a separate product for
        // each purchase method.
        return products.Find(data => data.goods != null && data.goods.goodsType == GoodsType.CHARACTER && data.goods.subType == subType && data.purchaseMethod == purchaseMethod);
    }

    public Product FindCharacterSkin(int characterSkinType)
    {
        string subType = characterSkinType.ToString();
        // Either a plain skin or a Live2D skin matches, whichever comes first in the list.
        return products.Find(data => data.goods != null && (data.goods.goodsType == GoodsType.CHARACTER_SKIN || data.goods.goodsType == GoodsType.LIVE2D_SKIN) && data.goods.subType == subType);
    }

    public Product FindCharacterRecover()
    {
        // The instant product's subType is the enum member name of CHARACTER_RECOVER, as given by
        // ToString.
        return FindType(GoodsType.INSTANT, InstantType.CHARACTER_RECOVER.ToString());
    }

    public Product FindSupplyBox(string subType)
    {
        return FindType(GoodsType.SUPPLY_BOX, subType);
    }

    public Product FindRoulett(string rouletteType, int count)
    {
        // The goods amount must equal count exactly; a product with another amount is never
        // returned instead.
        return products.Find(data => data.goods != null && data.goods.goodsType == GoodsType.ROULETTE && data.goods.subType == rouletteType && data.goods.amount == count);
    }

    public FurnitureType FindFurniture(string subType)
    {
        return furniture.Find(data => data.type == subType);
    }

    public BackgroundType FindBackground(string subType)
    {
        return background.Find(data => data.type == subType);
    }

    public AnnounceGoodsType FindAnnounce(string subType)
    {
        return announce.Find(data => data.type == subType);
    }

    public LanternType FindLantern(string subType)
    {
        return lantern.Find(data => data.type == subType);
    }

    public PackData FindPackData(string subType)
    {
        PackData data;
        // A missing key gives null; a null subType makes the dictionary throw
        // ArgumentNullException.
        return packData.TryGetValue(subType, out data) ? data : null;
    }

    public PotentialSkillData FindPotentialSkillData(string subType)
    {
        return potentialSkillData.Find(data => data.subType == subType);
    }

    public RouletteData FindRouletteData(string rouletteType)
    {
        return rouletteData.Find(data => data.rouletteType == rouletteType);
    }

    public RouletteGoodsGradeData FindRouletteGradeData(string grade)
    {
        return rouletteGradeData.Find(data => data.grade == grade);
    }

    /// <summary>
    /// Raw JSON shape; any key absent from the data leaves its field null until the ProductDB
    /// constructor replaces it with an empty collection.
    /// </summary>
    public class Model
    {
        [JsonProperty("product")]
        public List<Product> products;

        [JsonProperty("furniture")]
        public List<FurnitureType> furniture;

        [JsonProperty("background")]
        public List<BackgroundType> background;

        [JsonProperty("announce")]
        public List<AnnounceGoodsType> announce;

        [JsonProperty("lantern")]
        public List<LanternType> lantern;

        [JsonProperty("pack")]
        public Dictionary<string, PackData> packData;

        [JsonProperty("potentialSkill")]
        public List<PotentialSkillData> potentialSkillData;

        [JsonProperty("roulette")]
        public List<RouletteData> rouletteData;

        [JsonProperty("rouletteGrade")]
        public List<RouletteGoodsGradeData> rouletteGradeData;
    }
}
