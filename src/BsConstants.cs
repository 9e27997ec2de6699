/// <summary>
/// Holds the app version: the assembly version cut to major.minor.build.
/// </summary>
public static class BsConstants
{
	public static readonly string appVersion = typeof(BsConstants).Assembly.GetName().Version.ToString(3);
}
