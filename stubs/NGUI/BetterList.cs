// Stand-in for NGUI's BetterList<T>: a growable list exposing its item count as size.
using System.Collections;
using System.Collections.Generic;

public class BetterList<T> : IEnumerable<T>
{
	private readonly List<T> items = new List<T>();

	public int size
	{
		get { return items.Count; }
	}

	public T this[int i]
	{
		get { return items[i]; }
		set { items[i] = value; }
	}

	public void Add(T item)
	{
		items.Add(item);
	}

	public bool Remove(T item)
	{
		return items.Remove(item);
	}

	public IEnumerator<T> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}
}
