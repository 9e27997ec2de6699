/// <summary>
/// Container tabs, numbered implicitly from None 0 to MysteryPC 7.
/// </summary>
public enum ContainerTab 
{
    None,
    Default,
    Character,
    Shop,
    Dictionary,
    Collection,
    Friend,
    MysteryPC,
}
