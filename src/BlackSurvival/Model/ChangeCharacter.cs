/*
 * A message wrapping the single Character affected by a change.
 */
namespace BlackSurvival.Model
{
	public class ChangeCharacter
	{
		public Character character;
	}
}
