/*
 * A room-join reply: observer flag and character, the room's characters, and the room key.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class JoinRoomResult
	{
		public bool isObserver;

		public Character observer;

		public List<Character> characters;

		public string roomKey;
	}
}
