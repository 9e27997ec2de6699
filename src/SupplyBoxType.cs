/// <summary>
/// Supply box kinds, with None as the zero default.
/// </summary>
public enum SupplyBoxType
{
	None,
	OFFENSIVE_BOX,
	DEFENSIVE_BOX,
	ICE_BOX,
}
