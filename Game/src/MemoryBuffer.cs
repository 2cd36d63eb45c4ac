using System;

/*
================
MemoryBuffer
A growable array that is written again from the start between StartBufferWrite and
EndBufferWrite, without making new arrays each time.
================
*/
public class MemoryBuffer<T>
{
	private T[] data;
	private int count;

	public MemoryBuffer(int capacity)
	{
		data = new T[Math.Max(1, capacity)];
	}

	public int Count
	{
		get { return count; }
	}

	public T this[int index]
	{
		get { return data[index]; }
		set { data[index] = value; }
	}

	public void StartBufferWrite()
	{
		count = 0;
	}

	public int EndBufferWrite()
	{
		return count;
	}

	public void Add(T item)
	{
		if (count == data.Length)
			Array.Resize(ref data, data.Length * 2);

		data[count++] = item;
	}

	public void RemoveAt(int index)
	{
		Array.Copy(data, index + 1, data, index, count - index - 1);
		count--;
	}

	public void Clear()
	{
		count = 0;
	}

	// The backing array; only the first Count items are the buffer's.
	public T[] GetBufferData()
	{
		return data;
	}

	public static void Copy(MemoryBuffer<T> from, MemoryBuffer<T> to)
	{
		to.StartBufferWrite();
		for (int i = 0; i < from.count; i++)
			to.Add(from.data[i]);
		to.EndBufferWrite();
	}
}
