/*
 * Super eye result: a found flag, an int-to-int result map and remaining seconds.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class SpecialtySuperEye : ActionResult
	{
		public bool superEyeFound;

		public Dictionary<int, int> superEyeResult;

		public float superEyeRemainSec;
	}
}
