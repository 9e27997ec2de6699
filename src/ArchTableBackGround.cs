/*
 * Each frame, resizes a background sprite to cover a set of NGUI widgets by summing their bounds
 * and adding margins.
 */
using UnityEngine;


public class ArchTableBackGround : MonoBehaviour 
{
    public GameObject[] target;
    public UISprite bgSprite;

    public int marginX;
    public int marginY;
    public int minSizeY;
    public int fixedX;
    public int fixedY;

    public void Update()
    {
        if (target != null && target.Length > 0)
        {
            float sumX = 0;
            float sumY = 0;

            for (int i = 0; i < target.Length; ++i)
            {
                Transform trTarget = target[i].transform;
                Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(trTarget);

                sumX += bounds.size.x;
                sumY += bounds.size.y;
            }

            if (this.bgSprite != null)
            {
                // Sizes add up across targets: 100x40 and 120x30 with margins 20 and 10 give
                // 240x80. A nonzero fixedX or fixedY replaces its value, and minSizeY then raises
                // y, for example to 100.
                int x = (int)sumX + marginX;
                int y = (int)sumY + marginY;

                if (fixedX != 0) x = fixedX;
                if (fixedY != 0) y = fixedY;
                if (minSizeY != 0)
                {
                    if (y < minSizeY) y = minSizeY;
                }
                bgSprite.SetDimensions(x, y);
            }
        }
    }
}
