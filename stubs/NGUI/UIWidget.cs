// Stand-in for NGUI's UIWidget: a sized, coloured, depth-sorted rectangle with no drawing.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth;
	private AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
	private float mAspectRatio = 1f;
	private UIDrawCall mDrawCall;

	public bool autoResizeBoxCollider;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { SetSize(value, mKeepAspectRatio == AspectRatioSource.BasedOnWidth ? Mathf.RoundToInt(value / mAspectRatio) : mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetSize(mKeepAspectRatio == AspectRatioSource.BasedOnHeight ? Mathf.RoundToInt(value * mAspectRatio) : mWidth, value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value)
				return;
			Vector2 before = NGUIMath.GetPivotOffset(mPivot);
			Vector2 after = NGUIMath.GetPivotOffset(value);
			mPivot = value;
			Vector3 pos = transform.localPosition;
			Vector3 scale = transform.localScale;
			pos.x += (after.x - before.x) * mWidth * scale.x;
			pos.y += (after.y - before.y) * mHeight * scale.y;
			transform.localPosition = pos;
		}
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public float aspectRatio
	{
		get { return mAspectRatio; }
	}

	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspectRatio; }
		set
		{
			mKeepAspectRatio = value;
			if (value != AspectRatioSource.Free && mHeight > 0)
				mAspectRatio = (float)mWidth / mHeight;
		}
	}

	public virtual Material material
	{
		get { return null; }
		// This setter ignores the value; NGUI's base UIWidget material setter throws
		// NotImplementedException.
		set { }
	}

	public UIDrawCall drawCall
	{
		get
		{
			if (mDrawCall == null && material != null)
			{
				UIPanel panel = NGUITools.FindExisting<UIPanel>(transform);
				if (panel != null)
					mDrawCall = UIDrawCall.Create(panel, material);
			}
			return mDrawCall;
		}
	}

	private void SetSize(int w, int h)
	{
		mWidth = Mathf.Max(w, 2);
		mHeight = Mathf.Max(h, 2);
		if (mKeepAspectRatio == AspectRatioSource.Free && mHeight > 0)
			mAspectRatio = (float)mWidth / mHeight;
		if (autoResizeBoxCollider)
			ResizeCollider();
	}

	public void SetDimensions(int w, int h)
	{
		SetSize(w, h);
	}

	public void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = NGUIMath.GetPivotOffset(mPivot);
		float px = x + po.x * width;
		float py = y + po.y * height;
		SetSize(Mathf.RoundToInt(width), Mathf.RoundToInt(height));
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(px), Mathf.Round(py), pos.z);
	}

	public void MarkAsChanged()
	{
		if (mDrawCall != null && material != null)
			mDrawCall.baseMaterial = material;
	}

	public void ResizeCollider()
	{
		NGUITools.UpdateWidgetCollider(gameObject);
	}

	/// <summary>
	/// This only rounds the local position; NGUI's version also sets the local scale to the sign of
	/// x and y, with z of 1.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
	}

	internal Rect localRect
	{
		get
		{
			Vector2 po = NGUIMath.GetPivotOffset(mPivot);
			return new Rect(-po.x * mWidth, -po.y * mHeight, mWidth, mHeight);
		}
	}

	public Bounds CalculateBounds()
	{
		Rect r = localRect;
		Bounds b = new Bounds(new Vector3(r.center.x, r.center.y, 0f), Vector3.zero);
		b.Encapsulate(new Vector3(r.xMin, r.yMin, 0f));
		b.Encapsulate(new Vector3(r.xMax, r.yMax, 0f));
		return b;
	}

	internal override Vector3[] GetWorldCorners()
	{
		Rect r = localRect;
		Transform t = transform;
		return new Vector3[]
		{
			t.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)),
			t.TransformPoint(new Vector3(r.xMin, r.yMax, 0f)),
			t.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)),
			t.TransformPoint(new Vector3(r.xMax, r.yMin, 0f)),
		};
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector3 scale = transform.localScale;
		float sx = scale.x == 0f ? 1f : scale.x;
		float sy = scale.y == 0f ? 1f : scale.y;
		Vector2 po = NGUIMath.GetPivotOffset(mPivot);
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Lerp(left, right, po.x);
		pos.y = Mathf.Lerp(bottom, top, po.y);
		transform.localPosition = pos;
		SetSize(Mathf.RoundToInt((right - left) / sx), Mathf.RoundToInt((top - bottom) / sy));
	}
}
