/*
 * Test scene toggles: one button swaps which of two objects is active and relabels itself, another
 * flips a label between Daytime and Nighttime.
 */
using System;
using UnityEngine;

public class TestZone_Switch : MonoBehaviour
{
    public GameObject live2D;
    public GameObject lamp;
    //testbutton 라벨
    public UILabel button_label;
    //time 라벨
    public UILabel time_label;

    /// <summary>
    /// Starts with live2D shown and lamp hidden, matching the button label.
    /// </summary>
    void Awake()
    {
        lamp.SetActive(false);
        live2D.SetActive(true);

        button_label.text = "live2D";
    }

    //스위치
    public void OnClickSwitch()
    {
        // Branches on live2D's own active flag, so the label follows the object.
        if (live2D.activeSelf) {
            //lamp화면으로 전환
            lamp.SetActive(true);
            live2D.SetActive(false);
            button_label.text = "탐색화면";
        }
        else {
            //live2D화면으로 전환
            lamp.SetActive(false);
            live2D.SetActive(true);
            button_label.text = "live2D";
        }
    }

    //주야간 스위치
    public void OnClickTime()
    {
        // Any other text, the initial one included, becomes Daytime.
        if (time_label.text.Equals("Daytime") == true) {
            time_label.text = "Nighttime";
        }
        else {
            time_label.text = "Daytime";
        }
    }
}
