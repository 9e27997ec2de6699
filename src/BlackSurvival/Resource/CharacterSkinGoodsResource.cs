/*
 * Resolves a character-skin goods item to its skin texture or its profile picture through
 * GameDB.character. Both methods take a numeric skin id from the texture field, or from subType
 * when texture is null. They return NULL_TEXTURE when the resource is not of texture type or the
 * lookup finds nothing.
 */
using UnityEngine;

using BlackSurvival.Model;

namespace BlackSurvival.Resource
{
    public class CharacterSkinGoodsResource : GoodsResource
    {
        public CharacterSkinGoodsResource()
        {
            artResourceType = ArtResourceType.Texture;
        }

        public override Texture GetTexture()
        {
            if (artResourceType != ArtResourceType.Texture)
            {
                ArchLogger.Error("This goods is not texture type.");
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            // int.TryParse sets the result to 0 when parsing fails, so text that is not a number
            // looks up id 0 rather than throwing.
            int tmpConvert = 0;
            if (texture != null)
            {
                int.TryParse(texture, out tmpConvert);
            }
            else
            {
                int.TryParse(subType, out tmpConvert);
            }

            Texture tex = GameDB.character.GetSkinTexture(tmpConvert);

            if (tex == null)
            {
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            return tex;
        }

        /// <summary>
        /// Parses the id the same way as GetTexture but asks GetProfileSprite instead, and it
        /// requires GameDB.character to be loaded already.
        /// </summary>
        public Texture GetProfileTexture()
        {
            if (artResourceType != ArtResourceType.Texture)
            {
                ArchLogger.Error("This goods is not texture type.");
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            int tmpConvert = 0;
            if (texture != null)
            {
                int.TryParse(texture, out tmpConvert);
            }
            else
            {
                int.TryParse(subType, out tmpConvert);
            }

            Texture tex = GameDB.character.GetProfileSprite(tmpConvert);

            if (tex == null)
            {
                return Resources.Load<Texture>(NULL_TEXTURE);
            }

            return tex;
        }
    }
}
