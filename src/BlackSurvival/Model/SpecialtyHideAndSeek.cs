/*
 * Hide-and-seek result: a found flag, place numbers and remaining seconds.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class SpecialtyHideAndSeek : ActionResult
	{
		public bool hideAndSeekFound;

		public List<int> hideAndSeekPlaces;

		public float hideAndSeekRemainSec;
	}
}
