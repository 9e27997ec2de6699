/// <summary>
/// Ticket kinds. The only value defined is CHARACTER_EXP_25.
/// </summary>
public enum TicketType
{
	CHARACTER_EXP_25,
}
