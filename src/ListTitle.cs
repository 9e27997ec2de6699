/*
 * Binds the child label named "Label" on Awake and sets its text when asked.
 */
using UnityEngine;

public class ListTitle : MonoBehaviour
{
    UILabel titleLabel;

    private void Awake()
    {
        titleLabel = GameUtil.Bind<UILabel>(transform, "Label");
    }
    public void SetTitle(string str)
    {
        titleLabel.text = str;
    }
}
