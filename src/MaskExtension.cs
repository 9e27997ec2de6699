/// <summary>
/// Maps mask shapes and positions to the width, height, x and y that AlphaMask.SetMask puts into
/// the texture's uvRect, each through a plain switch.
/// </summary>
public static class MaskExtension {
	
    /// <summary>
    /// Supplies the uvRect width; LargeButton and any unlisted shape give 0.
    /// </summary>
    public static float GetWidth(this MaskScale maskType) {
		switch (maskType) {
		case MaskScale.Profile:
			return 3.26f;
		case MaskScale.SmallButton:
			return 2.358f;
        case MaskScale.MiddleButton:
            return 1.7f;
        case MaskScale.LargeButton:
            return 0;
        case MaskScale.MailBox:
            return 3.5f;
        case MaskScale.PopUp:
            return 0.688f;
        case MaskScale.Frame:
            return 1.054f;
        case MaskScale.Record:
            return 1.25f;
        default:
            return 0;
		}
	}
	
	/// <summary>
	/// Supplies the uvRect height case for case with GetWidth; LargeButton and unlisted shapes give
	/// 0 here as well.
	/// </summary>
	public static float GetHight(this MaskScale maskType) {
		switch (maskType) {
		case MaskScale.Profile:
			return 1.396f;
		case MaskScale.SmallButton: 
			return 2.765f;
        case MaskScale.MiddleButton:
            return 2.9f;
        case MaskScale.LargeButton:
            return 0;
        case MaskScale.MailBox:
            return 2.65f;
        case MaskScale.PopUp:
            return 0.6f;
        case MaskScale.Frame:
            return 0.545f;
        case MaskScale.Record:
            return 2.9f;
        default:
            return 0;
		}
	}

	/// <summary>
	/// Supplies the uvRect x offset; any position not listed gives 0. For example, Frame with Frame
	/// yields Rect(-0.056, 0.25, 1.054, 0.545).
	/// </summary>
	public static float GetRextX(this MaskPosition maskPosition) {
		switch (maskPosition) {
		case MaskPosition.MainCharacter:
			return -0.9667f;
		case MaskPosition.SelectCharacter1:
			return -0.5064f;
		case MaskPosition.Upgrade:
			return -1.05f;
        case MaskPosition.MailBox:
            return 0.05f;
        case MaskPosition.Dictionary:
            return -0.33f;
        case MaskPosition.Frame:
            return -0.056f;
        case MaskPosition.PopUp:
            return 0.1567f;
        case MaskPosition.Revival:
            return -1.047f;
        case MaskPosition.Record:
            return -0.57f;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Supplies the uvRect y offset. MailBox and Dictionary share -1.6, and Upgrade and Revival
	/// share -0.192, although their x values differ.
	/// </summary>
	public static float GetRextY(this MaskPosition maskPosition) {
		switch (maskPosition) {
		case MaskPosition.MainCharacter:
			return -1.4f;
		case MaskPosition.SelectCharacter1:
			return -0.3155f;
		case MaskPosition.Upgrade:
			return -0.192f;
		case MaskPosition.MailBox:
			return -1.6f;
		case MaskPosition.Dictionary:
			return -1.6f;
		case MaskPosition.Frame:
			return 0.25f;
        case MaskPosition.PopUp:
            return 0.199f;
        case MaskPosition.Revival:
            return -0.192f;
        case MaskPosition.Record:
            return -2.2f;
        default:
			return 0;
		}
	}
}
