// Stand-in for NGUI's UIPanel and UIRoot: the clipped panel with alpha, depth and clip offset, and the root with its design size.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;

	private float mAlpha = 1f;
	private int mDepth;
	private Vector4 mClipRange = Vector4.zero;
	private Vector2 mClipOffset = Vector2.zero;

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		// The value is only stored. NGUI's UIPanel re-sorts its panel list when depth changes, and
		// that does not happen here.
		set { mDepth = value; }
	}

	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset == value)
				return;
			mClipOffset = value;
			if (onClipMove != null)
				onClipMove(this);
		}
	}

	internal bool isClipped
	{
		get { return mClipRange.z > 0f && mClipRange.w > 0f; }
	}

	public Vector3[] worldCorners
	{
		get { return GetWorldCorners(); }
	}

	internal Rect GetViewRect()
	{
		if (isClipped)
			return new Rect(mClipRange.x + mClipOffset.x - mClipRange.z * 0.5f, mClipRange.y + mClipOffset.y - mClipRange.w * 0.5f, mClipRange.z, mClipRange.w);
		Vector2 size = UIRoot.GetActiveSize(gameObject);
		Transform root = NGUITools.GetRoot(gameObject).transform;
		Vector3 center = transform.InverseTransformPoint(root.position);
		return new Rect(center.x - size.x * 0.5f, center.y - size.y * 0.5f, size.x, size.y);
	}

	internal override Vector3[] GetWorldCorners()
	{
		Rect r = GetViewRect();
		Transform t = transform;
		return new Vector3[]
		{
			t.TransformPoint(new Vector3(r.xMin, r.yMin, 0f)),
			t.TransformPoint(new Vector3(r.xMin, r.yMax, 0f)),
			t.TransformPoint(new Vector3(r.xMax, r.yMax, 0f)),
			t.TransformPoint(new Vector3(r.xMax, r.yMin, 0f)),
		};
	}

	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x + width * 0.5f, y + height * 0.5f, Mathf.Round(width), Mathf.Round(height));
	}

	protected override void OnAnchor(float left, float bottom, float right, float top)
	{
		Vector3 pos = transform.localPosition;
		mClipRange = new Vector4((left + right) * 0.5f - pos.x - mClipOffset.x, (bottom + top) * 0.5f - pos.y - mClipOffset.y, right - left, top - bottom);
	}
}

public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
	public int manualHeight = 720;

	public int activeHeight
	{
		get
		{
			if (Screen.width <= 0 || Screen.height <= 0)
				return manualHeight;
			float aspect = (float)Screen.width / Screen.height;
			float design = (float)manualWidth / manualHeight;
			return aspect < design ? Mathf.RoundToInt(manualWidth / aspect) : manualHeight;
		}
	}

	internal static Vector2 GetActiveSize(GameObject go)
	{
		GameObject rootObject = NGUITools.GetRoot(go);
		UIRoot root = rootObject == null ? null : rootObject.GetComponent<UIRoot>();
		float h = root == null ? Screen.height : root.activeHeight;
		float w = Screen.height <= 0 ? h : h * Screen.width / Screen.height;
		return new Vector2(w, h);
	}
}
