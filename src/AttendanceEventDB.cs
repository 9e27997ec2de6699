/*
 * Holds attendance events in a list, either empty or taken from a loaded Model, and Find returns
 * the first whose eventId matches, or null when none does.
 */
using System.Collections.Generic;

public class AttendanceEventDB : Singleton<AttendanceEventDB>
{
	public class Model
	{
		public List<AttendanceEvent> attendanceEvent;
	}
	public List<AttendanceEvent> attendanceEvent;

	public AttendanceEventDB()
	{
		attendanceEvent = new List<AttendanceEvent>();
	}

	public AttendanceEventDB(AttendanceEventDB.Model data)
	{
		attendanceEvent = data.attendanceEvent;
	}

	public AttendanceEvent Find(int eventId)
	{
		return attendanceEvent.Find((AttendanceEvent data) => data.eventId == eventId);
	}
}
