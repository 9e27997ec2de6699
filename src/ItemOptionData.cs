/*
 * Maps an ability to whether lower values are better, and supplies its localized name, keyed by
 * the enum's integer, and a colour string for a value.
 */
using Newtonsoft.Json;

public class ItemOptionData
{
    [JsonProperty("bst")]
    public readonly ItemBaseAbility itemBaseAbility;

    [JsonProperty("ngo")]
    public readonly bool negativeIsGood;

    public string GetPropertyName()
    {
        return LocalizationDB.Dynamic(string.Format("item_option/{0}", (int)itemBaseAbility));
    }

    public string GetColor(float value)
    {
        if (value == 0f)
        {
            return "FFFFFF";
        }

        // negativeIsGood flips the test, so -5 counts as good for such an option and 0 never
        // reaches here.
        bool good = negativeIsGood ? value < 0f : value > 0f;
        return good ? "54CA58" : "F22613";
    }
}
