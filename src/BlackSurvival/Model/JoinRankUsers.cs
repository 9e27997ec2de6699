/*
 * Wraps the joinCharacters list of Character entries for this message.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class JoinRankUsers
	{
		public List<Character> joinCharacters;
	}
}
