/*
 * Resets the NGUI anchors of the panel or widget on this object, keeping each side's current
 * target but replacing its relative and absolute offsets. A UIPanel is checked first, then a
 * UIWidget; with neither, nothing changes. One overload sets left and right only, the other all
 * four sides.
 */
using UnityEngine;
using DG.Tweening;

public class LobbyCustomAnchor : MonoBehaviour
{

  public string AnchorType = string.Empty;

  /// <summary>
  /// Relative values are fractions of the target's width, 0 at its left edge and 1 at its right;
  /// absolute values are pixel offsets from that point. For example, leftRelative 0 with
  /// leftAbsolute 20 puts the left edge 20 pixels right of the target's left edge.
  /// </summary>
  public void SetAnchor(float leftRelative, float rightRelative, int leftAbsolute, int rightAbsolute)
  {
    if (gameObject.GetComponent<UIPanel>())
    {
      UIPanel _panel = gameObject.GetComponent<UIPanel>();
      // A new AnchorPoint carries no target, so the old point's target is copied onto it before it
      // replaces the old one; skipping that copy would detach the side from its target.
      UIRect.AnchorPoint _leftAnchor = new UIRect.AnchorPoint(leftRelative); _leftAnchor.target = _panel.leftAnchor.target; _panel.leftAnchor = _leftAnchor; _panel.leftAnchor.absolute = leftAbsolute;
      UIRect.AnchorPoint _rightAnchor = new UIRect.AnchorPoint(rightRelative); _rightAnchor.target = _panel.rightAnchor.target; _panel.rightAnchor = _rightAnchor; _panel.rightAnchor.absolute = rightAbsolute;
    }
    else if (gameObject.GetComponent<UIWidget>())
    {
      UIWidget _widget = gameObject.GetComponent<UIWidget>();
      UIRect.AnchorPoint _leftAnchor = new UIRect.AnchorPoint(leftRelative); _leftAnchor.target = _widget.leftAnchor.target; _widget.leftAnchor = _leftAnchor; _widget.leftAnchor.absolute = leftAbsolute;
      UIRect.AnchorPoint _rightAnchor = new UIRect.AnchorPoint(rightRelative); _rightAnchor.target = _widget.rightAnchor.target; _widget.rightAnchor = _rightAnchor; _widget.rightAnchor.absolute = rightAbsolute;
    }
  }

  /// <summary>
  /// Same steps as the two-side version, adding bottom and top, where 0 is the target's bottom edge
  /// and 1 its top.
  /// </summary>
  public void SetAnchor(float leftRelative, float rightRelative, float bottomRelative, float topRelative, int leftAbs, int rightAbs, int bottomAbs, int topAbs)
  {
    if (gameObject.GetComponent<UIPanel>())
    {
      UIPanel _panel = gameObject.GetComponent<UIPanel>();
      UIRect.AnchorPoint _leftAnchor = new UIRect.AnchorPoint(leftRelative); _leftAnchor.target = _panel.leftAnchor.target; _panel.leftAnchor = _leftAnchor; _panel.leftAnchor.absolute = leftAbs;
      UIRect.AnchorPoint _rightAnchor = new UIRect.AnchorPoint(rightRelative); _rightAnchor.target = _panel.rightAnchor.target; _panel.rightAnchor = _rightAnchor; _panel.rightAnchor.absolute = rightAbs;
      UIRect.AnchorPoint _bottomAnchor = new UIRect.AnchorPoint(bottomRelative); _bottomAnchor.target = _panel.bottomAnchor.target; _panel.bottomAnchor = _bottomAnchor; _panel.bottomAnchor.absolute = bottomAbs;
      UIRect.AnchorPoint _topAnchor = new UIRect.AnchorPoint(topRelative); _topAnchor.target = _panel.topAnchor.target; _panel.topAnchor = _topAnchor; _panel.topAnchor.absolute = topAbs;
    }
    else if (gameObject.GetComponent<UIWidget>())
    {
      UIWidget _widget = gameObject.GetComponent<UIWidget>();
      UIRect.AnchorPoint _leftAnchor = new UIRect.AnchorPoint(leftRelative); _leftAnchor.target = _widget.leftAnchor.target; _widget.leftAnchor = _leftAnchor; _widget.leftAnchor.absolute = leftAbs;
      UIRect.AnchorPoint _rightAnchor = new UIRect.AnchorPoint(rightRelative); _rightAnchor.target = _widget.rightAnchor.target; _widget.rightAnchor = _rightAnchor; _widget.rightAnchor.absolute = rightAbs;
      UIRect.AnchorPoint _bottomAnchor = new UIRect.AnchorPoint(bottomRelative); _bottomAnchor.target = _widget.bottomAnchor.target; _widget.bottomAnchor = _bottomAnchor; _widget.bottomAnchor.absolute = bottomAbs;
      UIRect.AnchorPoint _topAnchor = new UIRect.AnchorPoint(topRelative); _topAnchor.target = _widget.topAnchor.target; _widget.topAnchor = _topAnchor; _widget.topAnchor.absolute = topAbs;
    }
  }

}
