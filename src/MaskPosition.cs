/// <summary>
/// Mask positions, numbered implicitly from None 0 to Record 9.
/// </summary>
public enum MaskPosition
{
    None,
    PopUp,
    MainCharacter,
    SelectCharacter1,
    Upgrade,
    MailBox,
    Dictionary,
    Frame,
    Revival,
    Record,
}
