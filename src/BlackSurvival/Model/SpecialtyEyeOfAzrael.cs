/*
 * Eye of Azrael result: a found flag, a long-to-int map and remaining seconds.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class SpecialtyEyeOfAzrael : ActionResult
	{
		public bool eyeOfAzraelFound;

		public Dictionary<long, int> eyeOfAzraelResult;

		public float eyeOfAzraelRemainSec;
	}
}
