/*
 * Fills a place label and a user-names label; OnClose hides the tooltip by zeroing its widget
 * alpha.
 */
using UnityEngine;

public class UserListToolTip : MonoBehaviour {
    public UILabel place_label;
    public UILabel user_names_label;
    public void UpdateLabel(string place_text, string userName_text)
    {
       place_label.text = place_text;
       user_names_label.text = userName_text;
    }

    public void OnClose()
    {
       GetComponent<UIWidget>().alpha = 0f;
    }
}
