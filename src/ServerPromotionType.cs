/// <summary> プロモーションダイアログ表示パターン</summary>
public class ServerPromotionType
{
}
