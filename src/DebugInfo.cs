/// <summary>
/// Holds one settable static email string, returned by GetEmail.
/// </summary>
static public class DebugInfo
{
	static public string email = "anonymous@mail.example";

	static public string GetEmail()
	{
		return email;
	}
}
