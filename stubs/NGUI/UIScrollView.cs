// Stand-in for NGUI's UIScrollView, UIDragScrollView, SpringPanel and UIWrapContent: content moved against the panel's clip region, items recycled by position.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	private const float WheelPixels = 100f;

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public float scrollWheelFactor = 0.25f;
	public UIProgressBar verticalScrollBar;

	private UIPanel mPanel;
	private bool mPressed;
	private bool mDragging;

	public bool isDragging
	{
		get { return mPressed && mDragging; }
	}

	private UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	private bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || movement == Movement.Custom; }
	}

	private bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || movement == Movement.Custom; }
	}

	public bool shouldMoveHorizontally
	{
		get
		{
			if (!canMoveHorizontally || panel == null)
				return false;
			return NGUIMath.CalculateRelativeWidgetBounds(transform).size.x > panel.GetViewRect().width + 0.0001f;
		}
	}

	public bool shouldMoveVertically
	{
		get
		{
			if (!canMoveVertically || panel == null)
				return false;
			return NGUIMath.CalculateRelativeWidgetBounds(transform).size.y > panel.GetViewRect().height + 0.0001f;
		}
	}

	/// <summary>
	/// Only the vertical bar is wired, and only one way: a bar change moves the content, but moving
	/// the content never updates the bar. NGUI also keeps a horizontal bar and updates the bars as
	/// the content moves.
	/// </summary>
	private void Start()
	{
		if (verticalScrollBar != null)
			EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
	}

	private void OnScrollBar()
	{
		SetDragAmount(-1f, verticalScrollBar.value);
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f);
	}

	private void SetDragAmount(float x, float y)
	{
		if (panel == null)
			return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		Rect r = panel.GetViewRect();
		Vector3 move = Vector3.zero;
		if (x >= 0f && canMoveHorizontally)
			move.x = Mathf.Lerp(r.xMin - b.min.x, r.xMax - b.max.x, b.size.x > r.width ? x : 0f);
		if (y >= 0f && canMoveVertically)
			move.y = Mathf.Lerp(r.yMax - b.max.y, r.yMin - b.min.y, b.size.y > r.height ? y : 0f);
		if (move.x != 0f || move.y != 0f)
			MoveRelative(move);
	}

	private void RestrictWithinBounds()
	{
		if (panel == null)
			return;
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
		Rect r = panel.GetViewRect();
		Vector3 move = Vector3.zero;
		if (canMoveHorizontally)
			move.x = ClampOffset(r.xMin - b.min.x, r.xMax - b.max.x);
		if (canMoveVertically)
			move.y = ClampOffset(r.yMax - b.max.y, r.yMin - b.min.y);
		if (move.x != 0f || move.y != 0f)
			MoveRelative(move);
	}

	private static float ClampOffset(float a, float b)
	{
		return Mathf.Clamp(0f, Mathf.Min(a, b), Mathf.Max(a, b));
	}

	public void Scroll(float delta)
	{
		if (!enabled || scrollWheelFactor == 0f || delta == 0f)
			return;
		// The wheel moves the content at once by delta times scrollWheelFactor times 100, so a
		// delta of 1 at the default 0.25 moves 25 units. NGUI instead adds momentum that plays out
		// over frames.
		float pixels = delta * scrollWheelFactor * WheelPixels;
		if (canMoveVertically && shouldMoveVertically)
			MoveRelative(new Vector3(0f, -pixels, 0f));
		else if (canMoveHorizontally && shouldMoveHorizontally)
			MoveRelative(new Vector3(pixels, 0f, 0f));
		if (restrictWithinPanel)
			RestrictWithinBounds();
	}

	internal void Press(bool pressed)
	{
		mPressed = pressed;
		if (pressed)
			return;
		// When restricting, release snaps the content inside the clip region at once. NGUI springs
		// it back with SpringPanel and keeps the drag momentum.
		mDragging = false;
		if (restrictWithinPanel)
			RestrictWithinBounds();
	}

	internal void Drag(Vector2 delta)
	{
		if (!mPressed)
			return;
		mDragging = true;
		Vector3 move = new Vector3(canMoveHorizontally && shouldMoveHorizontally ? delta.x : 0f, canMoveVertically && shouldMoveVertically ? delta.y : 0f, 0f);
		if (move.x != 0f || move.y != 0f)
			MoveRelative(move);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	private UIScrollView target
	{
		get { return scrollView != null ? scrollView : NGUITools.FindExisting<UIScrollView>(transform); }
	}

	private void OnPress(bool pressed)
	{
		UIScrollView sv = target;
		if (enabled && sv != null)
			sv.Press(pressed);
	}

	private void OnDrag(Vector2 delta)
	{
		UIScrollView sv = target;
		if (enabled && sv != null)
			sv.Drag(delta);
	}

	private void OnScroll(float delta)
	{
		UIScrollView sv = target;
		if (enabled && sv != null)
			sv.Scroll(delta);
	}
}

/// <summary>
/// Empty, so nothing eases here, whereas NGUI's SpringPanel moves a panel toward a target position
/// each frame.
/// </summary>
public class SpringPanel : MonoBehaviour
{
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex;
	public int maxIndex;
	public bool hideInactive;
	public OnInitializeItem onInitializeItem;

	protected bool mFirstTime = true;

	private readonly List<Transform> mChildren = new List<Transform>();
	private UIPanel mPanel;
	private UIScrollView mScroll;
	private bool mHorizontal;

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		if (mPanel != null)
			mPanel.onClipMove += OnMove;
		mFirstTime = false;
	}

	private void OnMove(UIPanel panel)
	{
		WrapContent();
	}

	private void CacheScrollView()
	{
		mPanel = NGUITools.FindExisting<UIPanel>(transform);
		mScroll = NGUITools.FindExisting<UIScrollView>(transform);
		mHorizontal = mScroll != null && mScroll.movement == UIScrollView.Movement.Horizontal;
	}

	private void CollectChildren()
	{
		CacheScrollView();
		mChildren.Clear();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeInHierarchy)
				mChildren.Add(t);
		}
	}

	public void SortAlphabetically()
	{
		CollectChildren();
		UIGrid.Sort(mChildren, (a, b) => string.CompareOrdinal(a.name, b.name));
		ResetChildPositions();
	}

	public void SortAlphabeticallyReverse()
	{
		CollectChildren();
		UIGrid.Sort(mChildren, (a, b) => string.CompareOrdinal(b.name, a.name));
		ResetChildPositions();
	}

	public void SortBasedOnScrollMovement()
	{
		CollectChildren();
		if (mHorizontal)
			UIGrid.Sort(mChildren, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else
			UIGrid.Sort(mChildren, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions();
	}

	protected void ResetChildPositions()
	{
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			t.localPosition = mHorizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			UpdateItem(t, i);
		}
	}

	protected void WrapContent()
	{
		if (mPanel == null)
			CacheScrollView();
		if (mPanel == null || itemSize == 0 || mChildren.Count == 0)
			return;
		Rect view = mPanel.GetViewRect();
		Vector3 center = transform.InverseTransformPoint(mPanel.transform.TransformPoint(new Vector3(view.center.x, view.center.y, 0f)));
		float halfView = mHorizontal ? view.width * 0.5f : view.height * 0.5f;
		float extents = itemSize * mChildren.Count * 0.5f;
		float ext2 = extents * 2f;
		bool allWithinRange = true;
		for (int i = 0; i < mChildren.Count; i++)
		{
			Transform t = mChildren[i];
			Vector3 pos = t.localPosition;
			float distance = mHorizontal ? pos.x - center.x : pos.y - center.y;
			float shift = distance < -extents ? ext2 : (distance > extents ? -ext2 : 0f);
			if (shift != 0f)
			{
				if (mHorizontal)
					pos.x += shift;
				else
					pos.y += shift;
				int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
				if (minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex))
				{
					t.localPosition = pos;
					distance += shift;
					UpdateItem(t, i);
				}
				else
					allWithinRange = false;
			}
			else if (mFirstTime)
				UpdateItem(t, i);
			// An item stays active while its distance from the view centre is under half the view
			// plus one item, e.g. under 250 for a 300-high view and item size 100. NGUI leaves
			// pressed items alone during culling, but this stub does not.
			if (cullContent)
				t.gameObject.SetActive(Mathf.Abs(distance) < halfView + itemSize);
		}
		if (mScroll != null)
			mScroll.restrictWithinPanel = !allWithinRange;
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem == null)
			return;
		Vector3 pos = item.localPosition;
		int realIndex = Mathf.RoundToInt((mHorizontal ? pos.x : pos.y) / itemSize);
		onInitializeItem(item.gameObject, index, realIndex);
	}
}
