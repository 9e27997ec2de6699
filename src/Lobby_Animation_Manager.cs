/*
 * Turns mouse and touch back on for the first UI camera when the lobby animation ends, then runs
 * the shared static onFinish delegates. A coroutine started in Awake also turns input back on
 * after four seconds if that end call has not arrived by then.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Lobby_Animation_Manager : MonoBehaviour
{
    public static List<EventDelegate> onFinish = new List<EventDelegate>();
    private bool finishCalled = false;

    public void OnFinishLobbyAnimation()
    {
        EnableInput(true);

        EventDelegate.Execute(onFinish);
        finishCalled = true;
    }

    void Awake()
    {
        StartCoroutine(KeyBlockSafety());
    }

    IEnumerator KeyBlockSafety()
    {
        yield return new WaitForSeconds(4);

        if(UICamera.first != null)
        {
            if (!finishCalled)
            {
                EnableInput(true);
            }
        }
    }

    private void EnableInput(bool enable)
    {
        if(UICamera.first != null)
        {
            UICamera.first.useMouse = enable;
            UICamera.first.useTouch = enable;
        }
    }
}
