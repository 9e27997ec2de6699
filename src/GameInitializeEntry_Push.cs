/*
 * Registers for push notifications during startup when the player has them enabled, checking once
 * per frame until the handler reports completion and then calling Done.
 */
using UnityEngine;
using System.Collections;

public class GameInitializeEntry_Push : GameInitializeEntryBase
{
    private IPushHandler pushHandler = null;

    public GameInitializeEntry_Push()
    {

    }

    public override void Start()
    {
      progress.SetDebugMsg("Init PN");
      // Players who turned push messages off skip registration entirely.
      if (!Lobby.inst.user.PlayUser.receivePushMsg)
      {
          Done();
          return;
      }

      // The Android handler is added to the SceneTitle object only once; later runs reuse the
      // existing component.
      if(!MonoBehaviourInstance<SceneTitle>.instance.gameObject.GetComponent<ArchPushHandler_Android>())
      {
        MonoBehaviourInstance<SceneTitle>.instance.gameObject.AddComponent<ArchPushHandler_Android>();
      }
      pushHandler =  MonoBehaviourInstance<SceneTitle>.instance.gameObject.GetComponent<ArchPushHandler_Android>();
      if(pushHandler == null)
      {
        ArchLogger.Error("[GameInitializeEntry_Push.Start] pushHandler is null");
        Done();
        return;
      }
      helper._Coroutine(WaitRegisterPush(pushHandler));
    }

    IEnumerator WaitRegisterPush(IPushHandler pushHandler)
    {
      // Registration starts on the field while the loop polls the parameter; Start passes the
      // field in, so both are the same handler.
      this.pushHandler.RegisterForPush();

      while(!pushHandler.IsDone())
      {
        yield return new WaitForEndOfFrame();
      }
      progress.SetDebugMsg("Init PN Done");
      Done();
    }
}
