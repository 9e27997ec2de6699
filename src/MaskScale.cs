/// <summary>
/// Mask size categories, numbered implicitly from None 0 to Record 8.
/// </summary>
public enum MaskScale
{
    None,
    Profile,    // 120
    MailBox,    // 125
    SmallButton,    // 150
    MiddleButton,   // 200
    LargeButton,    // 250
    PopUp,          // 400
    Frame,          // 730
    Record,         // 1050
}
