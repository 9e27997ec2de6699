// Stand-in for NGUI's NGUITools and NGUIMath: hierarchy helpers, widget colliders and widget bounds.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		return AddChild(parent, false, parent != null ? parent.layer : 0);
	}

	/// <summary>
	/// The undo argument is ignored; NGUI records an editor undo step for the new object.
	/// </summary>
	public static GameObject AddChild(GameObject parent, bool undo, int layer)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		go.layer = layer;
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(parent, go);
		if (parent != null)
			go.layer = parent.layer;
		return go;
	}

	private static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null)
			return;
		Transform t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = CalculateNextDepth(go);
		T widget = AddChild(go).AddComponent<T>();
		widget.depth = depth;
		return widget;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
	{
		UISprite sprite = AddWidget<UISprite>(go);
		sprite.atlas = atlas;
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static int CalculateNextDepth(GameObject go)
	{
		int depth = -1;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
			depth = Mathf.Max(depth, w.depth);
		return depth + 1;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go == null ? null : FindInParents<T>(go.transform);
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		T comp = FindExisting<T>(trans);
		return comp != null || trans == null ? comp : trans.GetComponent<T>();
	}

	internal static T FindExisting<T>(Transform trans) where T : Component
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			T[] found = t.GetComponents<T>();
			if (found.Length > 0)
				return found[0];
		}
		return null;
	}

	public static GameObject GetRoot(GameObject go)
	{
		if (go == null)
			return null;
		Transform t = go.transform;
		while (t.parent != null)
			t = t.parent;
		return t.gameObject;
	}

	public static void DestroyChildren(this Transform t)
	{
		for (int i = t.childCount - 1; i >= 0; i--)
			Object.Destroy(t.GetChild(i).gameObject);
	}

	/// <summary>
	/// Always uses a BoxCollider2D, while NGUI chooses between a 3D BoxCollider and a BoxCollider2D
	/// based on its event system's setting.
	/// </summary>
	public static void AddWidgetCollider(GameObject go)
	{
		if (go == null)
			return;
		BoxCollider2D box = go.GetComponent<BoxCollider2D>();
		if (box == null)
			box = go.AddComponent<BoxCollider2D>();
		UpdateWidgetCollider(go);
	}

	public static void UpdateWidgetCollider(GameObject go)
	{
		if (go == null)
			return;
		BoxCollider2D[] boxes = go.GetComponents<BoxCollider2D>();
		if (boxes.Length == 0)
			return;
		BoxCollider2D box = boxes[0];
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
		box.offset = new Vector2(b.center.x, b.center.y);
		box.size = new Vector2(b.size.x, b.size.y);
	}
}

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
			v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
			v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
			v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
			v.y = 1f;
		return v;
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		if (trans == null)
			return new Bounds(Vector3.zero, Vector3.zero);
		bool any = false;
		Bounds b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in trans.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled)
				continue;
			foreach (Vector3 corner in w.GetWorldCorners())
			{
				Vector3 p = trans.InverseTransformPoint(corner);
				if (!any)
				{
					b = new Bounds(p, Vector3.zero);
					any = true;
				}
				else
					b.Encapsulate(p);
			}
		}
		return b;
	}
}
