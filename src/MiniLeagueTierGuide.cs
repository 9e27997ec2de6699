/*
 * Lists every MiniLeagueTier except NONE in the entry slots and hides the unused slots. The table
 * is then sorted by each entry's stored tier.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MiniLeagueTierGuide : MonoBehaviour
{
	public List<MiniLeagueTierGuideEntry> entries;

	public UITable table;

	private void Awake()
	{
	}

	public void Init()
	{
		// Enum.GetValues returns the members sorted by their underlying value, so the list follows
		// the numeric tier order.
		Array values = Enum.GetValues(typeof(MiniLeagueTier));
		IEnumerator enumerator = values.GetEnumerator();
		List<MiniLeagueTier> list = new List<MiniLeagueTier>();
		while (enumerator.MoveNext())
		{
			MiniLeagueTier miniLeagueTier = (MiniLeagueTier)enumerator.Current;
			if (miniLeagueTier != MiniLeagueTier.NONE)
			{
				list.Add(miniLeagueTier);
			}
		}
		for (int i = 0; i < this.entries.Count; i++)
		{
			if (i < list.Count)
			{
				this.entries[i].UpdateView(list[i]);
				this.entries[i].gameObject.SetActive(true);
			}
			else
			{
				this.entries[i].gameObject.SetActive(false);
			}
		}
		this.table.sorting = UITable.Sorting.Custom;
		// Each comparison finds both entries again by Transform and compares their tiers as enum
		// values.
		this.table.onCustomSort = ((Transform x, Transform y) => this.entries.Find((MiniLeagueTierGuideEntry data) => data.transform == x).GetTier().CompareTo(this.entries.Find((MiniLeagueTierGuideEntry data) => data.transform == y).GetTier()));
		this.table.Reposition();
	}
}
