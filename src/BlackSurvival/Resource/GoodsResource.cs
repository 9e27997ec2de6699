/*
 * Decides which art a shop or inventory good displays. A static table maps each GoodsType to
 * subtype keys. Get returns an exact subtype entry as the same shared instance every time. Failing
 * that, it clones the "*" template for that type and fills it from GameDB.product lookups in
 * WildCardImpliment; if neither exists it returns the shared NONE instance. Entries are configured
 * with chained private setters that return this. Callers read GetArtResourceType and then use
 * either GetAtlas and GetSprite or GetTexture. ThumbnailGoodsResource adds a thumbnail path and
 * flags that choose between the web resource cache and the asset bundle. Failed texture loads fall
 * back to NULL_TEXTURE.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using BlackSurvival.Resource;
using UnityEngine;

namespace BlackSurvival.Resource
{
    public class GoodsResource
    {
        /// <summary>
        /// SO 리소스가 유효하지 않을때 띄워줄 기본 텍스쳐
        /// </summary>
        protected const string NULL_TEXTURE = "Icon/rainbow";
        /// <summary>
        /// Atlas paths used by the Sprite entries in the table and by the potential-skill case in
        /// WildCardImpliment.
        /// </summary>
        private const string ATLAS_COMMON = "Atlas/Common";
        private const string ATLAS_POTENTIAL = "Atlas/PotentialIcons";
        private const string ATLAS_LOBBY_UI_4th = "Atlas/LobbyUI_4th";
        /// <summary>
        /// 상품 타입 별로 어떤 리소스를 받아와야 하는지 기입.
        /// 와일드카드(*)를 추가하면 SubType과 관계없이 해당 리소스를 반환
        /// </summary>
        private static readonly Dictionary<GoodsType, Dictionary<string, GoodsResource>> dic = new Dictionary
            <GoodsType, Dictionary<string, GoodsResource>>()
        {
            {
                GoodsType.ASSET, new Dictionary<string, GoodsResource>()
                {
                    {AssetType.GOLD.ToString(), new GoodsResource().Sprite(ATLAS_COMMON, "Common_Icon_Gold")},
                    {AssetType.GEM.ToString(), new GoodsResource().Sprite(ATLAS_COMMON, "Common_Icon_Gem")},
                    {AssetType.BEARPOINT.ToString(), new GoodsResource().Sprite(ATLAS_COMMON, "Common_Icon_BearPoint")},
                    {AssetType.ACCESS_CODE.ToString(), new GoodsResource().Sprite(ATLAS_COMMON, "Common_Icon_Accesscode")},
                    {AssetType.CREDIT.ToString(), new GoodsResource().Sprite(ATLAS_COMMON, "Common_Icon_Credit")},
                    {AssetType.MILEAGE.ToString(), new GoodsResource().Sprite(ATLAS_COMMON, "Common_Icon_Mileage")},
                }
            },
            {
                GoodsType.FURNITURE, new Dictionary<string, GoodsResource>()
                {
                    {"*", new ThumbnailGoodsResource().WebResource().ThumTexturePath("/Thum_")},
                }
            },
            {
                GoodsType.BACKGROUND, new Dictionary<string, GoodsResource>()
                {
                    {"*", new ThumbnailGoodsResource().WebResource(false).ThumTexturePath("/Thum_")},
                }
            },
            {
                GoodsType.ANNOUNCE, new Dictionary<string, GoodsResource>()
                {
                    {"*", new AnnounceGoodsResource().ThumTexturePath("/Thum_").TexturePath("AnnounceResource/")},
                }
            },
            {
                GoodsType.LANTERN, new Dictionary<string, GoodsResource>()
                {
                    {"*", new ThumbnailGoodsResource().WebResource()},
                }
            },
            {
                GoodsType.SUPPLY_BOX, new Dictionary<string, GoodsResource>()
                {
                    {SupplyBoxType.OFFENSIVE_BOX.ToString(), new GoodsResource().Sprite(ATLAS_LOBBY_UI_4th, "Lobby_Shop_Item_SBGM001")},
                    {SupplyBoxType.DEFENSIVE_BOX.ToString(), new GoodsResource().Sprite(ATLAS_LOBBY_UI_4th, "Lobby_Shop_Item_SBGM002")},
                    {SupplyBoxType.ICE_BOX.ToString(), new GoodsResource().Sprite(ATLAS_LOBBY_UI_4th, "Lobby_Shop_Item_SBGM003")},
                }
            },
            {
                GoodsType.CHARACTER, new Dictionary<string, GoodsResource>()
                {
                    {"*", new CharacterSkinGoodsResource()},
                }
            },
            {
                GoodsType.CHARACTER_SKIN, new Dictionary<string, GoodsResource>()
                {
                    {"*", new CharacterSkinGoodsResource()},
                }
            },
            {
                GoodsType.LIVE2D_SKIN, new Dictionary<string, GoodsResource>()
                {
                    {"*", new CharacterSkinGoodsResource()},
                }
            },
            {
                GoodsType.POTENTIAL_SKILL, new Dictionary<string, GoodsResource>()
                {
                    {"*", new GoodsResource()},
                }
            },
            {
                GoodsType.LIVE2D_SKIN_TICKET, new Dictionary<string, GoodsResource>()
                {
                    {"*", new ThumbnailGoodsResource().ThumTexturePath("CharProfile_").TexturePath("CharFull_")}
                }
            },
        };

        #region Creation

        /// <summary>
        /// A plain instance with no atlas, sprite or texture. It is shared by every lookup whose
        /// goods type is missing from the table or has neither a matching key nor a "*" entry.
        /// </summary>
        private static GoodsResource NONE = new GoodsResource();

        /// <summary>
        /// 상품 타입과 sub type에 따른 리소스 인스턴스를 얻어옴
        /// </summary>
        /// <param name="goodsType"></param>
        /// <param name="subType"></param>
        /// <returns></returns>
        public static GoodsResource Get(GoodsType goodsType, string subType)
        {
            // Get(ASSET, "GOLD") hits an exact key and returns the gold sprite entry.
            // Get(FURNITURE, "x") falls through to "*". Get(ASSET, "unknown") finds no "*" under
            // ASSET and returns NONE. A null subType makes Dictionary.ContainsKey throw
            // ArgumentNullException.
            if (dic.ContainsKey(goodsType))
            {
                if (dic[goodsType].ContainsKey(subType))
                    return dic[goodsType][subType];

                if (dic[goodsType].ContainsKey("*"))
                    return WildCardImpliment(goodsType, subType, dic[goodsType]["*"]);
            }

            return NONE;
        }

        /// <summary>
        /// Clones the template so per-subtype values stay off the shared entry. Each case sets the
        /// subtype and, where a database record is found, overrides the texture name. When no
        /// record exists, texture stays null and the getters fall back to subType as the resource
        /// name.
        /// </summary>
        private static GoodsResource WildCardImpliment(GoodsType goodsType, string subType, GoodsResource goodsResource)
        {
            switch (goodsType)
            {
                case GoodsType.FURNITURE:
                    // Cloning as ThumbnailGoodsResource keeps the template's thumbnail path and
                    // web flags, because the subclass Clone override copies them.
                    var furniture = goodsResource.Clone<ThumbnailGoodsResource>();
                    FurnitureType furnitueType = GameDB.product.FindFurniture(subType);
                    furniture.SubType(subType);
                    if (furnitueType != null)
                    {
                        // Furniture textures are named by the numeric code of the record, not by
                        // the subtype string.
                        furniture.Texture(furnitueType.code.ToString());
                    }
                    return furniture;
                
                case GoodsType.BACKGROUND:
                    var background = goodsResource.Clone<ThumbnailGoodsResource>();
                    BackgroundType backgroundType = GameDB.product.FindBackground(subType);
                    background.SubType(subType);
                    if (backgroundType != null)
                    {
                        background.Texture(backgroundType.texture);
                    }
                    return background;
                
                case GoodsType.ANNOUNCE:
                    var announce = goodsResource.Clone<AnnounceGoodsResource>();
                    AnnounceGoodsType announceType = GameDB.product.FindAnnounce(subType);
                    announce.SubType(subType);
                    if (announceType != null)
                    {
                        announce.Texture(announceType.texture);
                        // The announce record's texture name is applied to both the full texture
                        // and the thumbnail.
                        announce.ThumTexture(announceType.texture);
                    }
                    return announce;
                
                case GoodsType.LANTERN:
                    var lantern = goodsResource.Clone<ThumbnailGoodsResource>();
                    LanternType lanternType = GameDB.product.FindLantern(subType);
                    lantern.SubType(subType);
                    if (lanternType != null)
                    {
                        lantern.Texture(lanternType.texture);
                    }
                    return lantern;
                
                case GoodsType.CHARACTER:
                    var character = goodsResource.Clone<CharacterSkinGoodsResource>();
                    character.SubType(subType);
                    // The subtype is parsed as an integer character id, so a non-numeric subtype
                    // makes Convert.ToInt32 throw FormatException. The id's default skin id
                    // becomes the texture name.
                    character.Texture(GameDB.character.GetDefaultSkinType(Convert.ToInt32(subType)).ToString());
                    return character;

                case GoodsType.CHARACTER_SKIN:
                case GoodsType.LIVE2D_SKIN:
                    // Skins need no database lookup; only the subtype is carried on the clone.
                    var characterSkin = goodsResource.Clone<CharacterSkinGoodsResource>();
                    characterSkin.SubType(subType);
                    return characterSkin;

                case GoodsType.LIVE2D_SKIN_TICKET:
                    var ticket = goodsResource.Clone<ThumbnailGoodsResource>();
                    // For subtype "123", PadLeft gives "00123". With the template's prefixes, the
                    // thumbnail loads "CharProfile_00123" and the full texture "CharFull_00123".
                    // Subtypes already five or more characters long are left unchanged.
                    ticket.SubType(subType.PadLeft(5, '0'));
                    return ticket;

                case GoodsType.POTENTIAL_SKILL:
                    var potentialSkill = goodsResource.Clone<GoodsResource>();
                    PotentialSkillData potentialSkillData = GameDB.product.FindPotentialSkillData(subType);
                    potentialSkill.SubType(subType);
                    if (potentialSkillData != null)
                    {
                        // The sprite name ends with the record's characterSpecialty. If there is
                        // no record, the clone keeps the template's bare settings with no atlas or
                        // sprite.
                        potentialSkill.Sprite(ATLAS_POTENTIAL, string.Format("Ingame_Abil_Icon_Char_{0}", potentialSkillData.characterSpecialty));
                    }
                    return potentialSkill;
            }

            // Every goods type with a "*" entry in the table has its own case above, so this line
            // runs only for a "*" type added without a matching case.
            return goodsResource.Clone<GoodsResource>().SubType(subType);
        }

        /// <summary>
        /// Each setter returns this so that the table initializer and WildCardImpliment can chain
        /// calls.
        /// </summary>
        private GoodsResource SubType(string subType)
        {
            this.subType = subType;
            return this;
        }

        /// <summary>
        /// Switches the art type to Sprite. Sprite and Texture both overwrite artResourceType, so
        /// whichever is called last decides which getters succeed.
        /// </summary>
        private GoodsResource Sprite(string atlas, string sprite)
        {
            this.artResourceType = ArtResourceType.Sprite;
            this.atlas = atlas;
            this.sprite = sprite;
            return this;
        }

        /// <summary>
        /// 텍스쳐를 불러올 경우 gameDB에 사용되는 ID와 다른 이름을 리소스명으로 사용할 경우 기입.
        /// </summary>
        /// <param name="texture"></param>
        /// <returns></returns>
        private GoodsResource Texture(string texture)
        {
            // If Texture is never called, texture stays null and GetTexture loads by subType
            // instead.
            this.artResourceType = ArtResourceType.Texture;
            this.texture = texture;
            return this;
        }

        private GoodsResource TexturePath(string texturePath)
        {
            // Prefix placed before the texture or subtype name when a path is built; it does not
            // change artResourceType.
            this.texturePath = texturePath;
            return this;
        }

        #endregion Creation


        protected ArtResourceType artResourceType;
        protected string atlas;
        protected string sprite;
        /// <summary>
        /// Starts as an empty string, so a texture lookup without a subtype uses the path prefix
        /// alone.
        /// </summary>
        protected string subType = string.Empty;

        protected String texturePath;
        protected string texture;

        protected bool AssetBundle;

        public ArtResourceType GetArtResourceType()
        {
            return artResourceType;
        }

        /// <summary>
        /// Loads from Resources at texturePath followed by texture, or by subType when texture is
        /// null. For example, prefix "Icon/" with texture "a" loads "Icon/a". A null prefix formats
        /// as empty. A wrong art type or a failed load both return the NULL_TEXTURE asset.
        /// </summary>
        public virtual Texture GetTexture()
        {
            if (this.artResourceType != ArtResourceType.Texture)
            {
                ArchLogger.Error("This goods is not texture type.");
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            Texture texture;
            if (this.texture != null)
            {
                // Logs the full resource path before loading, only on the branch where an explicit
                // texture name is set.
                ArchLogger.DebugRed(string.Format("{0}{1}", texturePath, this.texture));
                texture = Resources.Load<Texture>(string.Format("{0}{1}", texturePath, this.texture));
            }
            else
            {
                texture = Resources.Load<Texture>(string.Format("{0}{1}", texturePath, this.subType));
            }
            
            if (texture == null)
            {
                return Resources.Load<Texture>(NULL_TEXTURE);
            }
            return texture;
        }
        
        /// <summary>
        /// On a non-sprite entry, both sprite getters log an error and return an empty string
        /// rather than null.
        /// </summary>
        public virtual String GetAtlas()
        {
            if (this.artResourceType != ArtResourceType.Sprite)
            {
                ArchLogger.Error("This goods is not sprite type.");
                return string.Empty;
            }
            return this.atlas;
        }

        public virtual String GetSprite()
        {
            if (this.artResourceType != ArtResourceType.Sprite)
            {
                ArchLogger.Error("This goods is not sprite type.");
                return string.Empty;
            }
            return this.sprite;
        }

        /// <summary>
        /// The new() constraint lets the caller choose the concrete type of the copy. Cloning into
        /// a base GoodsResource keeps only the base fields copied here.
        /// </summary>
        protected virtual T Clone<T>() where T : GoodsResource, new()
        {
            T newObject = new T();
            newObject.subType = this.subType;
            newObject.artResourceType = this.artResourceType;
            newObject.atlas = this.atlas;
            newObject.sprite = this.sprite;
            newObject.texturePath = this.texturePath;
            newObject.texture = this.texture;
            return newObject;
        }
    }
    
    /// <summary>
    /// Adds a separate thumbnail path and two flags that pick the source for the full texture and
    /// the thumbnail independently.
    /// </summary>
    public class ThumbnailGoodsResource : GoodsResource
    {
        private string thumTexturePath;

        /// <summary>
        /// Both flags start false, so both images come from the asset bundle unless WebResource is
        /// called.
        /// </summary>
        private bool webTexture = false;
        private bool webThumnail = false;

        /// <summary>
        /// Also forces the art type to Texture, so entries set up this way accept texture calls
        /// even when no database texture name is found.
        /// </summary>
        internal ThumbnailGoodsResource ThumTexturePath(string thumTexturePath)
        {
            this.thumTexturePath = thumTexturePath;
            this.artResourceType = ArtResourceType.Texture;
            return this;
        }

        /// <summary>
        /// 외부 서버에 있으면 true, 아니면 AssetBundle에 있음
        /// </summary>
        /// <returns></returns>
        public ThumbnailGoodsResource WebResource(bool webTexture = true, bool webThumnail = true)
        {
            this.webTexture = webTexture;
            this.webThumnail = webThumnail;
            return this;
        }

        public virtual Texture GetThumTexture()
        {
            if (this.artResourceType != ArtResourceType.Texture)
            {
                ArchLogger.Error("This goods is not texture type.");
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            string textureName = texture != null ? texture : subType;

            Texture2D texture2D;

            // The web path is WEB_RESOURCE_PATH, a slash, the thumbnail prefix, the name and
            // ".png". The cache's result is returned directly, without the NULL_TEXTURE fallback
            // used by the other branch.
            if (webThumnail)
            {
                return SingletonMonoBehaviour<LocalResourceCache>.Instance.GetTexture(string.Format("{0}/{1}{2}.png", WebResourceDB.WEB_RESOURCE_PATH, thumTexturePath, textureName));
            }
            else
            {
                // For a LIVE2D ticket with subtype "00123", this loads "CharProfile_00123" from
                // the asset bundle.
                texture2D = SingletonMonoBehaviour<AssetBundleManager>.Instance.DynamicLoadForm<Texture2D>(string.Format("{0}{1}", thumTexturePath, textureName));
                
                if (texture2D == null)
                {
                    return Resources.Load<Texture>(NULL_TEXTURE);
                }

                return texture2D;
            }
        }

        /// <summary>
        /// Replaces the base Resources load. On the non-web path it first checks that the asset
        /// bundle has the resource, and otherwise asks the web cache for the same prefix and name
        /// as a .png. Only that non-web path falls back to NULL_TEXTURE.
        /// </summary>
        public override Texture GetTexture()
        {
            if (this.artResourceType != ArtResourceType.Texture)
            {
                ArchLogger.Error("This goods is not texture type.");
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            string textureName = texture != null ? texture : subType;
            
            Texture2D texture2D;
            
            if (webTexture)
            {
                return SingletonMonoBehaviour<LocalResourceCache>.Instance.GetTexture(string.Format("{0}/{1}{2}.png", WebResourceDB.WEB_RESOURCE_PATH, texturePath, textureName));
            }
            else
            {
                var dynamicPath = string.Format("{0}{1}", texturePath, textureName);
                if (SingletonMonoBehaviour<AssetBundleManager>.Instance.IsDynamicResourceExists(dynamicPath))
                {
                    texture2D = SingletonMonoBehaviour<AssetBundleManager>.Instance.DynamicLoadForm<Texture2D>(dynamicPath);
                }
                else
                {
                    texture2D = SingletonMonoBehaviour<LocalResourceCache>.Instance.GetTexture(string.Format("{0}/{1}{2}.png", WebResourceDB.WEB_RESOURCE_PATH, texturePath, textureName));
                }

                if (texture2D == null)
                {
                    return Resources.Load<Texture>(NULL_TEXTURE);
                }
                
                return texture2D;
            }
        }

        /// <summary>
        /// The base method creates T and copies the shared fields. The thumbnail fields are copied
        /// only when T is itself a ThumbnailGoodsResource, and the cast goes through object so the
        /// generic T can be converted to that subclass.
        /// </summary>
        protected override T Clone<T>()
        {
            T newObject = base.Clone<T>();
            if (newObject is ThumbnailGoodsResource)
            {
                ThumbnailGoodsResource thumbnailGoodsResource = (ThumbnailGoodsResource) (object) newObject;
                thumbnailGoodsResource.thumTexturePath = this.thumTexturePath;
                thumbnailGoodsResource.webTexture = this.webTexture;
                thumbnailGoodsResource.webThumnail = this.webThumnail;
            }

            return newObject;
        }
    }
}
