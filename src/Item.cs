/// <summary>
/// Declares an enum with no named members, so only its default value 0 exists.
/// </summary>
public enum Item
{
}
