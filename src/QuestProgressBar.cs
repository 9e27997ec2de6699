/*
 * Draws a quest's progress as a filled bar plus a "current/max" label, both taken from the same
 * GameObject.
 */
using UnityEngine;

public class QuestProgressBar : MonoBehaviour {

    private UIProgressBar uiProgressBar;
    private UILabel label;
    private int max;

    private void Start()
    {
        uiProgressBar = GetComponent<UIProgressBar>();
        label = GetComponent<UILabel>();
    }

    /// <summary>
    /// Call this after Start, which looks up the components. Example: init(3, 5) sets the bar to
    /// 0.6 and the label to "3/5".
    /// </summary>
    public void init(int curr, int max)
    {
        this.max = max;
        setValue(curr);
    }
    public void setValue(int curr)
    {
        uiProgressBar.value = (float)curr / (float)max;
        label.text = string.Format("{0}/{1}", curr, max);
    }
}
