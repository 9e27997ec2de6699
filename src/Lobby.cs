/*
 * Builds and holds one static set of lobby contexts that share a single event manager. The lobby
 * context is created last because it takes the user and inventory contexts. Destroy only clears
 * the static reference.
 */
using BlackSurvival.Model;
using UnityEngine;

public class Lobby
{
    public readonly LobbyContext lobby;
    public readonly UserContext user;
    public readonly InvenContext inven;
    public readonly LobbyEventManager eventManager;
    public static Lobby inst;

    public Lobby(UserApi.UserIdentity userId, User user)
    {
        eventManager = new LobbyEventManager();
        this.user = new UserContext(eventManager, user);
        inven = new InvenContext(eventManager);
        lobby = new LobbyContext(eventManager, this.user, inven, userId);
    }

    public static void Init(UserApi.UserIdentity userId, User user)
    {
        inst = new Lobby(userId, user);
    }

    public void Destroy()
    {
        inst = null;
    }
}
