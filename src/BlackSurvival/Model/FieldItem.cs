/*
 * An item in the field or carried by a character, identified by field code and item id, with
 * quantity, added offence or defence and attached items. The display helpers resolve ItemData from
 * GameDB on each call, return empty text when the item is unknown or not equipable, and mark
 * bonuses with colour tags.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class FieldItem
    {
        [JsonProperty("fic")]
        public string fieldItemCode;

        [JsonProperty("itm")]
        public int item;

        [JsonProperty("qty")]
        public int quantity;

        [JsonProperty("lqt")]
        public int loadingQuantity;

        [JsonProperty("ofa")]
        public float offenceAdd;

        [JsonProperty("dfa")]
        public float defenceAdd;

        [JsonProperty("usl")]
        public bool useSilencer;

        [JsonProperty("wab")]
        public bool weaponAlmostBroken;

        [JsonProperty("ati")]
        public List<int> attachedItem;

        [JsonIgnore]
        public ItemData ItemData
        {
            get { return GameDB.item.Find(item); }
        }

        /// <summary>
        /// MemberwiseClone copies every field; only attachedItem gets a new list, so the copy's
        /// attachments can change without touching the original. Callers must cast the returned
        /// object.
        /// </summary>
        public object DeepCopy()
        {
            FieldItem copy = (FieldItem)MemberwiseClone();
            if (attachedItem != null)
            {
                copy.attachedItem = new List<int>(attachedItem);
            }
            return copy;
        }

        /// <summary>
        /// Weapons use offenceAdd and every other item type uses defenceAdd; ItemData must be
        /// non-null, which the public helpers check first.
        /// </summary>
        private float GetAddPoint()
        {
            return ItemData.itemType == ItemType.WEAPON ? offenceAdd : defenceAdd;
        }

        public string GetFieldCompleteName()
        {
            ItemData data = ItemData;
            if (data == null)
            {
                return string.Empty;
            }

            // Stackable items with more than one unit append the count, as in "Name x3"; a
            // quantity of 1 shows the plain name.
            if (data.IsStackableItem() && quantity > 1)
            {
                return string.Format("{0} x{1}", data.GetItemColorName(), quantity);
            }

            return data.GetItemColorName();
        }

        public string GetFieldActivePoint()
        {
            ItemData data = ItemData;
            if (data == null || !data.IsEquipable())
            {
                return string.Empty;
            }

            // Base active point plus the bonus: 10 and 2.5 give "12.5".
            return (data.GetActivePoint() + GetAddPoint()).ToString();
        }

        public string GetFieldCompletePoint()
        {
            ItemData data = ItemData;
            if (data == null || !data.IsEquipable())
            {
                return string.Empty;
            }

            // A positive bonus gets an explicit plus sign and a negative one already carries its
            // minus, each in its own colour tag: base 10 with 3 shows "10(+3)", with -2 shows
            // "10(-2)"; a zero bonus shows only the base.
            float add = GetAddPoint();
            if (add > 0)
            {
                return string.Format("{0}([54CA58]+{1}[-])", data.GetActivePoint(), add);
            }
            else if (add < 0)
            {
                return string.Format("{0}([F22613]{1}[-])", data.GetActivePoint(), add);
            }

            return data.GetActivePoint().ToString();
        }
    }
}
