/*
 * Links a remote debug tool to scenario playback. StroyDebugServer delivers text commands: these
 * either append an XML script to a local JobQueue and bind it to ScenarioManager, or clear it.
 * Touch positions are turned into coordinates local to this object and sent back, but only after a
 * debugger has attached. Until then the device IP is drawn on screen.
 */
using UnityEngine;
using System;
using Scenario;

public class ScenarioDebugger : MonoBehaviour
{
    StroyDebugServer server;
    JobQueue queue = new JobQueue();
    bool connected = false;
    public Camera targetCamera;
    
    void Start()
    {
        server = new StroyDebugServer();
        server.Init();
        server.OnDebuggerAttached += Attached;
        server.OnReceiveData += Receive;
        // The parent must carry a Camera, because Update converts touch positions with it.
        targetCamera = transform.parent.GetComponent<Camera>();
    }

    void OnGUI()
    {
        if (!connected)
        {
            GUI.Label(new Rect(10, 10, 100, 100), Network.player.ipAddress);
        }
        else
        {
            GUI.Label(new Rect(10, 10, 100, 100), "디버그 모드");
        }
    }

    void Attached()
    {
        connected = true;
    }

    /// <summary>
    /// case 1. data is script
    /// "@<>.Text</>"
    /// case 1-1. Clear queue
    /// "%CL"
    /// </summary>
    public void Receive(string data)
    {
        // A leading '@' means the rest is XML, and its children are appended to the existing queue
        // before rebinding. A leading '%' is followed by a two-letter command code.
        if (data[0] == '@')
        {
            queue.LoadString(data.Substring(1));
            MonoBehaviourInstance<ScenarioManager>.Instance.BindQueue(queue);
        }
        else if (data[0] == '%')
        {
            switch (data.Substring(1, 2))
            {
                case "CL": // clear
                    queue.ClearQueue();
                    // After clearing, a single end element is loaded as the only pending job.
                    queue.LoadString("<contents> <end/> </contents>");
                    break;
            }
        }
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            var ray = Input.GetTouch(0);

            if (ray.phase == TouchPhase.Began)
            {
                Vector3 v = transform.InverseTransformPoint(targetCamera.ScreenToWorldPoint(Input.GetTouch(0).position));
                // Only the first touch's start is sent, as absolute local x and y, for example
                // "1.5,0.25", so signs are dropped.
                Send(Math.Abs(v.x) + "," + Math.Abs(v.y));
            }

        }
    }

    void Send(string data)
    {
        if (!connected)
        {
            return;
        }
        server.Send(data);
    }
}
