/// <summary>
/// Unit kinds: a user or a monster.
/// </summary>
public enum UnitType
{
	USER,
	MONSTER,
}
