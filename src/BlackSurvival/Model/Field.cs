/*
 * Model class with no members, so an instance carries no data.
 */
namespace BlackSurvival.Model
{
    public class Field
    {
    }
}
