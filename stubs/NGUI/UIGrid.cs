// Stand-in for NGUI's UIGrid and UITable: place their children by cell size or by child bounds when repositioned.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	private float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	private bool hideInactive = true;
	public Comparison<Transform> onCustomSort;

	protected virtual void Start()
	{
		Reposition();
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
				list.Add(child);
		}
		if (onCustomSort != null)
			Sort(list, onCustomSort);
		return list;
	}

	/// <summary>
	/// Ties keep the children's prior order, since equal items fall back to their index in a copy
	/// of the list. NGUI sorts with List.Sort, which is not stable.
	/// </summary>
	internal static void Sort(List<Transform> list, Comparison<Transform> compare)
	{
		List<Transform> order = new List<Transform>(list);
		list.Sort((a, b) =>
		{
			int c = compare(a, b);
			return c != 0 ? c : order.IndexOf(a).CompareTo(order.IndexOf(b));
		});
	}

	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			// Rows fill left to right only. NGUI's UIGrid also has a vertical arrangement and
			// pivot offsets.
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			Transform t = list[i];
			t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z);
		}
	}
}

public class UITable : UIWidgetContainer
{
	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public int columns;
	public Vector2 padding = Vector2.zero;
	public Sorting sorting = Sorting.None;
	private bool hideInactive = true;
	public Comparison<Transform> onCustomSort;

	protected virtual void Start()
	{
		Reposition();
	}

	private List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
				list.Add(child);
		}
		switch (sorting)
		{
			case Sorting.Alphabetic:
				UIGrid.Sort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
				break;
			case Sorting.Horizontal:
				UIGrid.Sort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
				break;
			case Sorting.Vertical:
				UIGrid.Sort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
				break;
			case Sorting.Custom:
				if (onCustomSort != null)
					UIGrid.Sort(list, onCustomSort);
				break;
		}
		return list;
	}

	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? Mathf.Min(columns, Mathf.Max(list.Count, 1)) : Mathf.Max(list.Count, 1);
		int rows = columns > 0 ? (list.Count + columns - 1) / columns : 1;
		Bounds[] bounds = new Bounds[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(rows, 1)];
		for (int i = 0; i < list.Count; i++)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
			Vector3 scale = list[i].localScale;
			int c = i % cols;
			int r = i / cols;
			colWidth[c] = Mathf.Max(colWidth[c], bounds[i].size.x * scale.x);
			rowHeight[r] = Mathf.Max(rowHeight[r], bounds[i].size.y * scale.y);
		}
		for (int i = 0; i < list.Count; i++)
		{
			int c = i % cols;
			int r = i / cols;
			float x = padding.x;
			for (int k = 0; k < c; k++)
				x += colWidth[k] + padding.x * 2f;
			float y = padding.y;
			for (int k = 0; k < r; k++)
				y += rowHeight[k] + padding.y * 2f;
			Transform t = list[i];
			Vector3 scale = t.localScale;
			t.localPosition = new Vector3(x - bounds[i].min.x * scale.x, -y - bounds[i].max.y * scale.y, t.localPosition.z);
		}
	}
}
