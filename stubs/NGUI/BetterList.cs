// Stand-in for the NGUI library: BetterList<T>, a growable array with a public buffer and size.
using System.Collections.Generic;

public class BetterList<T>
{
	public delegate int CompareFunc(T left, T right);

	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	// Walks the buffer by index, so items removed during the walk do not break it.
	public IEnumerator<T> GetEnumerator()
	{
		for (int i = 0; buffer != null && i < size; ++i) yield return buffer[i];
	}

	void Grow()
	{
		T[] next = new T[buffer == null ? 32 : buffer.Length * 2];
		if (buffer != null && size > 0) System.Array.Copy(buffer, next, size);
		buffer = next;
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length) Grow();
		buffer[size++] = item;
	}

	public void Insert(int index, T item)
	{
		if (index < 0 || index >= size) { Add(item); return; }
		if (buffer == null || size == buffer.Length) Grow();
		System.Array.Copy(buffer, index, buffer, index + 1, size - index);
		buffer[index] = item;
		++size;
	}

	public void Clear() { size = 0; }

	public bool Contains(T item) { return IndexOf(item) != -1; }

	public int IndexOf(T item)
	{
		EqualityComparer<T> eq = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i) if (eq.Equals(buffer[i], item)) return i;
		return -1;
	}

	public bool Remove(T item)
	{
		int i = IndexOf(item);
		if (i < 0) return false;
		RemoveAt(i);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (index < 0 || index >= size) return;
		--size;
		System.Array.Copy(buffer, index + 1, buffer, index, size - index);
		buffer[size] = default(T);
	}

	public T[] ToArray()
	{
		T[] arr = new T[size];
		if (size > 0) System.Array.Copy(buffer, arr, size);
		return arr;
	}

	// Stable insertion sort, so equal items keep their order.
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0) { buffer[j + 1] = buffer[j]; --j; }
			buffer[j + 1] = item;
		}
	}
}
