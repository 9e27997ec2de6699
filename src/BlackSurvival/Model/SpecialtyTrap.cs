/*
 * Trap specialty result: whether traps exist, plus a list of integers.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class SpecialtyTrap : ActionResult
	{
		public bool trapExists;

		public List<int> trapList;
	}
}
