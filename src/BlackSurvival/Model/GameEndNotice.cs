/*
 * Holds a user nickname sent with a game-end notification.
 */
namespace BlackSurvival.Model
{
    public class GameEndNotice
    {
        public string userNick;
    }
}
