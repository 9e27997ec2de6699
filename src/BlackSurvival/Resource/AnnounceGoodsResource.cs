/*
 * Resolves an announcement goods item to its thumbnail texture, which is fetched from the local
 * web-resource cache. The path prefix is set through ThumTexturePath and an optional file name
 * through ThumTexture; both setters return the instance so calls can be chained. A missing
 * texture, or a resource that is not of texture type, yields NULL_TEXTURE.
 */
using UnityEngine;

using BlackSurvival.Model;

namespace BlackSurvival.Resource
{
    public class AnnounceGoodsResource : GoodsResource
    {
        /// <summary>
        /// Joined to the file name with no separator, so a folder prefix must end with a slash.
        /// </summary>
        private string thumTexturePath;
        private string thumTexture;

        public AnnounceGoodsResource()
        {
            artResourceType = ArtResourceType.Texture;
        }

        internal AnnounceGoodsResource ThumTexturePath(string thumTexturePath)
        {
            this.thumTexturePath = thumTexturePath;
            this.artResourceType = ArtResourceType.Texture;
            return this;
        }

        public AnnounceGoodsResource ThumTexture(string thumTexture)
        {
            this.thumTexture = thumTexture;
            this.artResourceType = ArtResourceType.Texture;
            return this;
        }

        public Texture GetThumTexture()
        {
            if (artResourceType != ArtResourceType.Texture)
            {
                ArchLogger.Error("This goods is not texture type.");
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            Texture2D tex;
            // Falls back to subType for the file name: with prefix "ann/" and subType "7", the
            // path is WEB_RESOURCE_PATH + "/ann/7.png".
            string thumTexture = this.thumTexture != null ? this.thumTexture : subType;
            tex = LocalResourceCache.Instance.GetTexture($"{WebResourceDB.WEB_RESOURCE_PATH}/{thumTexturePath}{thumTexture}.png");

            if (tex == null)
            {
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            return tex;
        }

        /// <summary>
        /// Copies thumTexturePath onto the clone when the clone is an AnnounceGoodsResource;
        /// everything else comes from base.Clone.
        /// </summary>
        protected override T Clone<T>()
        {
            T item = base.Clone<T>();

            if (item is AnnounceGoodsResource)
            {
                AnnounceGoodsResource announceResource = item as AnnounceGoodsResource;
                announceResource.thumTexturePath = this.thumTexturePath;
            }
            
            return item;
        }
    }
}
