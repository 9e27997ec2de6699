/// <summary>
/// Enum with two user event kinds, Search_Exp and Search_Trap.
/// </summary>
public enum UserEventType
{
	Search_Exp,
	Search_Trap,
}
