/*
 * Shows a floating text bubble with a pointer arrow, fading it in and out. SetText places and
 * sizes the bubble and SetPivot orients the arrow, while SetUIState picks a rule that Update
 * applies every frame to show or hide it depending on which in-game panels are open. The show flag
 * makes Show and InternalHide no-ops when the bubble is already in the requested state, so
 * per-frame calls do not restart the fade. Hide also resets the state to None, which stops Update
 * from bringing the bubble back.
 */
using UnityEngine;

namespace Scenario.ScenarioUI
{
    public class ExplainUI : MonoBehaviour
    {
        private Transform position;
        private UILabel label;
        private UISprite bg;
        private UISprite arrow;
        /// <summary>
        /// None makes Update do nothing, so visibility stays as the last Show or Hide left it.
        /// </summary>
        private UIState state = UIState.None;

        private bool show;
        /// <summary>
        /// Pushes the arrow's bounce tween further out from the bubble; it defaults to 0, giving a
        /// 5-unit bounce starting at the bubble edge.
        /// </summary>
        protected float arrowOffset;

        public enum UIState
        {
            None,
            Basic,
            Item,
            Craft
        };

        public void Awake()
        {
            position = GameUtil.Bind<Transform>(transform, "Position");
            label = GameUtil.Bind<UILabel>(position, "Label_Text");
            bg = GameUtil.Bind<UISprite>(position, "Spr_Bg");
            arrow = GameUtil.Bind<UISprite>(position, "Spr_Bg/Spr_Arrow");
        }

        public void Show()
        {
            if (!show)
            {
                EffectControl.Play_Alpha(gameObject, 0.1f, 1, UITweener.Style.Once, null, null);
                show = true;
            }
        }

        /// <summary>
        /// Unlike Hide, this keeps the current state, so Update can show the bubble again once the
        /// blocking panel closes.
        /// </summary>
        protected void InternalHide()
        {
            if (show)
            {
                EffectControl.Play_Alpha(gameObject, 0.1f, 0, UITweener.Style.Once, null, null);
                show = false;
            }
        }

        public void Hide()
        {
            // This is not guarded by the show flag, so it always starts a fade-out and clears the
            // state.
            EffectControl.Play_Alpha(gameObject, 0.1f, 0, UITweener.Style.Once, null, null);
            show = false;
            state = UIState.None;
        }

        public void SetText(string text, Vector2 pos)
        {
            // The background pivot is switched to Center only while resizing so the bubble grows
            // evenly around its position, then restored so the arrow anchoring from SetPivot still
            // holds.
            UIWidget.Pivot pivot = bg.pivot;
            bg.pivot = UIWidget.Pivot.Center;
            position.localPosition = pos;
            label.text = text;
            // Adds 25 units of padding in each direction, e.g. a 100x40 label gives a 125x65
            // background.
            bg.SetDimensions(label.width + 25, label.height + 25);
            bg.pivot = pivot;
            Show();
        }

        public void SetPivot(UIWidget.Pivot pivot)
        {
            bg.pivot = pivot;
            // Starts from an upright, visible arrow bouncing downward; each case below only
            // overrides what differs.
            arrow.alpha = 1f;
            arrow.transform.rotation = Quaternion.Euler(Vector3.zero);
            arrow.GetComponent<TweenPosition>().from = new Vector3(0, -arrowOffset);
            arrow.GetComponent<TweenPosition>().to = new Vector3(0, -(5 + arrowOffset));

            switch (pivot)
            {
                case UIWidget.Pivot.TopLeft:
                    arrow.pivot = UIWidget.Pivot.TopLeft;
                    // A y scale of -1 flips the arrow vertically, so top pivots point it the other
                    // way from bottom pivots.
                    arrow.transform.localScale = new Vector3(1, -1, 1);
                    break;
                case UIWidget.Pivot.Top:
                    arrow.pivot = UIWidget.Pivot.Top;
                    arrow.transform.localScale = new Vector3(1, -1, 1);
                    break;
                case UIWidget.Pivot.TopRight:
                    arrow.pivot = UIWidget.Pivot.TopRight;
                    arrow.transform.localScale = new Vector3(1, -1, 1);
                    break;
                case UIWidget.Pivot.Left:
                    arrow.pivot = UIWidget.Pivot.Top;
                    // Side pivots rotate the arrow 90 degrees and move its bounce onto the x axis;
                    // Left and Right differ only in the y-scale flip.
                    arrow.transform.rotation = Quaternion.Euler(0, 0, 90);
                    arrow.transform.localScale = new Vector3(1, -1, 1);
                    arrow.GetComponent<TweenPosition>().from = new Vector3(arrowOffset, 0);
                    arrow.GetComponent<TweenPosition>().to = new Vector3(5 + arrowOffset, 0);
                    break;
                case UIWidget.Pivot.Right:
                    arrow.pivot = UIWidget.Pivot.Top;
                    arrow.transform.rotation = Quaternion.Euler(0, 0, 90);
                    arrow.transform.localScale = new Vector3(1, 1, 1);
                    arrow.GetComponent<TweenPosition>().from = new Vector3(arrowOffset, 0);
                    arrow.GetComponent<TweenPosition>().to = new Vector3(5 + arrowOffset, 0);
                    break;
                case UIWidget.Pivot.BottomLeft:
                    arrow.pivot = UIWidget.Pivot.TopLeft;
                    arrow.transform.localScale = new Vector3(1, 1, 1);
                    break;
                case UIWidget.Pivot.Bottom:
                    arrow.pivot = UIWidget.Pivot.Top;
                    arrow.transform.localScale = new Vector3(1, 1, 1);
                    break;
                case UIWidget.Pivot.BottomRight:
                    arrow.pivot = UIWidget.Pivot.TopRight;
                    arrow.transform.localScale = new Vector3(1, 1, 1);
                    break;
                default:
                    // Any other pivot, such as Center, hides the arrow completely.
                    arrow.alpha = 0f;
                    break;
            }
        }

        public void SetUIState(UIState state)
        {
            this.state = state;
        }

        public void Update()
        {
            switch (state)
            {
                case UIState.Basic:
                    // In Basic state the bubble hides while any listed panel is open or the game
                    // is in battle, and shows otherwise.
                    if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() || Ingame_Panel<Ingame_MakeItem>.inst.IsOpened() ||
                        Ingame_Panel<Ingame_MiniMap>.inst.IsOpened() || Ingame_Panel<Ingame_CharInfo>.inst.IsOpened() ||
                        Ingame_Panel<Ingame_AliveList>.inst.IsOpened() || Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle ||
                        Ingame_Panel<Ingame_Stance>.inst.IsOpened() || Ingame_Panel<Ingame_Rest>.inst.IsOpened())
                    {
                        InternalHide();
                    }
                    else
                    {
                        Show();
                    }
                    break;
                case UIState.Item:
                    // Item and Craft states do the opposite: the bubble is visible only while
                    // their matching panel is open.
                    if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
                    {
                        Show();
                    }
                    else
                    {
                        InternalHide();
                    }
                    break;
                case UIState.Craft:
                    if (Ingame_Panel<Ingame_MakeItem>.inst.IsOpened())
                    {
                        Show();
                    }
                    else
                    {
                        InternalHide();
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
