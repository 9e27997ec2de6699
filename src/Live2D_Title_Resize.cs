/*
 * Rescales and repositions the title_jackie model whenever the screen size changes, and frees its
 * mask render textures when destroyed.
 */
using Live2D.Cubism.Core;
using Live2D.Cubism.Rendering.Masking;
using UnityEngine;

public class Live2D_Title_Resize : MonoBehaviour
{
  public Transform _parent;
  GameObject live2d;
  float pre_width;
  float pre_height;

  void Awake()
  {
    live2d = this.transform.Find("title_jackie").gameObject;
  }

  void OnDestroy()
  {
    if (live2d == null) return;

    var maskController = live2d.GetComponentsInChildren<CubismMaskController>();

    if (maskController == null) return;

    foreach (var mask in maskController)
    {
      mask.MaskTexture.DeleteRenderTexture();
    }
  }

  void Update()
  {
    // The stored size starts at 0, so the first frame always applies a layout.
    if (pre_width != Screen.width || pre_height != Screen.height)
    {
      pre_width = Screen.width;
      pre_height = Screen.height;

      float aspectRatio = pre_height / pre_width;

      //some sort of monkey patching
      if (aspectRatio > 0.6f)
      {
        // For example, 1536 tall by 2048 wide gives a ratio of 0.75, so the scale is 2.7 × 0.75 /
        // 0.56 ≈ 3.62; with parent y at 0 the y position is 125 × 0.59 = 73.75. Ratios up to 0.6
        // keep scale 2.7 at the origin.
        float newSize = 2.7f * (aspectRatio / 0.56f);
        float yPos = _parent.transform.localPosition.y;
        float originalYPos = 200 - aspectRatio * 100f + yPos;

        gameObject.transform.localPosition = new Vector3(0, originalYPos - originalYPos * 0.41f, 0);
        live2d.transform.localScale = new Vector3(newSize, newSize, 1);
      }
      else
      {
        gameObject.transform.localPosition = new Vector3(0, 0, 0f);
        live2d.transform.localScale = new Vector3(2.7f, 2.7f, 1);
      }
    }
  }
}
