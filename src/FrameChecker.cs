/*
 * Draws frame time, frame rate and the number of active NGUI draw calls with IMGUI in the top-left
 * corner. Update smooths frame time with a 0.1 exponential weight and OnGUI only formats it, so
 * repeated OnGUI calls within one frame show the same value.
 */
using UnityEngine;

public class FrameChecker : MonoBehaviour {

    /// <summary>
    /// Screen size is read once, when the component is created; font size and row height are 2% of
    /// that height, e.g. 1080 gives 21.
    /// </summary>
    int w = Screen.width, h = Screen.height;

    float deltaTime = 0.0f;
    float msec = 0.0f;
    float fps = 0.0f;

    Rect rect_Frame, rect_DrawCall;
    GUIStyle style;
    BetterList<UIDrawCall> dcs;
    Color color_Log;
    
    void Start()
    {
        style = new GUIStyle();

        style.alignment = TextAnchor.UpperLeft;

        style.fontSize = h * 2 / 100;

        color_Log = new Color(0.0F, 0.0F, 0.5F, 1.0F);
        style.normal.textColor = color_Log;

        rect_Frame = new Rect(0, 0, w, h * 2 / 100);
        rect_DrawCall = new Rect(0, h * 2 / 100, w, h * 2 / 100);
        dcs = UIDrawCall.activeList;
    }

    void Update()
    {
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI()
    {
        msec = deltaTime * 1000.0f;
        fps = 1.0f / deltaTime;

        dcs = UIDrawCall.activeList;
        GUI.Label(rect_Frame, string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps), style);
        GUI.Label(rect_DrawCall, "DrawCalls = " + dcs.size, style);
    }
}
