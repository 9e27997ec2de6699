/// <summary>
/// Enemy status values: None is 0 and Wound is 1.
/// </summary>
public enum EnemyStatusType
{
    None,
    Wound,
}
