/// <summary>
/// Holds Left as the integer value of the shop's RECOMMEND state.
/// </summary>
public static class Wing
{
	public const int Left = (int)ShopContainerView.ShopState.RECOMMEND;
}
