/// <summary>
/// Extension methods that answer per-mode questions about a PlayMode: its localized name, whether
/// matching uses a queue, whether a room key is needed or hidden, and owner, ban and time-scale
/// settings.
/// </summary>
public static class PlayModeExtension
{
	public static string GetName(this PlayMode mode)
	{
		return LocalizationDB.Dynamic(string.Format("PlayMode/Name/{0}", mode));
	}

	public static bool IsQueueMatch(this PlayMode mode)
	{
		return mode == PlayMode.NORMAL || mode == PlayMode.RANK;
	}

	public static bool IsNecessaryRoomKey(this PlayMode mode)
	{
		return mode == PlayMode.HIDDEN || mode == PlayMode.AI;
	}

	public static bool IsExsitWaitingBonus(this PlayMode mode)
	{
		return IsQueueMatch(mode);
	}

	public static bool IsNecessaryCheckingOwner(this PlayMode mode)
	{
		return mode == PlayMode.HIDDEN;
	}

	public static bool IsAvailableBan(this PlayMode mode)
	{
		return mode == PlayMode.HIDDEN;
	}

	/// <summary>
	/// The exact negation of IsNecessaryRoomKey, so every mode other than HIDDEN and AI hides the
	/// key.
	/// </summary>
	public static bool IsHideRoomKey(this PlayMode mode)
	{
		return !IsNecessaryRoomKey(mode);
	}

	/// <summary>
	/// Both time scales are 1 for every mode.
	/// </summary>
	public static float GetSearchTimeScale(this PlayMode mode)
	{
		return 1f;
	}

	public static float GetAttackTimeScale(this PlayMode mode)
	{
		return 1f;
	}
}
