/*
 * Gives TimeTrailStatus.NONE the name of the status before use.
 */
using BlackSurvival.Model;

public static class TrailStatus
{
	public const TimeTrailStatus BEFORE_USING = TimeTrailStatus.NONE;
}
