/*
 * Shows a server picker listing every ServerType value in declaration order, and finishes this
 * startup step when the picker invokes its callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameInitializeEntry_SelectServer : GameInitializeEntryBase
{
  public GameInitializeEntry_SelectServer()
  {
    // This title is used as written, without going through LocalizationDB.
    title = "접속 서버를 선택해주세요.";
  }

  public override void Start()
  {
    List<ServerType> arrServers = new List<ServerType>();
    foreach(ServerType serverType in Enum.GetValues(typeof(ServerType)))
    {
      arrServers.Add(serverType);
    }

    GameObject newObj = new GameObject("SelectServerView");
    newObj.AddComponent<SelectServerView>();
    newObj.GetComponent<SelectServerView>().Init(arrServers, delegate()
    {
      Done();
      return;
    });
  }
}
