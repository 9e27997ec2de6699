/// <summary>
/// Formats a value to at most two decimals, appending % when the ability's name contains RATE.
/// </summary>
public static class ItemBaseAbilityExtension
{
    public static string StringFormat(this ItemBaseAbility itemBaseAbility, float value)
    {
        if (itemBaseAbility.ToString().Contains("RATE"))
        {
            return string.Format("{0:0.##}%", value);
        }

        return string.Format("{0:0.##}", value);
    }
}
