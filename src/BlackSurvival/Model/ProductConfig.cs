/*
 * Maps each ProductName enum value to a fixed ProductMeta record and exposes that record through
 * extension methods on ProductName. The record holds the store product id, the kind of art, a
 * resource name, an atlas name and optional localization-key overrides. Every forward lookup goes
 * through MetaFind, which substitutes a placeholder record for values missing from the table. As a
 * result, callers get an empty string, null or a placeholder texture instead of an exception. The
 * art getters check the record's ArtResourceType before loading anything and log an error when the
 * requested kind does not match. GetProductName works in the reverse direction, from product id to
 * enum, by scanning the same table and memoizing each hit in a static cache.
 */
namespace BlackSurvival.Model
{
    using System.Collections.Generic;

    using UnityEngine;

    /// <summary>
    /// The class is static so its public methods can be extension methods on ProductName. All of
    /// its state is static and built once by the type initializer, then shared by every caller for
    /// the rest of the process.
    /// </summary>
    public static class ProductConfig
    {
        /// <summary>
        /// These are atlas names, not paths. ProductMeta.GetAtlas prefixes them with "Atlas/", so
        /// ATLAS_LOBBY_UI_4th resolves to the Resources path "Atlas/LobbyUI_4th". Renaming an atlas
        /// asset means changing only the constant here.
        /// </summary>
        private const string ATLAS_COMMON = "Common";
        private const string ATLAS_POTENTIAL = "PotentialIcons";
        private const string ATLAS_LOBBY_UI_4th = "LobbyUI_4th";

        /// <summary>
        /// This is the Resources path of the placeholder texture. It is handed back whenever a
        /// texture cannot be produced. It is also the resource name stored in NULL_META and in
        /// every record built by the one-argument ProductMeta.Create, so those records "succeed" by
        /// loading the placeholder itself.
        /// </summary>
        private const string NULL_TEXTURE = "Icon/rainbow";

        /// <summary>
        /// This fallback record has an empty product id, the Texture kind and no atlas. It must
        /// stay declared above productMetaDic, because static field initializers run in textual
        /// order. If it were moved below, the NONE entry in the table would store null and
        /// MetaFind(NONE) would return null.
        /// </summary>
        private static readonly ProductMeta NULL_META = ProductMeta.Create(string.Empty,
                                                                           ArtResourceType.Texture,
                                                                           NULL_TEXTURE,
                                                                           null);

        /// <summary>
        /// The table holds one record per product. Product ids should stay distinct, because
        /// GetProductName returns the first record whose id matches. Sprite names are not unique:
        /// GOLD_BOOSTER_TIME_24H reuses Lobby_Shop_Item_GBGM001 from GOLD_BOOSTER_GAME_10,
        /// DALIY_GOLD_1000 reuses GDGM001's sprite, and both access-code entries and
        /// DAILY_ACCESS_CODE_10 share Common_Icon_Accesscode. Entries with no SetLocalization* call
        /// fall back to keys built from their product id. Apart from NONE, OBSERVER is the one
        /// Texture entry; all other records are Sprite records.
        /// </summary>
        private static readonly Dictionary<ProductName, ProductMeta> productMetaDic = new Dictionary<ProductName, ProductMeta>()
                                                                                      {
                                                                                          {
                                                                                              ProductName.NONE,
                                                                                              NULL_META
                                                                                          },
                                                                                          {
                                                                                              ProductName.GOLD_5600,
                                                                                              ProductMeta.Create("GDGM001", ArtResourceType.Sprite, "Lobby_Shop_Item_GDGM001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GOLD_31500,
                                                                                              ProductMeta.Create("GDGM002", ArtResourceType.Sprite, "Lobby_Shop_Item_GDGM002", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GOLD_70000,
                                                                                              ProductMeta.Create("GDGM003", ArtResourceType.Sprite, "Lobby_Shop_Item_GDGM003", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GOLD_154000,
                                                                                              ProductMeta.Create("GDGM004", ArtResourceType.Sprite, "Lobby_Shop_Item_GDGM004", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GEM_250,
                                                                                              ProductMeta.Create("GMIP001", ArtResourceType.Sprite, "Lobby_Shop_Item_GMIP001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GEM_500,
                                                                                              ProductMeta.Create("GMIP002", ArtResourceType.Sprite, "Lobby_Shop_Item_GMIP002", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GEM_1200,
                                                                                              ProductMeta.Create("GMIP003", ArtResourceType.Sprite, "Lobby_Shop_Item_GMIP003", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GEM_2500,
                                                                                              ProductMeta.Create("GMIP004", ArtResourceType.Sprite, "Lobby_Shop_Item_GMIP004", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GEM_6500,
                                                                                              ProductMeta.Create("GMIP005", ArtResourceType.Sprite, "Lobby_Shop_Item_GMIP005", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GEM_14000,
                                                                                              ProductMeta.Create("GMIP006", ArtResourceType.Sprite, "Lobby_Shop_Item_GMIP006", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.ACCESS_CODE_10,
                                                                                              ProductMeta.Create("AC10", ArtResourceType.Sprite, "Common_Icon_Accesscode", ATLAS_COMMON)
                                                                                          },
                                                                                          {
                                                                                              ProductName.ACCESS_CODE_100,
                                                                                              ProductMeta.Create("AC100", ArtResourceType.Sprite, "Common_Icon_Accesscode", ATLAS_COMMON)
                                                                                          },
                                                                                          {
                                                                                              ProductName.BEGINNERS_PACK,
                                                                                              ProductMeta.Create("PKIP001",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "Lobby_Shop_Startpack_Icon",
                                                                                                                 ATLAS_LOBBY_UI_4th)
                                                                                                         .SetLocalizationName("스타터팩")
                                                                                                         .SetLocalizationPopupDesc("Lobby_LUI/Shop_Item_PopUp_Desc/StarterPack")
                                                                                          },
                                                                                          {
                                                                                              ProductName.CHARACTER_PACK,
                                                                                              ProductMeta.Create("PKIP002",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "Lobby_Shop_Characterpack_Icon",
                                                                                                                 ATLAS_LOBBY_UI_4th)
                                                                                                         .SetLocalizationName("캐릭터팩")
                                                                                                         .SetLocalizationPopupDesc("Lobby_LUI/Shop_Item_PopUp_Desc/CharacterPack")
                                                                                          },
                                                                                          {
                                                                                              ProductName.NEW_CHARACTER_PACK,
                                                                                              ProductMeta.Create("PKNC037",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "Lobby_Shop_Startpack_Icon",
                                                                                                                 ATLAS_LOBBY_UI_4th)
                                                                                                         .SetLocalizationName("캐릭터팩")
                                                                                                         .SetLocalizationPopupDesc("Lobby_LUI/Shop_Item_PopUp_Desc/NewCharacterPack")
                                                                                          },
                                                                                          {
                                                                                              ProductName.LEAGUE_UP_WOLF,
                                                                                              ProductMeta.Create("PLUW001",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "Lobby_Shop_Startpack_Icon",
                                                                                                                 ATLAS_LOBBY_UI_4th)
                                                                                                         .SetLocalizationName("늑대 승급 패키지")
                                                                                                         .SetLocalizationPopupDesc("Lobby_LUI/Shop_Item_PopUp_Desc/WolfPack")
                                                                                          },
                                                                                          {
                                                                                              ProductName.LEAGUE_UP_LION,
                                                                                              ProductMeta.Create("PLUL001",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "Lobby_Shop_Leaguetpack_Icon",
                                                                                                                 ATLAS_LOBBY_UI_4th)
                                                                                                         .SetLocalizationName("사자 승급 패키지")
                                                                                                         .SetLocalizationPopupDesc("Lobby_LUI/Shop_Item_PopUp_Desc/LionPack")
                                                                                          },
                                                                                          {
                                                                                              ProductName.LEAGUE_UP_BEAR,
                                                                                              ProductMeta.Create("PLUB001",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "Lobby_Shop_Leaguetpack_Icon",
                                                                                                                 ATLAS_LOBBY_UI_4th)
                                                                                                         .SetLocalizationName("곰 승급 패키지")
                                                                                                         .SetLocalizationPopupDesc("Lobby_LUI/Shop_Item_PopUp_Desc/BearPack")
                                                                                          },
                                                                                          {
                                                                                              ProductName.GOLD_BOOSTER_GAME_10,
                                                                                              ProductMeta.Create("GBGM001", ArtResourceType.Sprite, "Lobby_Shop_Item_GBGM001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GOLD_BOOSTER_GAME_100,
                                                                                              ProductMeta.Create("GBGM002", ArtResourceType.Sprite, "Lobby_Shop_Item_GBGM002", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GOLD_BOOSTER_TIME_24H,
                                                                                              ProductMeta.Create("GBGM003", ArtResourceType.Sprite, "Lobby_Shop_Item_GBGM001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.GOLD_BOOSTER_TIME_240H,
                                                                                              ProductMeta.Create("GBGM004", ArtResourceType.Sprite, "Lobby_Shop_Item_GBGM002", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.LEAGUE_RANK_BOOSTER_GAME_10,
                                                                                              ProductMeta.Create("EBGM001", ArtResourceType.Sprite, "Lobby_Shop_Item_EBGM001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.LEAGUE_RANK_BOOSTER_GAME_100,
                                                                                              ProductMeta.Create("EBGM002", ArtResourceType.Sprite, "Lobby_Shop_Item_EBGM002", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.LEAGUE_RANK_BOOSTER_TIME_24H,
                                                                                              ProductMeta.Create("EBGM003", ArtResourceType.Sprite, "Lobby_Shop_Item_EBGM001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.LEAGUE_RANK_BOOSTER_TIME_240H,
                                                                                              ProductMeta.Create("EBGM004", ArtResourceType.Sprite, "Lobby_Shop_Item_EBGM002", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.REVIVE_1000,
                                                                                              ProductMeta.Create("RVIP001", ArtResourceType.Sprite, "Common_Icon_ArsBe", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.NICKNAME_CHANGE,
                                                                                              ProductMeta.Create("NCGM001", ArtResourceType.Sprite, "Lobby_Shop_Item_NCGM001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.RESEARCH_SUPPORT,
                                                                                              ProductMeta.Create("AR001", ArtResourceType.Sprite, "Common_Icon_RSupport", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.EXPERT_RESEARCH_SUPPORT,
                                                                                              ProductMeta.Create("AR002",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "Common_Icon_ExpertRSupport",
                                                                                                                 ATLAS_LOBBY_UI_4th).SetLocalizationPopupTooltip("Lobby_LUI/Shop_Item_PopUp_Tooltip/AR002")
                                                                                          },
                                                                                          {
                                                                                              ProductName.POTENTIAL_SKILL_FINDBREAD,
                                                                                              ProductMeta.Create("PTSK001",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "SkillIcon_6001",
                                                                                                                 ATLAS_POTENTIAL).SetLocalizationName("Skill_Name/6001")
                                                                                          },
                                                                                          {
                                                                                              ProductName.POTENTIAL_SKILL_AMBUSH,
                                                                                              ProductMeta.Create("PTSK002",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "SkillIcon_6002",
                                                                                                                 ATLAS_POTENTIAL).SetLocalizationName("Skill_Name/6002")
                                                                                          },
                                                                                          {
                                                                                              ProductName.POTENTIAL_SKILL_DETECT,
                                                                                              ProductMeta.Create("PTSK003",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "SkillIcon_6003",
                                                                                                                 ATLAS_POTENTIAL).SetLocalizationName("Skill_Name/6003")
                                                                                          },
                                                                                          {
                                                                                              ProductName.POTENTIAL_SKILL_COUNTER,
                                                                                              ProductMeta.Create("PTSK004",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "SkillIcon_6004",
                                                                                                                 ATLAS_POTENTIAL).SetLocalizationName("Skill_Name/6004")
                                                                                          },
                                                                                          {
                                                                                              ProductName.POTENTIAL_SKILL_ACCELATE,
                                                                                              ProductMeta.Create("PTSK005",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "SkillIcon_6005",
                                                                                                                 ATLAS_POTENTIAL).SetLocalizationName("Skill_Name/6005")
                                                                                          },
                                                                                          {
                                                                                              ProductName.POTENTIAL_SKILL_FINDBULLET,
                                                                                              ProductMeta.Create("PTSK006",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "SkillIcon_6006",
                                                                                                                 ATLAS_POTENTIAL).SetLocalizationName("Skill_Name/6006")
                                                                                          },
                                                                                          {
                                                                                              ProductName.POTENTIAL_SKILL_FINDARROW,
                                                                                              ProductMeta.Create("PTSK007",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "SkillIcon_6007",
                                                                                                                 ATLAS_POTENTIAL).SetLocalizationName("Skill_Name/6007")
                                                                                          },
                                                                                          {
                                                                                              ProductName.POTENTIAL_SKILL_CHASE,
                                                                                              ProductMeta.Create("PTSK008",
                                                                                                                 ArtResourceType.Sprite,
                                                                                                                 "SkillIcon_6008",
                                                                                                                 ATLAS_POTENTIAL).SetLocalizationName("Skill_Name/6008")
                                                                                          },
                                                                                          {
                                                                                              ProductName.LIGHT_LUNCH_BOX,
                                                                                              ProductMeta.Create("SBGD001", ArtResourceType.Sprite, "Lobby_Shop_Item_SBGD001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.SUPPLY_BOX_OFFENCE,
                                                                                              ProductMeta.Create("SBGM001", ArtResourceType.Sprite, "Lobby_Shop_Item_SBGM001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.SUPPLY_BOX_DEFENCE,
                                                                                              ProductMeta.Create("SBGM002", ArtResourceType.Sprite, "Lobby_Shop_Item_SBGM002", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.ICE_BOX,
                                                                                              ProductMeta.Create("SBGM003", ArtResourceType.Sprite, "Lobby_Shop_Item_SBGM003", ATLAS_COMMON)
                                                                                          },
                                                                                          {
                                                                                              ProductName.INVENTORY_EXTENDER,
                                                                                              ProductMeta.Create("IEGD001", ArtResourceType.Sprite, "Lobby_Shop_Item_IEGD001", ATLAS_COMMON)
                                                                                          },
                                                                                          {
                                                                                              ProductName.OBSERVER,
                                                                                              ProductMeta.Create("OBSE001")
                                                                                          },
                                                                                          {
                                                                                              ProductName.DAILY_ACCESS_CODE_10,
                                                                                              ProductMeta.Create("DAC100", ArtResourceType.Sprite, "Common_Icon_Accesscode", ATLAS_COMMON)
                                                                                          },
                                                                                          {
                                                                                              ProductName.DALIY_CHARACTER_EXP,
                                                                                              ProductMeta.Create("DCE25", ArtResourceType.Sprite, "Lobby_Shop_Icon_Confidencesyringe", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                          {
                                                                                              ProductName.DALIY_GOLD_1000,
                                                                                              ProductMeta.Create("DSG1000", ArtResourceType.Sprite, "Lobby_Shop_Item_GDGM001", ATLAS_LOBBY_UI_4th)
                                                                                          },
                                                                                      };

        /// <summary>
        /// This is a memo from product id to enum, filled only by successful scans in
        /// GetProductName. Misses are never stored. Because the table never changes after
        /// initialization, cached entries never go stale and the cache is never cleared.
        /// </summary>
        private static Dictionary<string, ProductName> indexCache = new Dictionary<string, ProductName>();

        /// <summary>
        /// This is the single lookup point for every forward getter. An enum value absent from the
        /// table gets NULL_META, so for example GetProductId on such a value returns an empty
        /// string and GetSpriteName logs and returns an empty string.
        /// </summary>
        private static ProductMeta MetaFind(this ProductName productName)
        {
            return productMetaDic.TryGetValue(productName, out var productMeta) ? productMeta : NULL_META;
        }

        /// <summary>
        /// This returns the store product id for a product, for example GEM_250 gives "GMIP001".
        /// NONE and any unmapped value give the empty id of NULL_META.
        /// </summary>
        public static string GetProductId(this ProductName productName)
        {
            return productName.MetaFind().productId;
        }

        /// <summary>
        /// Callers can check this first to choose between the sprite path (GetSpriteName with
        /// GetAtlas) and the texture path (GetTexture). That way they avoid triggering the mismatch
        /// error logs in those getters.
        /// </summary>
        public static ArtResourceType GetArtResourceType(this ProductName productName)
        {
            return productName.MetaFind().artResourceType;
        }

        /// <summary>
        /// The returned name is a sprite inside the atlas from GetAtlas, so the two must be used
        /// together.
        /// </summary>
        public static string GetSpriteName(this ProductName productName)
        {
            var productMeta = productName.MetaFind();

            // Texture records (NONE, OBSERVER and unmapped values through NULL_META) have no
            // sprite. They log an error and return an empty string rather than the texture path
            // held in resourceName.
            if(productMeta.artResourceType == ArtResourceType.Texture)
            {
                ArchLogger.Error("[ProductConfig.GetSpriteName] {0} is Texture. There is no sprite name", productName);
                return string.Empty;
            }
            
            return productMeta.resourceName;
        }

        /// <summary>
        /// Texture records load their resourceName through GetTexture2D, which also falls back to
        /// the placeholder on a missing asset. For OBSERVER, the resource name is NULL_TEXTURE
        /// itself, so the placeholder is what it gets.
        /// </summary>
        public static Texture2D GetTexture(this ProductName productName)
        {
            var productMeta = productName.MetaFind();
            
            // Sprite records live inside an atlas and have no standalone Texture2D. They log an
            // error and get the placeholder instead.
            if(productMeta.artResourceType == ArtResourceType.Sprite)
            {
                ArchLogger.Error("[ProductConfig.GetTexture] {0} is Sprite. There is no Texture2D resource", productName);
                // This is a direct cast rather than the as-cast used in GetTexture2D. A missing
                // asset yields null, but an asset at this path that is not a Texture2D would throw
                // InvalidCastException.
                return (Texture2D)Resources.Load(NULL_TEXTURE);
            }

            return productMeta.GetTexture2D();
        }

        /// <summary>
        /// Only Sprite records reach Resources. Texture records log an error and return null
        /// without any load. A Sprite record whose atlas fails to load also ends up null, through
        /// ProductMeta.GetAtlas.
        /// </summary>
        public static UIAtlas GetAtlas(this ProductName productName)
        {
            var productMeta = productName.MetaFind();

            if(productMeta.artResourceType == ArtResourceType.Texture)
            {
                ArchLogger.Error("[ProductConfig.GetAtlas] {0} is Texture. There is no atlas", productName);
                return null;
            }

            return productMeta.GetAtlas();
        }

        /// <summary>
        /// Unlike GetAtlas, this does no kind check and loads nothing. It returns the raw atlas
        /// name, which is null for Texture records because they are created without an atlas.
        /// </summary>
        public static string GetAtlasName(this ProductName productName)
        {
            return productName.MetaFind().atlas;
        }

        /// <summary>
        /// This delegates to ProductMeta.GetLocalizationName. A set override key wins; otherwise
        /// the key is built from the product id. It never consults the art kind, so it works for
        /// Texture records too.
        /// </summary>
        public static string GetLocalizationName(this ProductName productName)
        {
            return productName.MetaFind().GetLocalizationName();
        }

        /// <summary>
        /// This resolves the description text, for example GEM_1200 reads
        /// "Lobby_LUI/Shop_Item_Desc/GMIP003".
        /// </summary>
        public static string GetLocalizationDesc(this ProductName productName)
        {
            return productName.MetaFind().GetLocalizationDesc();
        }

        /// <summary>
        /// This resolves the popup description. The pack and league-up entries carry override keys;
        /// all other entries use the id-based key.
        /// </summary>
        public static string GetLocalizationPopupDesc(this ProductName productName)
        {
            return productName.MetaFind().GetLocalizationPopupDesc();
        }

        /// <summary>
        /// This resolves the popup tooltip through the same override-or-default rule as the other
        /// localization getters.
        /// </summary>
        public static string GetLocalizationPopupTooltip(this ProductName productName)
        {
            return productName.MetaFind().GetLocalizationPopupTooltip();
        }

        /// <summary>
        /// This is the reverse lookup from store product id to enum. The cache is checked first;
        /// otherwise it scans the whole table and returns the key of the first record whose id
        /// matches. An unknown id returns NONE and is not cached, so each repeated miss rescans the
        /// table. A null id throws ArgumentNullException from Dictionary.ContainsKey. An empty id
        /// matches NONE's empty product id.
        /// </summary>
        public static ProductName GetProductName(string productId)
        {
            if(indexCache.ContainsKey(productId))
            {
                return indexCache[productId];
            }

            // The enumerator is used directly instead of foreach. Order follows Dictionary
            // enumeration, which the Dictionary contract does not define, so duplicate ids would
            // make the result depend on that order.
            var e = productMetaDic.GetEnumerator();

            while(e.MoveNext())
            {
                // string.Equals(string) is an ordinal, case-sensitive comparison, so "gmip001"
                // does not match "GMIP001".
                if(e.Current.Value.productId.Equals(productId))
                {
                    // Add cannot hit an existing key here, because the ContainsKey check above has
                    // just run and this is the only place that writes the cache.
                    indexCache.Add(productId, e.Current.Key);

                    return e.Current.Key;
                }
            }

            return ProductName.NONE;
        }

        /// <summary>
        /// ProductMeta is private, so only ProductConfig creates and reads these records. Its four
        /// public readonly fields are fixed at construction. The localization overrides are filled
        /// in by the fluent setters while the table initializer runs. Each instance is shared by
        /// every lookup that returns it.
        /// </summary>
        private class ProductMeta
        {
            /// <summary>
            /// This is the store product id. It is the reverse-lookup key for GetProductName and
            /// the suffix of every default localization key.
            /// </summary>
            public readonly string productId;
            public readonly ArtResourceType artResourceType;
            /// <summary>
            /// For Sprite records this is a sprite name inside the atlas. For Texture records it is
            /// a Resources path loaded directly by GetTexture2D.
            /// </summary>
            public readonly string resourceName;
            public readonly string atlas;

            /// <summary>
            /// These four hold override localization keys. Null means the matching getter builds
            /// its default key from productId instead.
            /// </summary>
            private string localizationName;
            private string localizationDesc;
            private string localizationPopupDesc;
            private string localizationPopupTooltip;

            /// <summary>
            /// The constructor is private so records can only come from the two Create overloads.
            /// </summary>
            private ProductMeta(string productId, ArtResourceType artResource, string resourceName, string atlas)
            {
                this.productId = productId;
                this.artResourceType = artResource;
                this.resourceName = resourceName;
                this.atlas = atlas;
            }

            /// <summary>
            /// The atlas parameter defaults to null, which is appropriate only for Texture records.
            /// A Sprite record created without an atlas would make GetAtlas load "Atlas/" and
            /// return null.
            /// </summary>
            public static ProductMeta Create(string productId, ArtResourceType artResourceType, string resourceName, string atlas = null)
            {
                return new ProductMeta(productId, artResourceType, resourceName, atlas);
            }

            /// <summary>
            /// This builds a record for a product with no art of its own, as used by OBSERVER.
            /// GetTexture then returns the placeholder texture, while GetSpriteName and GetAtlas
            /// log errors.
            /// </summary>
            public static ProductMeta Create(string productId)
            {
                return new ProductMeta(productId, ArtResourceType.Texture, NULL_TEXTURE, null);
            }

            /// <summary>
            /// Each setter returns this so it can be chained onto Create inside the table
            /// initializer. The setters change the record in place, so a value set on a shared
            /// record such as NULL_META would apply to every lookup that falls back to it.
            /// </summary>
            public ProductMeta SetLocalizationName(string localizationName)
            {
                this.localizationName = localizationName;

                return this;
            }

            public ProductMeta SetLocalizationDesc(string localizationDesc)
            {
                this.localizationDesc = localizationDesc;

                return this;
            }

            public ProductMeta SetLocalizationPopupDesc(string localizationPopupDesc)
            {
                this.localizationPopupDesc = localizationPopupDesc;

                return this;
            }

            public ProductMeta SetLocalizationPopupTooltip(string localizationPopupTooltip)
            {
                this.localizationPopupTooltip = localizationPopupTooltip;
                
                return this;
            }

            /// <summary>
            /// This loads resourceName as a Texture2D. If that fails, it logs an error and falls
            /// back to the placeholder. If the placeholder asset is also missing, the method
            /// returns null.
            /// </summary>
            public Texture2D GetTexture2D()
            {
                var texture2d = Resources.Load<Texture2D>(this.resourceName);

                if(texture2d != null)
                {
                    return texture2d;
                }

                ArchLogger.Error("[ProductMeta.GetTexture2D] {0} is not valid resource.", this.resourceName);

                return Resources.Load(NULL_TEXTURE) as Texture2D;
            }

            public UIAtlas GetAtlas()
            {
                // The load path is "Atlas/" followed by the atlas name. For example, the
                // potential-skill entries load "Atlas/PotentialIcons".
                var atlas = Resources.Load<UIAtlas>(string.Format("{0}/{1}", "Atlas", this.atlas));

                if(atlas != null)
                {
                    return atlas;
                }

                // A null atlas is logged as "NULL", so the message stays readable when a Sprite
                // record was created without one.
                ArchLogger.Error("[ProductMeta.GetTexture2D] {0} is not valid resource.", this.atlas ?? "NULL");

                return null;
            }

            /// <summary>
            /// The key is either the override or the id-based default. For example, GOLD_5600 reads
            /// "Lobby_LUI/Shop_Item_Name/GDGM001" and POTENTIAL_SKILL_AMBUSH reads
            /// "Skill_Name/6002". For the pack entries, the literal text set through
            /// SetLocalizationName is passed straight to LocalizationDB.Dynamic.
            /// </summary>
            public string GetLocalizationName()
            {
                if(this.localizationName != null)
                {
                    return LocalizationDB.Dynamic(this.localizationName);
                }

                return LocalizationDB.Dynamic($"Lobby_LUI/Shop_Item_Name/{this.productId}");
            }

            /// <summary>
            /// This follows the same rule as GetLocalizationName, with the "Shop_Item_Desc" segment
            /// in the default key.
            /// </summary>
            public string GetLocalizationDesc()
            {
                if(this.localizationDesc != null)
                {
                    return LocalizationDB.Dynamic(this.localizationDesc);
                }

                return LocalizationDB.Dynamic($"Lobby_LUI/Shop_Item_Desc/{this.productId}");
            }

            /// <summary>
            /// For example, CHARACTER_PACK reads its override
            /// "Lobby_LUI/Shop_Item_PopUp_Desc/CharacterPack", while GEM_500 falls back to
            /// "Lobby_LUI/Shop_Item_PopUp_Desc/GMIP002".
            /// </summary>
            public string GetLocalizationPopupDesc()
            {
                if(this.localizationPopupDesc != null)
                {
                    return LocalizationDB.Dynamic(this.localizationPopupDesc);
                }

                return LocalizationDB.Dynamic($"Lobby_LUI/Shop_Item_PopUp_Desc/{this.productId}");
            }

            /// <summary>
            /// EXPERT_RESEARCH_SUPPORT sets an override equal to the string the default branch
            /// would build from "AR002", so both branches resolve the same key for it.
            /// </summary>
            public string GetLocalizationPopupTooltip()
            {
                if(this.localizationPopupTooltip != null)
                {
                    return LocalizationDB.Dynamic(this.localizationPopupTooltip);
                }

                return LocalizationDB.Dynamic($"Lobby_LUI/Shop_Item_PopUp_Tooltip/{this.productId}");
            }
        }
    }
}
