/*
 * Forwards scroll and drag events on this object to an ArchComboBox; nothing happens until Bind
 * gives it one.
 */
using UnityEngine;

public class UIDragComboBox : MonoBehaviour
{
    private static float dragFactor = 0.02f;

    private ArchComboBox comboBox;

    public void Bind(ArchComboBox comboBox)
    {
        this.comboBox = comboBox;
    }

    private void OnScroll(float delta)
    {
        if (comboBox != null)
        {
            comboBox.Scroll(delta);
        }
    }

    private void OnDrag(Vector2 vec)
    {
        if (comboBox != null)
        {
            // Only the vertical drag is used, scaled by 0.02, so a 50 pixel drag scrolls by 1.0.
            comboBox.Scroll(vec.y * dragFactor);
        }
    }
}
