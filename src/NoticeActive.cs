/// <summary>
/// A byte-sized enum with three states, numbered zero to two.
/// </summary>
public enum NoticeActive : byte
{
	NEITHER,
	FIRST_BUTTON_ACTIVE,
	BOTH_ACTIVE,
}
