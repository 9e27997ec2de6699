/*
 * Sets the scroll range and duration of a tween that slides a skin name label which is too wide
 * for its slot.
 */
using BlackSurvival.Model;
using UnityEngine;

public class Lobby_SkinName_Anim : MonoBehaviour
{
    public UILabel skinName_Label;
    public Transform from;
    public Transform to;

    const float skinName_width_half = 78f;
    const float place_width_half = 48f;

    const int MIN_GAP_SIZE = 3;

    public void Init()
    {
        // Scroll distance is half the label width minus half the slot width, and gaps under 3 are
        // dropped. Example: a label 200 wide gives 100 − 78 = 22, so the tween runs from x 22 to
        // −22 over 2.2 seconds.
        float width_half = (float)skinName_Label.width * 0.5f;
        float value = width_half - skinName_width_half;
        if (value < MIN_GAP_SIZE)
        {
            value = 0f;
        }

        from.transform.localPosition = new Vector3(value, 0f, 0f);
        to.transform.localPosition = new Vector3(-value, 0f, 0f);

        transform.GetComponent<TweenTransform>().duration = value * 0.1f;
    }

    /// <summary>
    /// Same as Init, but it measures against the narrower 48 half-width slot.
    /// </summary>
    public void Init_Observer()
    {
        float width_half = (float)skinName_Label.width * 0.5f;
        float value = width_half - place_width_half;
        if (value < MIN_GAP_SIZE)
        {
            value = 0f;
        }

        from.transform.localPosition = new Vector3(value, 0f, 0f);
        to.transform.localPosition = new Vector3(-value, 0f, 0f);

        transform.GetComponent<TweenTransform>().duration = value * 0.1f;
    }
}
